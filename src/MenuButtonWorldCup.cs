/*
 * World cup button that selects the world cup mode before the base click and gives itself an
 * autoplay weight of 30.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonWorldCup : MenuButton
{
    [SerializeField]
    public Text labelHeader;

    public override void Start()
    {
        base.Start();
        // Set after base.Start so this weight replaces anything the base assigns.
        autoPlayWeight = 30;
    }

    public override void OnClicked()
    {
        Debug.Log("lordetec--点击主界面按钮--MenuButtonWorldCup");
        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition(GameMode.Worldcup);
        base.OnClicked();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
