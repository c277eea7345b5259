using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using PlayFab.ClientModels;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, the reward popup, the wheel of fortune, the hall of fame and offers, through the start.
/// </summary>
public class ShopTests : StartFixture
{
	int Prefs(string key)
	{
		Match m = Regex.Match(File.ReadAllText(Path.Combine(dataDir, "PlayerPrefs.json")), "\"" + key + "\":\"i:(-?\\d+)\"");
		return m.Success ? int.Parse(m.Groups[1].Value) : 0;
	}

	static string[] Screens(string output)
	{
		return output.Split("menu: ").Skip(1).ToArray();
	}

	static int Header(string screen, string label)
	{
		return int.Parse(Regex.Match(screen, "MenuHeader/" + label + ": ([\\d,]+)").Groups[1].Value.Replace(",", ""));
	}

	[Fact]
	public void TheShopListsItsCategoriesSellsForCoinsSendsRealMoneyToBillingAndOffersCoinsWhenShort()
	{
		Wallet(7500, 30);
		string[] s = Screens(Session(After(LoggedIn, "tap MenuHeader.OnShopClicked", "wait 2", "screen",
			"click buttonPurchase 0", "wait 2", "click buttonDefault", "wait 2",
			"click ShopCategoryCoins", "wait 1", "click buttonPurchase 0", "wait 2", "screen",
			"click ShopCategoryCharacterPack", "wait 1", "click buttonPurchase 1", "wait 2", "screen")));
		foreach (string category in new[] { "CharacterPack: 球员礼包", "Coins: 金币", "Cash: 现金", "Energy: 体力" })
		{
			Assert.Contains("shopCategoryOverview/ShopCategory" + category.Replace(": ", "/label: "), s[0]);
		}
		Assert.Matches("labelName: 球员小礼包\\s+\\S+price/labelValue: 2,500", s[0]);

		// The small pack cost 2,500 coins of the wallet, once; the 1,000 coins pack went to billing, unpaid.
		Assert.StartsWith("MenuShop", s[1]);
		Assert.Matches("labelName: 1,000 金币\\s+.*\\s+\\S+price/labelValue: \\$0.99", s[1]);
		Assert.Equal(5000, Header(s[1], "labelCoins"));
		Assert.Contains("Billing: Coins1000 unpaid", errors);
		Assert.Equal(5000, Prefs("MyCoins"));

		// The large pack costs 6,000: 1,000 coins short, the popup offers the 1,000 pack first.
		Assert.StartsWith("MenuOutOfCoinsPopup", s[2]);
		Assert.Contains("labelTitle: 金币不足", s[2]);
		Assert.Contains("itemJust/labelName: 1,000 金币", s[2]);
	}

	[Fact]
	public void APurchasedPackShowsOneRowPerItemEachGrantedOnce()
	{
		Wallet(7000, 0);
		string[] s = Screens(Session(After(LoggedIn, "tap MenuHeader.OnShopClicked", "wait 2", "click buttonPurchase 1", "wait 2", "screen",
			"click buttonDefault", "wait 2", "screen")));
		Assert.StartsWith("MenuRewardPopup", s[0]);
		Assert.Contains("labelTitle: 你获得了新的玩家", s[0]);
		Assert.Equal(4, Regex.Matches(s[0], "listContent/prefabRewardsNode\\(Clone\\)/label:").Count);
		Assert.StartsWith("MenuShop", s[1]);
		foreach (string character in new[] { "CharacterGoal01", "CharacterMidfield02", "CharacterStrike01", "CharacterStrike02" })
		{
			Assert.Equal(1, Prefs(character));
		}
		Assert.Equal(1000, Prefs("MyCoins"));
	}

	[Fact]
	public void AServerRewardShowsOneRowPerCurrencyAndItemIsGrantedOnceAndDoesNotComeBack()
	{
		// The stand-in hands the new account the seed's welcome reward: 500 coins, 5 cash and CharacterMidfield01.
		environment["PLAYFAB_STANDIN_REWARDS"] = "1";
		Wallet(7000, 30);
		string[] s = Screens(Session(After(ToGameMode, "screen", "click buttonDefault", "wait 2",
			"tap MenuGameMode.OnBackClicked", "wait 2", "tap MenuMain.OnPlayClicked", "wait 2", "screen")));
		Assert.StartsWith("MenuRewardPopup", s[0]);
		Assert.Equal(new[] { "500", "5" }, Regex.Matches(s[0], "listContent/prefabRewardsNodeCurrency\\(Clone\\)/label: (\\S+)").Select(m => m.Groups[1].Value));
		Assert.Single(Regex.Matches(s[0], "listContent/prefabRewardsNode\\(Clone\\)/label:"));
		// Each row grants as it is set: the wallet holds the reward while the popup shows.
		Assert.Equal(7500, Header(s[0], "labelCoins"));
		// Collected, then the game mode menu opened again: no popup, the wallet and the character counted once.
		Assert.StartsWith("MenuGameMode", s[1]);
		Assert.Equal(7500, Header(s[1], "labelCoins"));
		Assert.Equal(7500, Prefs("MyCoins"));
		Assert.Equal(35, Prefs("MyCash"));
		Assert.Equal(1, Prefs("CharacterMidfield01"));
	}

