using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// Explicit navigation of the Selectable on this object. Each direction lists targets in order of
/// preference; the first that can be selected is used. Submit moves the focus to the confirm
/// target, when there is one.
/// </summary>
public class GameEngineFocusable : MonoBehaviour, ISubmitHandler
{
	public Selectable[] up = new Selectable[1];
	public Selectable[] down = new Selectable[1];
	public Selectable[] left = new Selectable[1];
	public Selectable[] right = new Selectable[1];
	public Selectable[] confirm = new Selectable[1];

	[HideInInspector] public Navigation.Mode savedNavigation = Navigation.Mode.Explicit;
	[HideInInspector] public bool disableNavigation;

	public static bool IsSelectable(Selectable selectable)
	{
		return selectable != null && selectable.gameObject.activeInHierarchy && selectable.IsInteractable();
	}

	void OnEnable()
	{
		ApplyNavigation();
	}

	public void SetNavigationUp(Selectable selectable)
	{
		up[0] = selectable;
		ApplyNavigation();
	}

	public void SetNavigationDown(Selectable selectable)
	{
		down[0] = selectable;
		ApplyNavigation();
	}

	public void SetNavigationLeft(Selectable selectable)
	{
		left[0] = selectable;
		ApplyNavigation();
	}

	public void SetNavigationRight(Selectable selectable)
	{
		right[0] = selectable;
		ApplyNavigation();
	}

	public void SetNavigationConfirm(Selectable selectable)
	{
		confirm[0] = selectable;
	}

	public void OnSubmit(BaseEventData eventData)
	{
		Selectable target = FirstSelectable(confirm);
		if (target != null && !disableNavigation)
		{
			GameEngineSingleton<GameEngineInput>.Instance.Select(target.gameObject);
		}
	}

	/// <summary>
	/// The first target that can be selected now, else the first one set.
	/// </summary>
	static Selectable FirstSelectable(Selectable[] list)
	{
		Selectable first = null;
		if (list != null)
		{
			foreach (Selectable selectable in list)
			{
				if (IsSelectable(selectable))
				{
					return selectable;
				}
				if (first == null && selectable != null)
				{
					first = selectable;
				}
			}
		}
		return first;
	}

	/// <summary>
	/// Writes the targets into the Selectable's explicit navigation; while the menu has navigation
	/// disabled, the mode stays off and only the targets are kept.
	/// </summary>
	void ApplyNavigation()
	{
		Selectable own = GetComponent<Selectable>();
		if (own == null)
		{
			return;
		}
		Navigation navigation = own.navigation;
		navigation.mode = disableNavigation ? Navigation.Mode.None : Navigation.Mode.Explicit;
		savedNavigation = Navigation.Mode.Explicit;
		navigation.selectOnUp = FirstSelectable(up);
		navigation.selectOnDown = FirstSelectable(down);
		navigation.selectOnLeft = FirstSelectable(left);
		navigation.selectOnRight = FirstSelectable(right);
		own.navigation = navigation;
	}
}
