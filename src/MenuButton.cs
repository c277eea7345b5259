/*
 * Base behaviour for main-menu buttons. Start connects the Button click to OnClicked, which opens
 * menuToOpen. OnUpdate refreshes the promotion badge and sliding text and then enables the item.
 * EnableItem and DisableItem set visibility, interactivity and overlay panels according to
 * hideIfLocked and disableIfLocked, and keep isEnabled in step so TryAutoplay skips disabled or
 * inactive buttons. Subclasses override Start, OnClicked, OnUpdate and OnClose and call the base
 * versions.
 */
using PlayFab;
using PlayFab.ClientModels;
using System;
using UnityEngine;
using UnityEngine.UI;

public class MenuButton : MonoBehaviour
{
    protected GameProfile gameProfile;
    protected Button button;

    public MenuGameMode menuGameMode;
    public Menu menuToOpen;
    public bool hideIfLocked;
    public bool disableIfLocked;
    public bool lockIfOffline;
    public RectTransform disablePanel;
    public string slidingTextOnline;
    public string slidingTextOffline;
    public Text labelSlidingText;
    public bool isEnabled;
    public RectTransform panelOffline;

    private CanvasGroup canvasGroup;
    public GameModeBadge promotionBadge;
    /// <summary>
    /// Default is 1; the daily game and free coins subclasses set 30 and 0 in Start.
    /// </summary>
    public int autoPlayWeight = 1;

    public virtual void Start()
    {
        // Buttons are hidden by GameObject name. The ranking node is only scaled to zero, the hall
        // of fame node is deactivated, and the free coins node is deactivated when the media flag
        // is 0.
        if(gameObject.name.Equals("NodeRanking")){
            Debug.Log("dbg--隐藏世界排行榜");
            this.transform.localScale= Vector3.zero;
        }
        if (gameObject.name.Equals("NodeHallOfFame"))
        {
            Debug.Log("dbg--隐藏名人堂");
            this.gameObject.SetActive(false);           
            this.transform.localScale = Vector3.zero;
        }
        if (MyAdvertisementManager.OnGetMediaFlag()==0&&gameObject.name.Equals("NodeFreeCoins"))
        {
            gameObject.SetActive(false);
            this.transform.localScale = Vector3.zero;
        }
        this.gameProfile = GameEngineSingleton<GameProfile>.Instance;
        this.button = base.GetComponent<Button>();
        // gameProfile, button and canvasGroup are set only here, so Start must run before the
        // methods that use them.
        this.button.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClicked));

        canvasGroup = base.GetComponent<CanvasGroup>();
        this.isEnabled = true;
    }

    public virtual void UpdateSlidingText()
    {       
            // With no label assigned nothing changes; otherwise the text follows the login state.
            if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
            {
                if (this.labelSlidingText != null)
                {
                    this.labelSlidingText.text = slidingTextOnline;
                }
            }
            else if (this.labelSlidingText != null)
            {
                this.labelSlidingText.text = slidingTextOffline;
            }       
    }

    public virtual void OnClicked()
    {
        Debug.Log("dbg-MenuButton-点击按钮--" + gameObject.name);
        if (this.menuToOpen != null)
        {
            GameEngineSingleton<GameEngineAudio>.Instance.Click();
            GameEngineMenuManager.menuManager.ShowMenu(this.menuToOpen);
        }
    }

    public virtual void OnUpdate()
    {
        if (this.promotionBadge != null)
        {
            this.promotionBadge.Configure();
        }

        UpdateSlidingText();

        // Every branch calls EnableItem, so OnUpdate leaves the button enabled whatever the login
        // state and lockIfOffline are.
        if (GameEngineSingleton<PlayerAccount>.Instance.IsUserLoggedIn())
        {
            EnableItem();
        }
        else if (lockIfOffline)
        {
            EnableItem();
        }
        else
        {
            EnableItem();
        }
    }

    /// <summary>
    /// hideIfLocked takes precedence over disableIfLocked. With neither set, only disablePanel and
    /// isEnabled change.
    /// </summary>
    public void DisableItem()
    {
        if (this.hideIfLocked)
        {
            // The GameObject is hidden only when Start found a CanvasGroup. Alpha and interactable
            // are reset so a later EnableItem shows a usable button.
            if (this.canvasGroup != null)
            {
                this.gameObject.SetActive(false);
                this.canvasGroup.alpha = 1f;
                this.canvasGroup.interactable = true;
            }
        }
        else if (this.disableIfLocked)
        {
            if (this.panelOffline != null)
            {
                this.panelOffline.gameObject.SetActive(true);
            }
            if (this.canvasGroup != null)
            {
                this.canvasGroup.interactable = false;

                this.gameObject.SetActive(true);
            }
        }

        // disablePanel is hidden while the item is disabled and shown while it is enabled, the
        // opposite of panelOffline.
        if (this.disablePanel != null)
        {
            this.disablePanel.gameObject.SetActive(false);
        }

        this.isEnabled = false;
    }

    public void EnableItem()
    {
        // Mirrors DisableItem: the same flag decides the branch, and full alpha and interactivity
        // are restored.
        if (this.hideIfLocked)
        {
            this.gameObject.SetActive(true);

            if (this.canvasGroup != null)
            {
                this.canvasGroup.alpha = 1f;
                this.canvasGroup.interactable = true;
            }
        }
        else if (this.disableIfLocked)
        {
            if (this.canvasGroup != null)
            {
                this.canvasGroup.alpha = 1f;
                this.canvasGroup.interactable = true;
            }

            this.gameObject.SetActive(true);
        }

        if (this.panelOffline != null)
        {
            this.panelOffline.gameObject.SetActive(false);
        }

        if (this.disablePanel != null)
        {
            this.disablePanel.gameObject.SetActive(true);
        }

        this.isEnabled = true;
    }

    /// <summary>
    /// Only an enabled, active button is clicked, and the click runs the subclass's OnClicked.
    /// </summary>
    public void TryAutoplay()
    {
        if (!isEnabled)
        {
            return;
        }

        if (!gameObject.activeSelf)
        {
            return;
        }

        OnClicked();
    }

    /// <summary>
    /// Empty hook for subclasses; the free coins button uses it to reset its coin mover.
    /// </summary>
    public virtual void OnClose()
    {

    }

}
