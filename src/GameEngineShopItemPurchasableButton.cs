using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of a shop tile's buttons (buy, owned, uses left, offer actions): a hint line, the price and
/// the group that fades it.
/// </summary>
public class GameEngineShopItemPurchasableButton : MonoBehaviour
{
	public Text labelHint;
	public GameEnginePlayerAccountCurrencyLabelRepresentation price;
	public CanvasGroup canvasGroup;
}
