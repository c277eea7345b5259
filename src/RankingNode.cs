/*
 * Fills one row of a ranking list. SetRanking writes the ranking's name, shows or hides an info
 * label, picks an icon by ranking type and shows an optional secondary sprite. The write-only
 * selected property toggles a highlight image independently of that data.
 */
using UnityEngine;
using UnityEngine.UI;

public class RankingNode : MonoBehaviour
{
	public Text labelName;
	public Text labelInfo;
	public Image imageStatistics;
	public Image imageSub;
	public Sprite spriteDaily;
	public Sprite spriteWeekly;
	public Sprite spriteLeague;
	public Sprite spriteDefault;
	public Image imageSelected;
	/// <summary>
	/// Write-only: it just activates or deactivates the highlight object, so callers must track
	/// which row is selected themselves.
	/// </summary>
	public bool selected
	{
		set
		{
			imageSelected.gameObject.SetActive(value);
		}
	}
	public void SetRanking(PlayerAccountTitleDataRanking ranking, string info = null, PlayerAccountTitleDataTournamentConfiguration tournament = null, Sprite spriteSub = null)
	{
		labelName.text = ranking.Name;
        // A null or empty info hides the label instead of showing blank text; the previous text
        // stays assigned but invisible.
        if (!string.IsNullOrEmpty(info))
        {
            labelInfo.text = info;
            labelInfo.gameObject.SetActive(true);
        }
        else
        {
            labelInfo.gameObject.SetActive(false);
        }
        // Matching is exact and case-sensitive, so "daily" or a null Type falls to spriteDefault.
        switch (ranking.Type)
        {
            case "Daily":
                imageStatistics.sprite = spriteDaily;
                break;
            case "Weekly":
                imageStatistics.sprite = spriteWeekly;
                break;
            case "League":
                imageStatistics.sprite = spriteLeague;
                break;
            default:
                imageStatistics.sprite = spriteDefault;
                break;
        }

		// Disabling the Image component, not its GameObject, hides the sub icon while keeping the
		// old sprite assigned.
		if (spriteSub != null)
		{
			imageSub.sprite = spriteSub;
			imageSub.enabled = true;
		}
		else
			imageSub.enabled = false;
    }
}
