/*
 * Shows a promotion badge for one game mode id. Configure finds the title-data entry for that id
 * that has promotion text. ConfigureBadge parses the entry's optional end time and starts a
 * refresh every half second. UpdateBadge rewrites the label, putting a countdown in place of
 * #TIME#, and hides the badge once the end time passes.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class GameModeBadge : MonoBehaviour 
{
    public string id;
    public Text labelText;

    private PlayerAccountTitleDataGameMode mode;
    /// <summary>
    /// DateTime.MinValue means there is no end time, and then the badge never hides on its own.
    /// </summary>
    public DateTime promotionEnd = DateTime.MinValue;

    public void Configure()
    {
        // Both fields are reset so that a mode which no longer qualifies hides the badge instead
        // of keeping old values.
        this.mode = null;
        this.promotionEnd = DateTime.MinValue;

        if (GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode != null && GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode.Count > 0)
        {
            foreach (var kvp in GameEngineSingleton<PlayerAccount>.Instance.titleData.GameMode)
            {
                if (kvp.Key == this.id && !string.IsNullOrEmpty(kvp.Value.promotionText))
                {
                    this.mode = kvp.Value;
                    break;
                }
            }
        }

        ConfigureBadge();
    }

    public void ConfigureBadge()
    {
        // Cancelling first stops repeated configuration from stacking several refresh loops.
        CancelInvoke("UpdateBadge");

        if (mode == null)
        {
            gameObject.SetActive(false);
            return;
        }

        if (!string.IsNullOrEmpty(mode.promotionTime))
        {
            // A time with no zone is read as UTC, and any other time is converted to UTC, which
            // matches the DateTime.UtcNow comparison in UpdateBadge.
            promotionEnd = DateTime.Parse(mode.promotionTime, null, System.Globalization.DateTimeStyles.AdjustToUniversal | System.Globalization.DateTimeStyles.AssumeUniversal);
        }

        gameObject.SetActive(true);

        InvokeRepeating("UpdateBadge", 0f, 0.5f);
        // Called directly so the label is filled before this method returns.
        UpdateBadge();
    }

    public void UpdateBadge()
    {
        int seconds = 0;

        if (this.promotionEnd != DateTime.MinValue)
        {
            var utcNow = System.DateTime.UtcNow;
            var timeSpan = this.promotionEnd - utcNow;
            var totalSeconds = timeSpan.TotalSeconds;
            // The remaining time is cut to whole seconds, so less than one second left counts as
            // expired. For example, 0.7 s hides the badge.
            var additionalSeconds = (int)totalSeconds;
            if (additionalSeconds <= 0)
            {
                gameObject.SetActive(false);
                return;
            }

            seconds = additionalSeconds;
        }

        string text = mode.promotionText;

        if (seconds > 0)
        {
            string expiresIn = string.Empty;
            var time = TimeSpan.FromSeconds(seconds);

            // For example, 93784 seconds is 1 day, 2 hours, 3 minutes and 4 seconds and gives "1
            // Day, 02:03:04". Two or more days use "Days", and under one day only hours, minutes
            // and seconds appear.
            if (time.Days > 1)
            {
                expiresIn = string.Empty + time.Days.ToString() + " Days, " + time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            }
            else if (time.Days == 1)
            {
                expiresIn = "1 Day, " + time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            }
            else
            {
                expiresIn = string.Empty + time.Hours.ToString("00") + ":" + time.Minutes.ToString("00") + ":" + time.Seconds.ToString("00");
            }


            // With no end time, seconds stays zero and the promotion text is shown unchanged, with
            // any #TIME# marker left in.
            text = text.Replace("#TIME#", expiresIn);
        }

        this.labelText.text = text;
    }
}
