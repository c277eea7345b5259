using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One team of the team editor's list: its logo, name and short name (edited in place) and the
/// buttons that download a logo or a home or away kit.
/// </summary>
public class PanelEditTeamNode : MonoBehaviour
{
	public Image imageLogo;
	public InputField inputName;
	public InputField inputShortName;
	public Button buttonLogo;
	public Button buttonTeamHome;
	public Button buttonTeamAway;

	public TeamDefinition teamDefinition;

	public Action onEdited;
	public Action onLogoClicked;
	public Action onKitHomeClicked;
	public Action onKitAwayClicked;

	public void SetTeam(TeamDefinition team)
	{
		teamDefinition = team;
		UpdateTeam();
	}

	public void UpdateTeam()
	{
		teamDefinition.SetTeamLogo(imageLogo.GetComponent<GameEngineSpriteResource>());
		inputName.text = teamDefinition.nameTeam;
		inputShortName.text = teamDefinition.nameShort;
	}

	public void SetNavigation(Selectable selectableUp, Selectable selectableDown)
	{
		Selectable[] selectables = { buttonLogo, inputName, inputShortName, buttonTeamHome, buttonTeamAway };

		foreach (Selectable selectable in selectables)
		{
			GameEngineFocusable focusable = (selectable != null) ? selectable.GetComponent<GameEngineFocusable>() : null;

			if (focusable != null)
			{
				focusable.SetNavigationUp(selectableUp);
				focusable.SetNavigationDown(selectableDown);
			}
		}
	}

	/// <summary>
	/// The name typed into inputName becomes the team's name; an empty name is refused.
	/// </summary>
	public void OnNameEdited()
	{
		string name = inputName.text.Trim();

		if (name.Length == 0 || name == teamDefinition.nameTeam)
		{
			inputName.text = teamDefinition.nameTeam;
			return;
		}

		teamDefinition.nameTeam = name;
		Edited();
	}

	/// <summary>
	/// The short name typed into inputShortName, upper-cased, becomes the team's short name; an
	/// empty one is refused.
	/// </summary>
	public void OnShortNameEdited()
	{
		string name = inputShortName.text.Trim().ToUpper();

		if (name.Length == 0 || name == teamDefinition.nameShort)
		{
			inputShortName.text = teamDefinition.nameShort;
			return;
		}

		teamDefinition.nameShort = name;
		Edited();
	}

	public void OnLogoClicked()
	{
		if (onLogoClicked != null)
		{
			onLogoClicked();
		}
	}

	public void OnTeamHomeClicked()
	{
		if (onKitHomeClicked != null)
		{
			onKitHomeClicked();
		}
	}

	public void OnTeamAwayClicked()
	{
		if (onKitAwayClicked != null)
		{
			onKitAwayClicked();
		}
	}

	private void Edited()
	{
		UpdateTeam();

		if (onEdited != null)
		{
			onEdited();
		}
	}
}
