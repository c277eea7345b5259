/*
 * Fills the linked Text with ten generated activity entries on Awake; UpdateNames refreshes it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivityLabel : MonoBehaviour
{

    public Text labelText;

    // Use this for initialization
    void Awake()
    {
        UpdateNames();
    }

    public void UpdateNames()
    {
        labelText.text = ActivityTicker.GetActivities(10);
    }
}
