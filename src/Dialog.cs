using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A pushed message box with up to three buttons. A button closes the dialog (unless told not to)
/// and then runs its callback; the back key counts as the left or right button when onCloseIsLeft
/// or onCloseIsRight says so. A closed dialog destroys itself.
/// </summary>
public class Dialog : Menu
{
	public delegate void onLeftButtonDelegate(Dialog dialog);
	public delegate void onRightButtonDelegate(Dialog dialog);
	public delegate void onMiddleButtonDelegate(Dialog dialog);

	[Header("Dialog")]
	public Text labelHeader;
	public Text labelTitle;
	public Text labelText;
	public Text labelButtonLeft;
	public Text labelButtonRight;
	public Text labelButtonMiddle;
	public GameObject panelButtonLeft;
	public GameObject panelButtonRight;
	public GameObject panelButtonMiddle;
	public ScrollRect scrollRect;

	public onLeftButtonDelegate onLeftButton;
	public onRightButtonDelegate onRightButton;
	public onMiddleButtonDelegate onMiddleButton;

	public bool onCloseIsLeft;
	public bool onCloseIsRight;
	public bool dontCloseOnLeftClick;
	public bool dontCloseOnRightClick;
	public bool dontCloseOnMiddleClick;
	public bool dontCloseOnButtonClick;

	[HideInInspector] public object userObject1;

	public override void OnMenuOpening()
	{
		base.OnMenuOpening();
		// The middle button is only there for dialogs that give it a callback.
		if (panelButtonMiddle != null)
		{
			panelButtonMiddle.SetActive(onMiddleButton != null);
		}
	}

	public override void Update()
	{
		base.Update();
		if (Input.GetKeyDown(KeyCode.Escape) && menuManager != null && menuManager.CurrentMenu == this && IsInteractable())
		{
			if (onCloseIsLeft)
			{
				OnLeftButtonClicked();
			}
			else if (onCloseIsRight)
			{
				OnRightButtonClicked();
			}
		}
	}

	public override void OnMenuClosed()
	{
		base.OnMenuClosed();
		Destroy(gameObject);
	}

	public void OnLeftButtonClicked()
	{
		if (!TakeClick(dontCloseOnLeftClick))
		{
			return;
		}
		if (onLeftButton != null)
		{
			onLeftButton(this);
		}
	}

	public void OnRightButtonClicked()
	{
		if (!TakeClick(dontCloseOnRightClick))
		{
			return;
		}
		if (onRightButton != null)
		{
			onRightButton(this);
		}
	}

	public void OnMiddleButtonClicked()
	{
		if (!TakeClick(dontCloseOnMiddleClick))
		{
			return;
		}
		if (onMiddleButton != null)
		{
			onMiddleButton(this);
		}
	}

	/// <summary>
	/// Clicks on a dialog that is already closing are dropped, so a delayed autoplay click can't
	/// run a callback twice. The dialog closes before the callback, which may push the next one.
	/// </summary>
	bool TakeClick(bool dontClose)
	{
		if (IsClosing || !gameObject.activeInHierarchy)
		{
			return false;
		}
		if (!dontClose && !dontCloseOnButtonClick && menuManager != null)
		{
			menuManager.CloseMenu(this);
		}
		return true;
	}
}
