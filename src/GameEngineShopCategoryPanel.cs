using UnityEngine;

/// <summary>
/// The prefab of a shop category button (MenuShop.prefabCategoryItem); the buttons themselves are
/// ShopCategoryNode objects of the scene.
/// </summary>
public class GameEngineShopCategoryPanel : MonoBehaviour
{
}
