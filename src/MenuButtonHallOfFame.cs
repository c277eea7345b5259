/*
 * Hall of fame button that adds only a header label and leaves Start and OnUpdate to MenuButton.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonHallOfFame : MenuButton
{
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
