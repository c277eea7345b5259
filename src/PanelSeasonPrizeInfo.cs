/*
 * A component with no fields; its Start and Update methods are empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelSeasonPrizeInfo : MonoBehaviour
{
  private void Start()
  {
  }

  private void Update()
  {
  }
}
