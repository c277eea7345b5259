using UnityEngine;

/// <summary>
/// The stadium; parts that would block the match camera are shown only during the intro.
/// </summary>
public class Stadium : MonoBehaviour
{
	public GameObject[] hiddenParts;

	public void ShowHiddenParts(bool show)
	{
		foreach (GameObject part in hiddenParts)
		{
			part.SetActive(show);
		}
	}
}
