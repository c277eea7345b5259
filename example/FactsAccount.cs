using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Scene facts of the account, profile, friends and message center menus:
/// a message center entry is a button that opens its message.
/// </summary>
public static class FactsAccount
{
	public static void Menu(SceneBuilder b)
	{
		SceneBuilder.prefabComponents[typeof(NewsEntry)] = new[] { typeof(Button), typeof(GameEngineFocusable), typeof(Image) };
	}

	public static void MenuFilled(SceneBuilder b)
	{
		NewsEntry entry = b.Get("MenuMessageCenter").GetComponent<MenuMessageCenter>().prefabNewsEntry;
		entry.GetComponent<Button>().onClick.AddPersistentListener((UnityAction)entry.OnClicked);
	}
}
