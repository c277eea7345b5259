/*
 * Tutorial button that plays a click sound after the base click and detaches the game-mode menu's
 * pending invokes and re-login handler. It then asks the MenuManager to start the tutorial,
 * passing the current menu's name.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonTutorial : MenuButton
{
    public override void Start()
    {
        base.Start();
    }

    public override void OnClicked()
    {
        Debug.Log("lordetec--点击主界面按钮--MenuButtonTutorial");
        base.OnClicked();
        GameEngineSingleton<GameEngineAudio>.Instance.Click(false);
        menuGameMode.RemoveCallbacks();
        ((MenuManager)GameEngineMenuManager.menuManager).StartTutorial(GameEngineMenuManager.menuManager.CurrentMenu.name);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
