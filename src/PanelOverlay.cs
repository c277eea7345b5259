using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Overlay with team logo and texts; starts hidden and hides itself after its closing animation.
/// </summary>
public class PanelOverlay : MonoBehaviour
{
  public Image imageTeamLogo;
  public Text labelTextMain;
  public Text labelTextSub;
  public Animator animator;

  public void Awake()
  {
    this.gameObject.SetActive(false);
  }

  public bool Visible()
  {
    return this.gameObject.activeSelf;
  }

  /// <summary>
  /// Ignored while already visible and not closing, so a second Show cannot restart the animation or replace the
  /// texts. autoHide of -1 means stay until Close is called.
  /// </summary>
  public void Show(TeamDefinition team, string textMain, string textSub = null, float autoHide = -1f)
  {
    if (this.Visible() && !this.IsInvoking("Hide"))
      return;
    this.gameObject.SetActive(true);
    this.animator.Play("PanelOverlayShow");
    team.SetTeamLogo(this.imageTeamLogo.GetComponent<GameEngineSpriteResource>());
    this.labelTextMain.text = textMain;
    if (textSub != null)
    {
      this.labelTextSub.text = textSub;
      this.labelTextSub.gameObject.SetActive(true);
    }
    else
      this.labelTextSub.gameObject.SetActive(false);
    this.CancelInvoke("Close");
    if (autoHide != -1f)
      this.Invoke("Close", autoHide);
    // Cancels a pending Hide from an earlier Close, otherwise the overlay could vanish right after
    // reopening.
    this.CancelInvoke("Hide");
  }

  /// <summary>
  /// Hide runs 1 s later so the hide animation can play first.
  /// </summary>
  public void Close()
  {
    this.animator.Play("PanelOverlayHide");
    this.Invoke("Hide", 1f);
  }

  public void Hide()
  {
    this.gameObject.SetActive(false);
  }
}
