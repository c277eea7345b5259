/*
 * A player reward that hides the popup's default button and adds one that closes the popup and
 * opens the team editor on its player-change tab.
 */
using UnityEngine;

[System.Serializable]
public class RewardPlayer : GameEngineRewardItem
{
	public override void SetMetadata(GameEngineRewardPopup popup)
	{
		base.SetMetadata(popup);
		popup.buttonDefault.gameObject.SetActive(false);
		GameEngineMenuManager.menuManager.menuRewardPopup.AddButton("开放团队管理", () =>
		{
			GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
			Debug.Log("dev--获得奖励解锁新成员");
			// The popup is popped first; opening the editor and switching its tab are skipped when
			// the editor is already open.
			GameEngineMenuManager.menuManager.PopMenu(true);
			MenuManager menuManager = (MenuManager)GameEngineMenuManager.menuManager;
			if (!menuManager.menuTeamEditor.IsOpen)
			{
				GameEngineMenuManager.menuManager.ShowMenu(menuManager.menuTeamEditor, null, null, null, null);
				menuManager.menuTeamEditor.ShowTab(MenuTeamEditor.Tab.ChangePlayers);
			}
		});
	}


}