	[Fact]
	public void LeavingWithASpinAsksToGiveUpASpinGrantsItsPieOnceAndThePremiumSpinStaysUnpaidAndCanBeTriedAgain()
	{
		Wallet(7000, 30);
		string[] s = Screens(Session(After(LoggedIn, "tap MenuHeader.OnWheelClicked", "wait 2", "screen", "tap MenuWheelFortune.OnBackClicked", "wait 1", "screen",
			"tap Dialog.OnRightButtonClicked", "wait 7", "screen", "click buttonDefault", "wait 2", "tap WheelOfFortune.PushClicked", "wait 2", "screen",
			"tap WheelOfFortune.PushClicked", "wait 2")));
		string[] pies = Regex.Matches(s[0], "labelPies\\d: ([\\d,]+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Equal(8, pies.Length);
		Assert.Contains("labelHeader: 放弃你的旋转", s[1]);

		// The spin landed on a pie: one row, its amount added to the coins or the cash, once.
		Assert.StartsWith("MenuRewardPopup", s[2]);
		string[] rows = Regex.Matches(s[2], "listContent/prefabRewardsNodeCurrency\\(Clone\\)/label: ([\\d,]+)").Select(m => m.Groups[1].Value).ToArray();
		Assert.Single(rows);
		Assert.Contains(rows[0], pies);
		int won = int.Parse(rows[0].Replace(",", ""));
		Assert.Equal(7030 + won, Header(s[2], "labelCoins") + Header(s[2], "labelCash"));
		Assert.Equal(7030 + won, Prefs("MyCoins") + Prefs("MyCash"));

		// No spin left: the button buys the premium spin, which billing leaves unpaid: the spinner closes and a second press goes to billing again.
		Assert.StartsWith("MenuWheelFortune", s[3]);
		Assert.Contains("labelButtonSpin: 购买旋转", s[3]);
		Assert.DoesNotContain("GameEnginePanelSpinner", s[3]);
		Assert.Equal(2, Regex.Matches(errors, "Billing: SpinPremium unpaid").Count);
	}

	[Fact]
	public void AnOfferFromTheServerPopsUpWithItsContentAndItsPurchaseGoesToBilling()
	{
		environment["PLAYFAB_STANDIN_OFFERS"] = "1";
		Wallet(7000, 30);
		string[] s = Screens(Session(After(ToGameMode, "screen", "tap MenuOfferPopup.OnPurchaseClicked", "wait 2", "screen",
			"tap MenuOfferPopup.OnBackClicked", "wait 2", "screen")));
		Assert.StartsWith("MenuOfferPopup", s[0]);
		Assert.Contains("MenuOfferPopup/labelTitle: 新手特惠", s[0]);
		Assert.Contains("panelContent/prefabContentNode(Clone)/label: 5,000", s[0]);
		Assert.Contains("panelContent/prefabContentNode(Clone)/label: 射手之王", s[0]);
		Assert.Contains("shopItem/buttonPurchase/price/labelValue: $1.99", s[0]);
		Assert.StartsWith("MenuOfferPopup", s[1]);
		Assert.Contains("Billing: OfferStarter unpaid", errors);
		Assert.StartsWith("MenuGameMode", s[2]);
		Assert.Equal(7000, Prefs("MyCoins"));
	}

	[Fact]
	public void ATrophyWonInAMatchShowsUnlockedInTheHallOfFame()
	{
		// A debug build, whose overlay ends a quick game as won (the hall of fame's button is hidden by the build).
		string[] s = Screens(Session(After(LoggedIn, "type GameProfile.isDebugBuild true", "tap MenuMain.OnPlayClicked", "wait 2",
			"tap MenuManager.ShowMenu menuHallOfFame", "wait 2", "screen", "tap MenuHallOfFame.OnBackClicked", "wait 2",
			"tap MenuButtonQuickGame.OnClicked", "wait 2", "tap MenuQuickGame.OnNextClicked", "wait 2", "tap PanelOptions.OnMatchTimeChanged 0",
			"tap MenuGameSettings.OnNextClicked", "wait 5", "gui Sim Win", "wait 10", "tap MenuPause.OnBackToMenuClicked", "wait 5", "screen",
			"tap MenuMatchResult.OnNextClicked", "wait 2", "tap MenuManager.ShowMenu menuHallOfFame", "wait 2", "screen")));
		Assert.Matches("labelName: 进球\\s+\\S+labelState: 0 / 3\\s+\\S+labelName: 胜利\\s+\\S+labelState: 0 / 5", s[0]);
		Assert.StartsWith("MenuMatchResult", s[1]);
		Assert.Contains("labelResult: 你赢的了比赛", s[1]);
		// The win (with at least a goal) brings the first goal, a goal in a game and the first win; 50 goals and 25 wins are still to come.
		Assert.StartsWith("MenuHallOfFame", s[2]);
		Assert.Matches("labelName: 进球\\s+\\S+labelState: 2 / 3\\s+\\S+labelName: 胜利\\s+\\S+labelState: 1 / 5", s[2]);
	}
}

/// <summary>A paid purchase, which only a test's own call to the billing stand-in can make.</summary>
[Collection("In-process start")]
public class ShopPaidTests : InProcessFixture
{
	[Fact]
	public void APaidPremiumSpinIsValidatedByTheServerAndGrantedOnce()
	{
		Start();
		Run("wait 5", "tap Dialog.OnRightButtonClicked", "wait 2", "tap MenuHeader.OnWheelClicked", "wait 2", "tap WheelOfFortune.PushClicked", "wait 7",
			"click buttonDefault", "wait 2");
		StandIn.Billing.SetPaid("SpinPremium");
		string screen = Run("tap WheelOfFortune.PushClicked", "wait 2", "screen");

		// The server took the store's receipt and granted one premium spin, which the wheel now offers.
		Assert.Contains("labelButtonSpin: 高级旋转", screen);
		Assert.DoesNotContain("GameEnginePanelSpinner", screen);
		Assert.Equal(1, PlayFab.PlayFabStandInServer.session.currency["SP"]);

		// Spun once, it is gone: the button buys again.
		screen = Run("tap WheelOfFortune.PushClicked", "wait 7", "click buttonDefault", "wait 2", "screen");
		Assert.Contains("labelButtonSpin: 购买旋转", screen);
		Assert.Equal(0, PlayFab.PlayFabStandInServer.session.currency["SP"]);
	}
}

[CollectionDefinition("Shop in-process", DisableParallelization = true)]
public class ShopInProcess
{
}

/// <summary>
/// The purchase rules the shop and the offers rest on (funds, maximum owned, expiry).
/// </summary>
[Collection("Shop in-process")]
public class ShopRuleTests : IDisposable
{
	readonly string dataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	readonly string previousDataDir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");

