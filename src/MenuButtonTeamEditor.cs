/*
 * Main-menu button that, after MenuButton handles the click, switches the opened menu to its
 * change-players tab; that menu must be a MenuTeamEditor.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonTeamEditor : MenuButton
{
    [SerializeField]
    public Text labelHeader;

    public override void Start()
    {
        base.Start();
    }

    public override void OnClicked()
    {
        Debug.Log("lordetec--点击主界面按钮--MenuButtonTeamEditor");
        base.OnClicked();
        ((MenuTeamEditor)menuToOpen).ShowTab(MenuTeamEditor.Tab.ChangePlayers);
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
