using System;

/// <summary>
/// The price of an item: the currency code and amount, and whether it is paid in a virtual
/// currency; otherwise it is a real-money price ("RM", in cents) paid through the in-app store.
/// </summary>
[Serializable]
public class GameEngineStoreItemPrices
{
	public string purchaseCurrencyID;
	public int purchasePrice;
	public bool purchaseWithVirtualCurrency;

	public override string ToString()
	{
		return purchasePrice + " " + purchaseCurrencyID;
	}
}
