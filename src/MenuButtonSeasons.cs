/*
 * Main-menu button that stores the season game mode as the selected mode on GameProfile, then lets
 * MenuButton handle the rest of the click.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonSeasons : MenuButton
{
    [SerializeField]
    public Text labelHeader;

    public override void Start()
    {
        base.Start();
    }

    public override void OnClicked()
    {
        Debug.Log("lordetec--点击主界面按钮--MenuButtonSeasons");
        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition(GameMode.Season);
        base.OnClicked();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
