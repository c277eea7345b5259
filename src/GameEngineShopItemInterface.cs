/// <summary>
/// What a shop tile reports to the menu that hosts it: a purchase, a lack of funds, and which menu
/// shows the spinner while a purchase runs.
/// </summary>
public interface GameEngineShopItemInterface
{
	void ShopItemInterfaceOnItemPurchased(GameEngineShopItem item);

	void ShopItemInterfaceOnInsufficientFunds(GameEngineShopItem item, string currency, int amount);

	Menu ShopItemInterfaceGetShopHostingMenu();
}
