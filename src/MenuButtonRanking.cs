/*
 * Main-menu ranking button that only adds a header label and leaves all behaviour to MenuButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonRanking : MenuButton
{
    [SerializeField]
    public Text labelHeader;

    public override void Start()
    {
        base.Start();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
    }
}
