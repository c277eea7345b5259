using UnityEngine;

/// <summary>
/// The events screen's panel for the details of an event collection; the screen only holds it.
/// </summary>
public class PanelEventCollectionInfo : MonoBehaviour
{
}
