/*
 * Shows one side of a match pairing: a team's logo, name and stats, plus a player's name, rank,
 * picture and country flag. SetLookingForOpponent hides the team details and starts a flag that
 * makes Update swap in a random placeholder picture about every 0.075 s. SetPlayer clears that
 * flag, which stops the cycling. SetTeam shows the logo and name again after a search has hidden
 * them, and both setters hide the bet label until SetBet is called.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class PanelPlayerNode : MonoBehaviour
{
  public Image imageTeamLogo;
  public Text labelTeamName;
  public PanelTeamStats panelTeamStats;
  public Text labelPlayerName;
  public RankStatus rankStatus;
  public Image imagePlayer;
  public Image imageCountry;
  private bool lookingForOpponent;
  private float timeBeforeNextSearchPic;
  public Sprite[] searchPics;
  public GameEnginePlayerAccountCurrencyLabelRepresentation labelBet;

  /// <summary>
  /// The stats panel is optional here; when it is assigned, it is shown and passed the optional
  /// player list.
  /// </summary>
  public void SetTeam(TeamDefinition team, PlayerDefinition[] playerDefinition = null)
  {
    team.SetTeamLogo(this.imageTeamLogo.GetComponent<GameEngineSpriteResource>());
    this.labelTeamName.text = team.nameTeam;
    if (this.panelTeamStats != null)
    {
      this.panelTeamStats.gameObject.SetActive(true);
      this.panelTeamStats.SetTeamDefinition(team, playerDefinition);
    }
    this.imageTeamLogo.gameObject.SetActive(true);
    this.labelTeamName.gameObject.SetActive(true);
    this.labelBet.gameObject.SetActive(false);
  }

  public void SetBet(int bet)
  {
    // The currency code "CN" is passed through unchanged to the label component.
    this.labelBet.SetVirtualCurrency("CN", bet);
    this.labelBet.gameObject.SetActive(true);
  }

  public void SetPlayer(string name, int rank, Sprite profileImage, string countryCode)
  {
    this.labelPlayerName.text = name;
    this.rankStatus.SetRank(rank);
    this.imagePlayer.sprite = profileImage;
    // No flag for the code hides the country image instead of showing an old sprite.
    Sprite flagForCountryCode = GameEngineSingleton<GameProfile>.Instance.countryFlags.GetFlagForCountryCode(countryCode);
    if (flagForCountryCode == null)
    {
      this.imageCountry.gameObject.SetActive(false);
    }
    else
    {
      this.imageCountry.gameObject.SetActive(true);
      this.imageCountry.sprite = flagForCountryCode;
    }
    // Stops the placeholder cycling that SetLookingForOpponent started.
    this.lookingForOpponent = false;
    this.labelBet.gameObject.SetActive(false);
  }

  public void SetLookingForOpponent()
  {
    // Called with no rank argument, unlike SetPlayer.
    this.rankStatus.SetRank();
    this.imageCountry.gameObject.SetActive(false);
    this.panelTeamStats.gameObject.SetActive(false);
    this.imageTeamLogo.gameObject.SetActive(false);
    this.labelTeamName.gameObject.SetActive(false);
    this.labelPlayerName.text = "搜索...";
    this.lookingForOpponent = true;
    this.labelBet.gameObject.SetActive(false);
    this.ShowRandomUserPic();
  }

  public void ShowRandomUserPic()
  {
    // Range with int bounds excludes the upper bound, so the index runs from 0 to Length-1.
    Sprite searchPic = this.searchPics[UnityEngine.Random.Range(0, this.searchPics.Length)];
    this.imagePlayer.sprite = searchPic;
    // Resets the countdown that Update runs down, giving roughly 13 picture changes per second.
    this.timeBeforeNextSearchPic = 0.075f;
  }

  public void Update()
  {
    if (!this.lookingForOpponent)
      return;
    // Time-based countdown; at 30 fps (about 0.033 s per frame) the picture changes every third
    // frame.
    this.timeBeforeNextSearchPic -= Time.deltaTime;
    if (this.timeBeforeNextSearchPic > 0f)
      return;
    this.ShowRandomUserPic();
  }
}
