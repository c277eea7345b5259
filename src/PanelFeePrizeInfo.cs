using UnityEngine;

/// <summary>
/// The entry fee and the prize of an event side by side; the menus set and pay out each part.
/// </summary>
public class PanelFeePrizeInfo : MonoBehaviour
{
	public PanelPriceInfo panelFeeInfo;
	public PanelPriceInfo panelPrizeInfo;
}
