/*
 * Re-runs the linked attribute's UpdateValue whenever this RectTransform changes size, so the bar
 * follows layout changes.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEngineShopItemPanelAttributeFill : MonoBehaviour
{
    public GameEngineShopItemPanelAttribute attribute;

    public void OnRectTransformDimensionsChange()
    {
        attribute.UpdateValue();
    }
}