	public ShopRuleTests()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
		EngineHost.Reset();
		PlayFab.PlayFabStandInServer.Reset();
	}

	static GameEngineStoreItem Item(string id, string currency, uint price, bool stackable)
	{
		GameEngineItemDefinition item = ScriptableObject.CreateInstance<GameEngineItemDefinition>();
		item.itemID = id;
		item.OnCatalogItemReceived(new CatalogItem { ItemId = id, IsStackable = stackable, VirtualCurrencyPrices = new Dictionary<string, uint> { { currency, price } } });
		return new GameEngineStoreItem(null, null, item);
	}

	[Fact]
	public void AnItemIsBoughtWithCoinsOnlyWhenTheWalletHoldsItsPriceWhileRealMoneyIsAlwaysFundable()
	{
		GameEngineStoreItem pack = Item("Pack", "CN", 500, true);
		MyAdvertisementManager.AddMyCoins(499);
		Assert.False(pack.CanPurchaseItem());
		MyAdvertisementManager.AddMyCoins(1);
		Assert.True(pack.CanPurchaseItem());
		Assert.True(Item("Coins", "RM", 99, true).CanPurchaseItem());
	}

	[Fact]
	public void AnOwnedItemThatCantBeOwnedTwiceIsNoLongerForSale()
	{
		GameEngineStoreItem pass = Item("Pass", "CN", 100, false);
		GameEngineStoreItem pack = Item("Pack", "CN", 100, true);
		MyAdvertisementManager.AddMyCoins(1000);
		pass.itemDefinition.AddInstance(new ItemInstance { ItemId = "Pass", ItemInstanceId = "1" });
		pack.itemDefinition.AddInstance(new ItemInstance { ItemId = "Pack", ItemInstanceId = "2" });
		Assert.True(pass.IsMaxiumumOwned());
		Assert.False(pass.CanPurchaseItem());
		Assert.True(pack.CanPurchaseItem());
	}

	[Fact]
	public void AnOfferPopsUpUntilItsEndDateAndNotOnceBought()
	{
		GameEngineOfferItem running = Offer("Running", DateTime.UtcNow.AddDays(1));
		GameEngineOfferItem ended = Offer("Ended", DateTime.UtcNow.AddSeconds(-1));
		Assert.True(running.ShouldPopup());
		Assert.False(ended.ShouldPopup());
		running.SetPurchased();
		Assert.False(running.ShouldPopup());
	}

	static GameEngineOfferItem Offer(string id, DateTime end)
	{
		GameEngineOfferItem offer = ScriptableObject.CreateInstance<GameEngineOfferItem>();
		offer.OnCatalogItemReceived(new CatalogItem { ItemId = id, CustomData = "{\"EndDate\":\"" + end.ToString("o") + "\"}",
			VirtualCurrencyPrices = new Dictionary<string, uint> { { "RM", 199 } }, Bundle = new CatalogItemBundleInfo { BundledVirtualCurrencies = new Dictionary<string, uint> { { "CN", 500 } } } });
		return offer;
	}

	public void Dispose()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_DIR", previousDataDir);
		if (Directory.Exists(dataDir))
		{
			Directory.Delete(dataDir, true);
		}
	}
}
