/*
 * Forwards a UI button click to onClicked, passing this button so one handler can serve several
 * buttons.
 */
using UnityEngine;
using UnityEngine.UI;

public class RewardButton : MonoBehaviour
{
	public Text labelText;
	public System.Action<RewardButton> onClicked;
	public System.Action onCustomClicked;
	public void OnButtonClicked()
	{
		if (onClicked != null) onClicked(this);
	}
}
