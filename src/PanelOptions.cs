/*
 * Drives an options panel with three groups: energy pips, four difficulty buttons and five
 * match-time buttons. Difficulty and match time are read from and written to the GameProfile
 * singleton as indices. UpdateOptions recolours both groups from those indices, so the button
 * handlers write the new index first and then call it. UpdateEnergy either fills the five pips
 * from the player's energy count or, when an Energy item is still running, switches to a countdown
 * label. That label is refreshed every half second by UpdateExpireTime until the item runs out.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelOptions : MonoBehaviour
{
  /// <summary>
  /// Energy pips, filled in order: pip N takes the active colour when energy is at least N.
  /// </summary>
  public Image imageEnergy1;
  public Image imageEnergy2;
  public Image imageEnergy3;
  public Image imageEnergy4;
  public Image imageEnergy5;
  public Button buttonEnergyReload;
  public Text labelEnergyUntil;
  /// <summary>
  /// Difficulty buttons, matched to the profile's difficulty index 0 to 3 in field order.
  /// </summary>
  public Image imageEasy;
  public Image imageMedium;
  public Image imageHard;
  public Image imagePro;
  /// <summary>
  /// Match-time buttons, matched to the profile's match-time index 0 to 4 in field order.
  /// </summary>
  public Image imageMatchTime2;
  public Image imageMatchTime4;
  public Image imageMatchTime6;
  public Image imageMatchTime8;
  public Image imageMatchTime16;
  public Color colorInactiveSettingsButton;
  public Color colorActiveSettingsButton;
  public System.Action onOptionsChanged;
  public System.Action onReloadEnergy;
  public RectTransform panelEnergy;
  public RectTransform panelDifficulty;
  public RectTransform panelMatchTime;
  /// <summary>
  /// Energy item with the longest remaining time, chosen by UpdateEnergy and read by
  /// UpdateExpireTime; null means the pips are shown instead.
  /// </summary>
  public GameEngineItemDefinition maxExpireItem;

  /// <summary>
  /// Leaves visible only the button whose index equals the argument and disables every button, so
  /// the choice cannot be changed; a value outside 0 to 3 hides all four.
  /// </summary>
  public void LockDifficulty(int difficulty)
  {
    this.imageEasy.gameObject.SetActive(difficulty == 0);
    this.imageMedium.gameObject.SetActive(difficulty == 1);
    this.imageHard.gameObject.SetActive(difficulty == 2);
    this.imagePro.gameObject.SetActive(difficulty == 3);
    this.imageEasy.GetComponent<Button>().interactable = false;
    this.imageMedium.GetComponent<Button>().interactable = false;
    this.imageHard.GetComponent<Button>().interactable = false;
    this.imagePro.GetComponent<Button>().interactable = false;
  }

  public void UnlockDifficulty()
  {
    this.imageEasy.gameObject.SetActive(true);
    this.imageMedium.gameObject.SetActive(true);
    this.imageHard.gameObject.SetActive(true);
    this.imagePro.gameObject.SetActive(true);
    this.imageEasy.GetComponent<Button>().interactable = true;
    this.imageMedium.GetComponent<Button>().interactable = true;
    this.imageHard.GetComponent<Button>().interactable = true;
    this.imagePro.GetComponent<Button>().interactable = true;
  }

  /// <summary>
  /// The argument is an index from 0 to 4, not a minute count; for example, 2 leaves only
  /// imageMatchTime6 visible.
  /// </summary>
  public void LockMinutes(int minutes)
  {
    this.imageMatchTime2.gameObject.SetActive(minutes == 0);
    this.imageMatchTime4.gameObject.SetActive(minutes == 1);
    this.imageMatchTime6.gameObject.SetActive(minutes == 2);
    this.imageMatchTime8.gameObject.SetActive(minutes == 3);
    this.imageMatchTime16.gameObject.SetActive(minutes == 4);
    this.imageMatchTime2.GetComponent<Button>().interactable = false;
    this.imageMatchTime4.GetComponent<Button>().interactable = false;
    this.imageMatchTime6.GetComponent<Button>().interactable = false;
    this.imageMatchTime8.GetComponent<Button>().interactable = false;
    this.imageMatchTime16.GetComponent<Button>().interactable = false;
  }

  public void UnlockMinutes()
  {
    this.imageMatchTime2.gameObject.SetActive(true);
    this.imageMatchTime4.gameObject.SetActive(true);
    this.imageMatchTime6.gameObject.SetActive(true);
    this.imageMatchTime8.gameObject.SetActive(true);
    this.imageMatchTime16.gameObject.SetActive(true);
    this.imageMatchTime2.GetComponent<Button>().interactable = true;
    this.imageMatchTime4.GetComponent<Button>().interactable = true;
    this.imageMatchTime6.GetComponent<Button>().interactable = true;
    this.imageMatchTime8.GetComponent<Button>().interactable = true;
    this.imageMatchTime16.GetComponent<Button>().interactable = true;
  }

  /// <summary>
  /// Resets every button to the inactive colour first, so exactly one button per group ends up
  /// highlighted.
  /// </summary>
  public void UpdateOptions()
  {
    this.imageEasy.color = this.colorInactiveSettingsButton;
    this.imageMedium.color = this.colorInactiveSettingsButton;
    this.imageHard.color = this.colorInactiveSettingsButton;
    this.imagePro.color = this.colorInactiveSettingsButton;
    this.imageMatchTime4.color = this.colorInactiveSettingsButton;
    this.imageMatchTime6.color = this.colorInactiveSettingsButton;
    this.imageMatchTime8.color = this.colorInactiveSettingsButton;
    this.imageMatchTime16.color = this.colorInactiveSettingsButton;
    this.imageMatchTime2.color = this.colorInactiveSettingsButton;
    // Any difficulty other than 0, 1 or 2 (for example -1 or 7) falls through to the last button.
    if (GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel == 0)
      this.imageEasy.color = this.colorActiveSettingsButton;
    else if (GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel == 1)
      this.imageMedium.color = this.colorActiveSettingsButton;
    else if (GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel == 2)
      this.imageHard.color = this.colorActiveSettingsButton;
    else
      this.imagePro.color = this.colorActiveSettingsButton;
    // Likewise, any match-time index other than 0 to 3 highlights imageMatchTime16.
    if (GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime == 0)
      this.imageMatchTime2.color = this.colorActiveSettingsButton;
    else if (GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime == 1)
      this.imageMatchTime4.color = this.colorActiveSettingsButton;
    else if (GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime == 2)
      this.imageMatchTime6.color = this.colorActiveSettingsButton;
    else if (GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime == 3)
      this.imageMatchTime8.color = this.colorActiveSettingsButton;
    else
      this.imageMatchTime16.color = this.colorActiveSettingsButton;
    // Listeners run after the colours are updated, so they see the new profile values.
    if (this.onOptionsChanged == null)
      return;
    this.onOptionsChanged();
  }

  public void UpdateEnergy()
  {
    // In this mode the panel is hidden and also scaled to zero.
    if (MyAdvertisementManager.isMyGame)
    {
      this.panelEnergy.gameObject.SetActive(false);
      this.panelEnergy.transform.localScale = Vector3.zero;
    }
    else
    {
      // An already inactive panel is never reactivated here, so once hidden it stays hidden for
      // later calls.
      if (!GameEngineSingleton<PlayerAccount>.Instance.UseEnergySystem() || !this.panelEnergy.gameObject.activeSelf)
      {
        this.panelEnergy.gameObject.SetActive(false);
      }
      else
      {
        this.maxExpireItem = null;
        int maxSeconds = 0;
        // Keeps the Energy item with the largest ExpiresInSeconds; because the running maximum
        // starts at 0, only items with time left qualify, and on a tie the first one is kept.
        foreach (GameEngineItemDefinition inappDefinition in GameEngineSingleton<GameProfile>.Instance.inappDefinitions)
        {
          if (inappDefinition.itemCategory == "Energy" && inappDefinition.ExpiresInSeconds() > maxSeconds)
          {
            maxSeconds = inappDefinition.ExpiresInSeconds();
            this.maxExpireItem = inappDefinition;
          }
        }
        this.imageEnergy1.gameObject.SetActive(this.maxExpireItem == null);
        this.imageEnergy2.gameObject.SetActive(this.maxExpireItem == null);
        this.imageEnergy3.gameObject.SetActive(this.maxExpireItem == null);
        this.imageEnergy4.gameObject.SetActive(this.maxExpireItem == null);
        this.imageEnergy5.gameObject.SetActive(this.maxExpireItem == null);
        this.buttonEnergyReload.gameObject.SetActive(this.maxExpireItem == null);
        this.labelEnergyUntil.gameObject.SetActive(this.maxExpireItem != null);
        if (this.maxExpireItem != null)
        {
          // Fills the label at once instead of waiting for the first tick; cancelling before
          // InvokeRepeating stops repeated calls from stacking several timers.
          this.UpdateExpireTime();
          this.CancelInvoke("UpdateExpireTime");
          this.InvokeRepeating("UpdateExpireTime", 0.5f, 0.5f);
        }
        else
        {
          // For example, energy 3 gives pips 1 to 3 the active colour and pips 4 and 5 the
          // inactive one.
          int energy = GameEngineSingleton<PlayerAccount>.Instance.userProfile.energy;
          this.imageEnergy1.color = energy >= 1 ? this.colorActiveSettingsButton : this.colorInactiveSettingsButton;
          this.imageEnergy2.color = energy >= 2 ? this.colorActiveSettingsButton : this.colorInactiveSettingsButton;
          this.imageEnergy3.color = energy >= 3 ? this.colorActiveSettingsButton : this.colorInactiveSettingsButton;
          this.imageEnergy4.color = energy >= 4 ? this.colorActiveSettingsButton : this.colorInactiveSettingsButton;
          this.imageEnergy5.color = energy >= 5 ? this.colorActiveSettingsButton : this.colorInactiveSettingsButton;
          // Visibility is set separately from colour; a count of 4 shows pips 1 to 4 and hides pip
          // 5.
          int visiblePips = GameEngineSingleton<GameProfile>.Instance.ShowEnergyItems();
          this.imageEnergy1.gameObject.SetActive(visiblePips >= 1);
          this.imageEnergy2.gameObject.SetActive(visiblePips >= 2);
          this.imageEnergy3.gameObject.SetActive(visiblePips >= 3);
          this.imageEnergy4.gameObject.SetActive(visiblePips >= 4);
          this.imageEnergy5.gameObject.SetActive(visiblePips >= 5);
        }
      }
    }
  }

  /// <summary>
  /// Called every 0.5 s by the InvokeRepeating set up in UpdateEnergy.
  /// </summary>
  public void UpdateExpireTime()
  {
    if (this.maxExpireItem == null)
      return;
    int seconds = this.maxExpireItem.ExpiresInSeconds();
    // When time runs out the timer stops and UpdateEnergy rescans; if another Energy item is still
    // running, that call restarts the countdown for it.
    if (seconds <= 0)
    {
      this.CancelInvoke("UpdateExpireTime");
      this.UpdateEnergy();
    }
    else
    {
      TimeSpan timeSpan = TimeSpan.FromSeconds((double) seconds);
      this.labelEnergyUntil.text = "无限的: ";
      // Example: 200000 s is 2 days and 27200 s, which shows as 2 days plus 07:33:20; 93784 s
      // takes the one-day branch as 1 day plus 02:03:04; 3725 s takes the last branch as 01:02:05.
      if (timeSpan.Days > 1)
      {
        string str = labelEnergyUntil.text + "倒计时 " + timeSpan.Days.ToString() + " 天, " + timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
        labelEnergyUntil.text = str;
      }
      else if (timeSpan.Days == 1)
      {
        string str = labelEnergyUntil.text + "倒计时 1 天, " + timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
        labelEnergyUntil.text = str;
      }
      else
      {
        string str = labelEnergyUntil.text + "倒计时 " + timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
        labelEnergyUntil.text = str;
      }
    }
  }

  /// <summary>
  /// Stores the index without any range check; UpdateOptions maps out-of-range values onto the last
  /// button.
  /// </summary>
  public void OnDifficultyChanged(int difficulty)
  {
    GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
    GameEngineSingleton<GameProfile>.Instance.gameSettingDifficultyLevel = difficulty;
    this.UpdateOptions();
  }

  public void OnMatchTimeChanged(int time)
  {
    GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
    GameEngineSingleton<GameProfile>.Instance.gameSettingMatchTime = time;
    this.UpdateOptions();
  }

  /// <summary>
  /// Plays the click even when no reload listener is attached.
  /// </summary>
  public void OnReloadEnergy()
  {
    GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
    if (this.onReloadEnergy == null)
      return;
    this.onReloadEnergy();
  }
}
