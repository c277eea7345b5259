/*
 * League button. A click selects its configured game mode. Each update refreshes every
 * GameModeLeagueNode in the scroll view, and the view scrolls on its own every scrollTime seconds
 * while the menu is open, wrapping from the last page to the first.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonLeagues : MenuButton
{
    public Text labelHeader;
    public GameEngineSnapScrollView scrollView;
    public Menu menu;
    public GameMode gameMode;

    private int lastSelectedPage = -1;
    public float scrollTime = 2f;

    public override void Start()
    {
        base.Start();
    }

    public override void OnClicked()
    {
        Debug.Log("dbg--点击按钮--MenuButtonLeagues");
        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition(this.gameMode);

        base.OnClicked();
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        foreach (Transform child in scrollView.content)
        {
            GameModeLeagueNode node = child.GetComponent<GameModeLeagueNode>();
            if (node != null)
            {
                node.OnUpdate();
            }
        }

        // Cancelling first leaves a single scroll timer, and a change to scrollTime takes effect
        // at the next OnUpdate.
        CancelInvoke("Scroll");
        InvokeRepeating("Scroll", this.scrollTime, this.scrollTime);

        // As in the daily game button, a refresh after the first scroll moves one page on and
        // returns to the beginning once the increased page reaches pages - 1.
        if (this.lastSelectedPage != -1)
        {
            this.lastSelectedPage++;
            if (this.lastSelectedPage >= this.scrollView.pages - 1)
            {
                this.scrollView.ScrollTo(GameEngineScrollView.ScrollTo.Beginning);
            }
            else
            {
                this.scrollView.ScrollNext();
            }
            this.lastSelectedPage = this.scrollView.selectedPage;
        }
    }

    public void Scroll()
    {
        if (!this.menu.IsOpen)
        {
            return;
        }

        if (this.scrollView.selectedPage == this.scrollView.pages - 1)
        {
            this.scrollView.ScrollTo(GameEngineScrollView.ScrollTo.Beginning);
        }
        else
        {
            this.scrollView.ScrollNext();
        }

        this.lastSelectedPage = this.scrollView.selectedPage;
    }

}
