/*
 * Drives one list entry for an event collection. It fills the name and detail text, then on each
 * refresh uses the collection's expiry and lock rule to choose which panels show. Those panels'
 * active flags are the button's state: IsLocked, HasExpired and IsSelected read panel visibility
 * instead of separate fields, so they mean something only after UpdateEventCollection has run.
 * Clicks go back to the owning PanelEventCollections or its menu, and while the entry is locked
 * the spinner image turns every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class EventCollectionButton : MonoBehaviour 
{
    public Text labelEventName;
    public Text labelEventDetail;
    public Text labelEventTime;
    public Image imageSelected;
    public EventCollection eventCollection;
    public PanelEventCollections panelEventCollections;
    
    public RectTransform panelLocked;
    public RectTransform panelLockedShutImage;
    public Text labelLockedRank;
    public GameEnginePlayerAccountCurrencyLabelRepresentation labelLockedCurrency;
    public Image imageSpinner;

    public RectTransform panelNew;
    public RectTransform panelUpdated;
    public Image imageButton;

    public RectTransform panelUpdating;
    public RectTransform panelEventDetails;

    public int DEBUG_ForceExpireOffset;

    /// <summary>
    /// Must run before UpdateEventCollection, which reads eventCollection. It also clears the
    /// selection marker and replaces imageButton with the Image on this GameObject.
    /// </summary>
    public void SetEventCollection(EventCollection eventCollection_)
    {
        this.eventCollection = eventCollection_;

        this.labelEventName.text = this.eventCollection.Name;
        this.labelEventDetail.text = this.eventCollection.Detail;
        this.imageSelected.gameObject.SetActive(false);
        imageButton = GetComponent<Image>();
    }

    public void UpdateEventCollection()
    {
        string labelRemaining;

        // A collection counts as expired when its remaining time is zero or less or when
        // HasExpired reports it. It then shows the updating panel and the locked panel without the
        // shut image, so IsLocked and HasExpired both report true.
        if (this.eventCollection.GetTimeUntilExpiration(this.eventCollection.ResetNext, out labelRemaining) <= 0d || this.eventCollection.HasExpired())
        {
            this.panelEventDetails.gameObject.SetActive(false);
            this.panelUpdating.gameObject.SetActive(true);

            this.panelLocked.gameObject.SetActive(true);
            this.panelLockedShutImage.gameObject.SetActive(false);
        }
        else
        {
            this.labelEventTime.text = labelRemaining;
            this.panelEventDetails.gameObject.SetActive(true);
            this.panelUpdating.gameObject.SetActive(false);

            GameEnginePlayerAccountTitleDataEventCollection.LockRule lockRule;
            bool locked = this.eventCollection.IsLocked(out lockRule);

            if (locked)
            {
                this.panelLocked.gameObject.SetActive(true);
                this.panelLockedShutImage.gameObject.SetActive(true);

                this.labelLockedCurrency.gameObject.SetActive(false);
                this.labelLockedRank.gameObject.SetActive(false);

                // Only the Rank and Coins families get a label. Any other family leaves both
                // labels hidden and shows just the shut image.
                switch (lockRule.Family)
                {
                    case "Rank":
                        this.labelLockedRank.gameObject.SetActive(true);
                        this.labelLockedRank.text = string.Format("{0} {1}", "排行", lockRule.Value);
                        break;
                    case "Coins":
                        this.labelLockedCurrency.gameObject.SetActive(true);
                        // The lock value is shown as an amount of the CN currency.
                        this.labelLockedCurrency.SetVirtualCurrency("CN", lockRule.Value);
                        break;
                }

                // The time text is cleared, so a locked entry shows no countdown.
                this.labelEventTime.text = string.Empty;
            }
            else
            {
                this.panelLocked.gameObject.SetActive(false);
            }
        }

        // Locked or expired entries make the button's own image fully transparent, and every other
        // entry restores full opacity.
        if (this.panelLocked.gameObject.activeSelf)
        {
            this.imageButton.color = new Color(1f, 1f, 1f, 0.0f);
        }
        else
        {
            this.imageButton.color = new Color(1f, 1f, 1f, 1.0f);
        }
        // If the selected entry has just become locked, selection is handed back to the owning
        // panel.
        if (IsLocked() && IsSelected())
        {
            panelEventCollections.OnEventCollectionSelectFirstSelectable();
        }


        // The new badge is reset first and shows only for an unlocked, enabled collection whose
        // IsNew is true.
        this.panelNew.gameObject.SetActive(false);
        if (!IsLocked() && !this.eventCollection.IsDisabled())
        {
            this.panelNew.gameObject.SetActive(this.eventCollection.IsNew());
        }

        // The updated badge can show only when the new badge stayed hidden, so the two never
        // appear together.
        this.panelUpdated.gameObject.SetActive(false);
        if (!IsLocked() && !this.eventCollection.IsDisabled() && !this.panelNew.gameObject.activeSelf)
        {
            this.panelUpdated.gameObject.SetActive(this.eventCollection.IsNewerThanLastPlayedResetTime());
        }
    }

    /// <summary>
    /// Locked means the locked panel is visible, which also covers the expired case above.
    /// </summary>
    public bool IsLocked()
    {
        return this.panelLocked.gameObject.activeSelf;
    }

    public bool HasExpired()
    {
        return this.panelUpdating.gameObject.activeSelf;
    }

    public void Update()
    {
        if (IsLocked())
        {
            // The spinner turns clockwise once every two seconds. For example, a 0.016 s frame
            // rotates it by -2.88 degrees.
            imageSpinner.transform.Rotate(new Vector3(0f, 0f, -360f * (Time.deltaTime / 2f)));
        }
    }

    public bool IsSelectable()
    {
        return !IsLocked();
    }

    public bool IsSelected()
    {
        return this.imageSelected.gameObject.activeSelf;
    }

    public void Select(bool select)
    {
        this.imageSelected.gameObject.SetActive(select);
    }

    public void OnSelect()
    {
        this.panelEventCollections.OnEventCollectionSelect(this);
    }

    public void OnClicked()
    {
        // A locked entry opens the info view instead of being selected, and it plays no click
        // sound.
        if (this.panelLocked.gameObject.activeSelf)
        {
            this.panelEventCollections.menuOnlineChallenges.OnEventCollectionInfoClicked(this.eventCollection);
            return;
        }

        GameEngineSingleton<GameEngineAudio>.Instance.Click();

        OnSelect();
    }

    public void OnInfoClicked()
    {
        this.panelEventCollections.menuOnlineChallenges.OnEventCollectionInfoClicked(this.eventCollection);
    }
}
