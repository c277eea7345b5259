using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The team editor's league tab: the league list and the selected league's name, logo, ball and
/// configuration download; edits go to the league and are reported to the menu.
/// </summary>
public class PanelEditLeagues : MonoBehaviour
{
	public PanelTeamLeagueSelectLeague panelLeagueSelect;
	public Image imageLogo;
	public RawImage imageBall;
	public InputField inputName;
	public Button buttonLogo;
	public Button buttonBall;
	public Button buttonConfiguration;

	public DivisionDefinition divisionDefinition;

	public Action onLeagueEdited;
	public Action onLeagueLogoEdit;
	public Action onLeagueBallEdit;
	public Action onLeagueDownloadConfiguration;

	public void SetDivision(DivisionDefinition division)
	{
		divisionDefinition = division;
		UpdateDivision();
	}

	public void UpdateDivision()
	{
		if (divisionDefinition == null)
		{
			return;
		}

		imageLogo.sprite = divisionDefinition.logo;
		imageBall.texture = divisionDefinition.ballTexture;
		inputName.text = divisionDefinition.seasonName;
	}

	/// <summary>
	/// The name typed into inputName becomes the league's name; an empty name is refused.
	/// </summary>
	public void OnNameEdited()
	{
		if (divisionDefinition == null)
		{
			return;
		}

		string name = inputName.text.Trim();

		if (name.Length == 0 || name == divisionDefinition.seasonName)
		{
			inputName.text = divisionDefinition.seasonName;
			return;
		}

		divisionDefinition.seasonName = name;

		if (onLeagueEdited != null)
		{
			onLeagueEdited();
		}
	}

	public void OnLogoClicked()
	{
		if (onLeagueLogoEdit != null)
		{
			onLeagueLogoEdit();
		}
	}

	public void OnBallClicked()
	{
		if (onLeagueBallEdit != null)
		{
			onLeagueBallEdit();
		}
	}

	public void OnConfigurationClicked()
	{
		if (onLeagueDownloadConfiguration != null)
		{
			onLeagueDownloadConfiguration();
		}
	}
}
