/*
 * Holds a left and a right text label that other code fills.
 */
using UnityEngine;
using UnityEngine.UI;

public class PanelResultsStat : MonoBehaviour
{
  public Text labelLeft;
  public Text labelRight;
}
