using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// A competition (league, season or cup) as an item: its teams and format. rounds is the number of
/// round robin rounds (in a cup, within groups of 4 consecutive teams); KoTeams (0, 8 or 16) of
/// them go on to knock-out stages, each won by the first to 1 + KoBestof / 2 wins. The name, logo
/// and ball can be customised.
/// </summary>
[CreateAssetMenu(fileName = "New Division Definition", menuName = "Zendator/Create Division Definition")]
[Serializable]
public class DivisionDefinition : GameEngineItemDefinition
{
	[Header("Division")]
	public string seasonID;
	public string seasonName_;
	public string info;
	[Multiline]
	public string seasonInfo;
	public string divisionWonText;
	public Sprite logo;
	public Texture2D ballTexture;

	[Header("Kind")]
	public bool isLeague;
	public bool isSeason;
	public bool isWorldcup;
	public bool isEuro;
	public bool isQuickGameEligible;

	[Header("Format")]
	public List<TeamDefinition> teams;
	public int rounds;
	public int KoTeams;
	public int KoBestof = 1;

	[NonSerialized]
	public string seasonNameEdited_;
	[NonSerialized]
	private Sprite defaultLogo;
	[NonSerialized]
	private Texture2D defaultBallTexture;
	[NonSerialized]
	private bool customLogo;
	[NonSerialized]
	private bool customBall;

	public string seasonName
	{
		get
		{
			return string.IsNullOrEmpty(seasonNameEdited_) ? seasonName_ : seasonNameEdited_;
		}

		set
		{
			seasonNameEdited_ = (value == seasonName_) ? null : value;
		}
	}

	public List<TeamDefinition> TeamsSortedName
	{
		get
		{
			List<TeamDefinition> sorted = new List<TeamDefinition>(teams);
			sorted.Sort((a, b) => string.Compare(a.nameTeam, b.nameTeam, StringComparison.CurrentCultureIgnoreCase));
			return sorted;
		}
	}

	public bool isCustomized
	{
		get
		{
			return !string.IsNullOrEmpty(seasonNameEdited_) || customLogo || customBall;
		}
	}

	public string customLogoPath
	{
		get
		{
			return Application.persistentDataPath + "/DivisionLogoPath_" + seasonID + ".png";
		}
	}

	public string customBallPath
	{
		get
		{
			return Application.persistentDataPath + "/DivisionBallPath_" + seasonID + ".png";
		}
	}

	/// <summary>
	/// Shows the logo file at path instead of the division's own logo.
	/// </summary>
	public void LoadCustomLogo(string path)
	{
		Texture2D texture = LoadTexture(path);
		if (texture == null)
		{
			return;
		}

		if (!customLogo)
		{
			defaultLogo = logo;
		}
		logo = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
		customLogo = true;
	}

	/// <summary>
	/// Plays with the ball texture file at path instead of the division's own ball.
	/// </summary>
	public void LoadCustomBall(string path)
	{
		Texture2D texture = LoadTexture(path);
		if (texture == null)
		{
			return;
		}

		if (!customBall)
		{
			defaultBallTexture = ballTexture;
		}
		ballTexture = texture;
		customBall = true;
	}

	/// <summary>
	/// Back to the division's own name, logo and ball; the downloaded files are deleted.
	/// </summary>
	public void ResetCustomize()
	{
		seasonNameEdited_ = null;

		if (customLogo)
		{
			logo = defaultLogo;
			customLogo = false;
		}
		if (customBall)
		{
			ballTexture = defaultBallTexture;
			customBall = false;
		}

		if (File.Exists(customLogoPath))
		{
			File.Delete(customLogoPath);
		}
		if (File.Exists(customBallPath))
		{
			File.Delete(customBallPath);
		}
	}

	private Texture2D LoadTexture(string path)
	{
		if (string.IsNullOrEmpty(path) || !File.Exists(path))
		{
			return null;
		}

		Texture2D texture = new Texture2D(2, 2);
		if (!texture.LoadImage(File.ReadAllBytes(path)))
		{
			return null;
		}
		return texture;
	}
}
