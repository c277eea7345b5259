/*
 * Main-menu button for daily events. OnUpdate rebuilds a snap scroll view with one PanelDailyGame
 * for each enabled event configuration of every enabled, unexpired event collection. It shows a
 * waiting label when nothing was built and restarts a three-second auto-scroll. lastSelectedPage
 * remembers the scroll position, so a refresh moves one page on instead of jumping back. A click
 * selects the Worldcup game mode before the base opens the menu, unless
 * MyAdvertisementManager.isMyGame is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class MenuButtonDailyGame : MenuButton
{
    public Menu menu;
    public Text labelHeader;
    public GameEngineSnapScrollView scrollView;
    public PanelDailyGame prefabDailyGame;
    public Text labelWaiting;
    public RectTransform panelTicker;

    public ActivityLabel activityLabel;

    /// <summary>
    /// Stays -1 until Scroll has run once, then holds the page it last reached.
    /// </summary>
    private int lastSelectedPage = -1;

    public override void Start()
    {
        base.Start();
        // Scales to zero every image in this object and its children whose sprite is not the gold
        // left-side card sprite, then scales down the season info panel if there is one.
        OnShowImage(this.transform);
        if (this.transform.Find("PanelSeasonInfo"))
        {
            this.transform.Find("PanelSeasonInfo").transform.localScale = Vector3.zero;
        }
        // Overrides the base default weight of 1.
        this.autoPlayWeight = 30;
    }


    public void Scroll()
    {
        if (!this.menu.IsOpen)
        {
            return;
        }

        // A visible waiting label means the last build produced nothing, so this tick retries the
        // build instead of scrolling.
        if (this.labelWaiting.gameObject.activeSelf)
        {
            BuildContent();
            return;
        }

        // Wraps from the last page back to the beginning. For example, with 4 pages, selectedPage
        // 3 goes back to the start.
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

    public override void OnClicked()
    {
        Debug.Log("dbg--MenuButtonDailyGame--每日游戏");
        // Returns before the game mode is set or the menu opens, so no click sound plays either.
        if (MyAdvertisementManager.isMyGame)
        {
            return;
        }
        GameEngineSingleton<GameProfile>.Instance.selectedGameModeDefinition = GameEngineSingleton<GameProfile>.Instance.GetGameModeDefinition(GameMode.Worldcup);

        base.OnClicked();
    }

    public void BuildContent()
    {
        this.labelWaiting.gameObject.SetActive(false);
        // Old children are destroyed before the rebuild so that repeated OnUpdate calls do not
        // duplicate panels.
        GameEngineMisc.DestroyChildGameObjects(this.scrollView.content, true, true);

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections != null)
        {
            foreach (EventCollection eventCollection in GameEngineSingleton<PlayerAccount>.Instance.titleData.EventCollections)
            {
                if (eventCollection.IsDisabled() || eventCollection.HasJustExpired())
                {
                    continue;
                }

                foreach (EventConfiguration eventConfiguration in eventCollection.EventConfigurations)
                {
                    if (eventConfiguration.Disabled)
                    {
                        continue;
                    }

                    PanelDailyGame panelDailyGame = Instantiate(this.prefabDailyGame.gameObject).GetComponent<PanelDailyGame>();
                    panelDailyGame.transform.SetParent(this.scrollView.content, false);

                    panelDailyGame.SetEventConfiguration(eventConfiguration);
                }

            }
        }

        // An empty list shows the waiting label, which Scroll then treats as a request to rebuild.
        if (this.scrollView.content.childCount == 0)
        {
            this.labelWaiting.gameObject.SetActive(true);
        }
    }

    public override void OnUpdate()
    {
        base.OnUpdate();

        BuildContent();
        this.activityLabel.UpdateNames();
        // The ticker shows only for a logged-in player with at least one event panel.
        if (!GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn() || this.scrollView.content.childCount == 0)
        {
            this.panelTicker.gameObject.SetActive(false);
        }
        else
        {
            this.panelTicker.gameObject.SetActive(true);
        }

        // Cancelling before InvokeRepeating keeps a single scroll timer, which fires every 3 s
        // after a 3 s delay.
        CancelInvoke("Scroll");
        InvokeRepeating("Scroll", 3f, 3f);

        // After the first auto-scroll, each refresh moves one page on. With 5 pages,
        // lastSelectedPage 3 becomes 4, which reaches pages - 1, so the view returns to the
        // beginning; from 1 it becomes 2 and ScrollNext runs.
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



    private void OnShowChild(Transform parent)
    {

        for (int i = 0; i < parent.childCount; i++)//遍历transform的子对象
        {
            Debug.Log("每日父对象的名字是" + parent.name +"子对象的名字是"+ parent.GetChild(i).name);
            OnShowChild(parent.GetChild(i));
        }
    }

    private void OnShowText(Transform parent)
    {
        Text[] texts = parent.transform.GetComponentsInChildren<Text>();
        foreach (var item in texts)
        {          
            item.transform.localScale = Vector3.zero;
        }
    }
    private void OnShowImage(Transform parent)
    {
        // GetComponentsInChildren also returns this object's own Image. Images with no sprite are
        // left alone.
        Image[] images = parent.transform.GetComponentsInChildren<Image>();
        for (int j = 0; j < images.Length; j++)
        {
            if (images[j].sprite != null)
            {
                if (!images[j].sprite.name.Equals("Menu_PlayerEditCard_LeftSide_Gold"))
                {
                    images[j].transform.localScale = Vector3.zero;
                }
            }

        }
    }
}
