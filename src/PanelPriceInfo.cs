/*
 * Animates a coin amount moving between a price label and the menu header's coin label. PayOut
 * credits the prize to the wallet at once; Update then counts the price label down to zero while
 * the header counts up by the same amount. Pay does the reverse: the label counts up from 0 to the
 * price and, if requested, the header counts down. In both cases the amount drains at price/3 per
 * second, so the animation takes about 3 s whatever the amount. The completion callback fires
 * once, on the frame the remainder reaches zero.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelPriceInfo : MonoBehaviour
{
  public Text labelText;
  public Text labelPrice;
  public CoinMover coinMover;
  public int price;
  /// <summary>
  /// Amount still to animate; it starts at price and is clamped at 0.
  /// </summary>
  private float priceLeft;
  private float initialPrice;
  /// <summary>
  /// Drain rate per second, fixed at one third of the starting amount.
  /// </summary>
  private float decreasePrice;
  private bool payoutEnabled;
  private MenuHeader menuHeader;
  /// <summary>
  /// Header balance read when the animation starts; Update offsets the header from it.
  /// </summary>
  private int initialCoins;
  private System.Action onPayoutFinished;
  /// <summary>
  /// Direction flag: true for PayOut (header rises), false for Pay (header may fall).
  /// </summary>
  private bool payout;
  private bool reduceMoney;

  public void Awake()
  {
    if (!(this.coinMover != null))
      return;
    this.coinMover.Reset();
  }

  /// <summary>
  /// True from the start of a PayOut or Pay until Update finishes the drain or SetPrice is called.
  /// </summary>
  public bool IsBusy()
  {
    return this.payoutEnabled;
  }

  public void SetPrice(int price_)
  {
    this.price = price_;
    // N0 adds group separators and no decimals, so 12500 shows as "12,500" under an English
    // culture.
    this.labelPrice.text = this.price.ToString("N0");
    this.payoutEnabled = false;
  }

  public void SetPrice(GameModeDefinition gameModeDefinition, EventConfiguration eventConfiguration = null, DivisionDefinition division = null, TeamDefinition teamHome = null, TeamDefinition teamAway = null, int difficulty = -1, bool refund = false)
  {
    this.SetPrice(GameEngineSingleton<GameProfile>.Instance.GetPrize(gameModeDefinition, eventConfiguration, division, teamHome, teamAway, difficulty, refund));
  }

  /// <summary>
  /// A zero price skips the animation and coin effect and calls the callback right away.
  /// </summary>
  public void PayOut(MenuHeader menuHeader_, System.Action onPayoutFinished_ = null, float time = 2f, float initialDelay = 1f)
  {
    Debug.Log("dev--PanelPriceInfo--支付：" + this.price);
    this.menuHeader = menuHeader_;
    this.onPayoutFinished = onPayoutFinished_;
    if (this.price == 0)
    {
      this.payoutEnabled = false;
      if (this.onPayoutFinished == null)
        return;
      this.onPayoutFinished();
    }
    else
    {
      this.coinMover.Spawn(this.labelPrice.transform, this.menuHeader.labelCoins.transform);
      this.priceLeft = this.price;
      this.initialPrice = this.priceLeft;
      // The balance is read before AddMyCoins, so the header animates from the old balance up to
      // old plus price.
      this.initialCoins = GameEngineSingleton<PlayerAccount>.Instance.userProfile.coins;
      // The prize goes into the local wallet at once; the header counts up to it.
      MyAdvertisementManager.AddMyCoins(this.price);
      this.decreasePrice = this.priceLeft / 3f;
      this.payoutEnabled = true;
      this.payout = true;
    }
  }

  /// <summary>
  /// With showCoins false, no coins are deducted or spawned but the label and header animation
  /// still run.
  /// </summary>
  public void Pay(int price_, MenuHeader menuHeader_, System.Action onPayoutFinished_ = null, bool showCoins = true, bool reduceMoney_ = true, float time = 2f, float initialDelay = 1f)
  {
    Debug.Log("dev--PanelPriceInfo--Pay支付：" + this.price);
    this.price = price_;
    this.menuHeader = menuHeader_;
    this.onPayoutFinished = onPayoutFinished_;
    if (showCoins)
    {
      MyAdvertisementManager.AddMyCoins(-this.price);
      this.coinMover.Spawn(this.menuHeader.labelCoins.transform, this.labelPrice.transform);
    }
    this.priceLeft = this.price;
    this.initialPrice = this.priceLeft;
    this.initialCoins = GameEngineSingleton<PlayerAccount>.Instance.userProfile.coins;
    this.decreasePrice = this.priceLeft / 3f;
    this.payoutEnabled = true;
    this.payout = false;
    this.reduceMoney = reduceMoney_;
  }

  public void Update()
  {
    if (!this.payoutEnabled)
      return;
    // Example: price 300 gives a rate of 100 per second; after 1 s priceLeft is 200.
    this.priceLeft -= this.decreasePrice * Time.deltaTime;
    if (this.priceLeft < 0f)
      this.priceLeft = 0.0f;
    if (this.payout)
    {
      this.labelPrice.text = ((int) this.priceLeft).ToString("N0");
      // Continuing the example with 1000 starting coins, the header shows 1000 + 300 - 200 = 1100.
      this.menuHeader.SetCoinsLabel((int) ((double) this.initialCoins + (double) this.price - (double) this.priceLeft));
    }
    else
    {
      // In Pay mode the same moment shows 300 - 200 = 100 on the label, and the header shows
      // initialCoins - 100.
      this.labelPrice.text = ((int) this.initialPrice - (int) this.priceLeft).ToString("N0");
      if (this.reduceMoney)
        this.menuHeader.SetCoinsLabel((int) ((double) this.initialCoins - ((double) this.price - (double) this.priceLeft)));
    }
    // The exact comparison works because priceLeft is clamped to 0 above.
    if (this.priceLeft != 0f)
      return;
    this.payoutEnabled = false;
    this.coinMover.Stop();
    if (this.onPayoutFinished == null)
      return;
    this.onPayoutFinished();
  }
}
