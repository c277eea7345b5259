/*
 * Main-menu button that selects the quick-game mode definition on the shared GameProfile before
 * handing the click to MenuButton, so the mode is already set when the base handling runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonQuickGame : MenuButton
{
    [SerializeField]
    public Text labelHeader;
    public Text labelTitleSub;

    public override void Start()
    {
        base.Start();
    }

    public override void OnClicked()
    {
        Debug.Log("lordetec--点击主界面按钮--MenuButtonQuickGame");
        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition(GameMode.QuickGame);
        base.OnClicked();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
