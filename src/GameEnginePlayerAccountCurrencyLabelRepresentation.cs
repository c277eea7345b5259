using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// An amount or price label: the value with its currency's icon, or the real-money price of an
/// in-app item (catalog price "RM", in cents) without an icon.
/// </summary>
public class GameEnginePlayerAccountCurrencyLabelRepresentation : MonoBehaviour
{
	public Text labelValue;
	public Image imageCurrency;
	public Sprite spriteCoins;
	public Sprite spriteCash;
	public Sprite spriteEnergy;

	public void SetVirtualCurrency(string currency, int amount)
	{
		labelValue.text = amount.ToString("N0");
		ShowCurrency(currency);
	}

	/// <summary>
	/// A bundle shows the first currency of the account's currency list that it holds.
	/// </summary>
	public void SetVirtualCurrency(Dictionary<string, uint> currencies)
	{
		string currency = null;
		GameEnginePlayerAccountCurrencyConfiguration configuration = GameEngineSingleton<PlayerAccount>.Instance.GetCurrencyConfiguration(currencies);
		if (configuration != null)
		{
			currency = configuration.shortName;
		}
		else
		{
			foreach (string key in currencies.Keys)
			{
				currency = key;
				break;
			}
		}
		SetVirtualCurrency(currency, currency != null ? (int)currencies[currency] : 0);
	}

	public void SetRealCurrencyForInApp(string inAppItem)
	{
		GameEngineItemDefinition item = GameEngineSingleton<Items>.Instance.GetItemDefinitionByInAppItem(inAppItem);
		if (item != null && item.catalogPrices != null && item.catalogPrices.purchaseCurrencyID == "RM")
		{
			labelValue.text = "$" + (item.catalogPrices.purchasePrice / 100m).ToString("0.00", CultureInfo.InvariantCulture);
		}
		else
		{
			labelValue.text = "---";
		}
		if (imageCurrency != null)
		{
			imageCurrency.gameObject.SetActive(false);
		}
	}

	void ShowCurrency(string currency)
	{
		if (imageCurrency == null)
		{
			return;
		}
		Sprite sprite = currency == "CN" ? spriteCoins : currency == "CA" ? spriteCash : currency == "EN" ? spriteEnergy : null;
		if (sprite != null)
		{
			imageCurrency.sprite = sprite;
		}
		imageCurrency.gameObject.SetActive(true);
	}
}
