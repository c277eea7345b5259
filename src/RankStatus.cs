using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A player's rank: the number on the league's badge.
/// </summary>
public class RankStatus : MonoBehaviour
{
	public Image imageRank;
	public Text labelRank;

	/// <summary>
	/// No rank known: the badge is hidden.
	/// </summary>
	public void SetRank()
	{
		labelRank.text = string.Empty;
		imageRank.gameObject.SetActive(false);
	}

	public void SetRank(RankInfo rankInfo)
	{
		labelRank.text = rankInfo.rank.ToString();
		imageRank.sprite = rankInfo.league != null ? rankInfo.league.sprite : null;
		imageRank.gameObject.SetActive(true);
	}

	/// <summary>
	/// A rank without XP: shown with the league the rank belongs to.
	/// </summary>
	public void SetRank(int rank)
	{
		RankDefinition rankDefinition = GameEngineSingleton<GameProfile>.Instance.rankDefinition;
		int index = Mathf.Clamp(rank - 1, 0, rankDefinition.xpForRank.Length - 1);
		RankInfo rankInfo = rankDefinition.GetRankInfo(rankDefinition.xpForRank[index]);
		rankInfo.rank = rank;
		SetRank(rankInfo);
	}
}
