using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Clicks the button on this object when its key is pressed (the back key by default), while the
/// menu holding it is on top and takes input.
/// </summary>
public class GameEngineKeyHandler : MonoBehaviour
{
	public KeyCode keyCode = KeyCode.Escape;

	void Update()
	{
		if (!Input.GetKeyDown(keyCode))
		{
			return;
		}
		GameEngineMenu menu = GetComponentInParent<GameEngineMenu>();
		if (menu != null && (!menu.IsInteractable() || GameEngineMenuManager.menuManager == null || GameEngineMenuManager.menuManager.CurrentMenu != menu))
		{
			return;
		}
		Button button = GetComponent<Button>();
		if (button != null && button.IsInteractable())
		{
			button.onClick.Invoke();
		}
	}
}
