// Stand-in for the Unity engine: UI controls (Selectable, Button, Slider, InputField, ScrollRect) as plain data holders.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
		public Mode mode;
		public Selectable selectOnUp, selectOnDown, selectOnLeft, selectOnRight;
	}

	public struct ColorBlock
	{
		public Color normalColor, disabledColor;
	}

	/// <summary>A control that can be interactable and selected; explicit navigation only.</summary>
	public class Selectable : UIBehaviour
	{
		public Navigation navigation = new Navigation { mode = Navigation.Mode.Automatic };
		public ColorBlock colors = new ColorBlock { normalColor = Color.white, disabledColor = Color.white };
		public bool interactable = true;
		Graphic graphic;
		/// <summary>Unset, it is the Graphic on the same object (as the editor sets it).</summary>
		public Graphic targetGraphic { get => graphic != null ? graphic : (graphic = GetComponent<Graphic>()); set => graphic = value; }
		public Image image { get => targetGraphic as Image; set => targetGraphic = value; }

		public bool IsInteractable() => interactable && IsActive();
		public virtual void Select() { if (EventSystem.current != null) EventSystem.current.SetSelectedGameObject(gameObject); }
		public Selectable FindSelectableOnUp() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnUp : null;
		public Selectable FindSelectableOnDown() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnDown : null;
		public Selectable FindSelectableOnLeft() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnLeft : null;
		public Selectable FindSelectableOnRight() => navigation.mode == Navigation.Mode.Explicit ? navigation.selectOnRight : null;
	}

	/// <summary>A button: onClick runs its listeners; a submit event clicks it when interactable.</summary>
	public class Button : Selectable, ISubmitHandler
	{
		public UnityEvent onClick = new UnityEvent();
		public void OnSubmit(BaseEventData eventData) { if (IsInteractable()) onClick.Invoke(); }
	}

	/// <summary>A slider: setting value clamps it and sends onValueChanged when it changes.</summary>
	public class Slider : Selectable
	{
		public float minValue, maxValue = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float val;
		public float value { get => val; set { float v = Mathf.Clamp(value, minValue, maxValue); if (v == val) return; val = v; onValueChanged.Invoke(v); } }
	}

	/// <summary>A text entry field.</summary>
	public class InputField : Selectable
	{
		public string text = "";
	}

	/// <summary>A scroll view: positions are plain values (0..1, top is vertical 1), no layout or inertia.</summary>
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content, viewport;
		public Vector2 velocity;
		public UnityEvent<Vector2> onValueChanged = new UnityEvent<Vector2>();
		Vector2 pos = new Vector2(0f, 1f);
		public Vector2 normalizedPosition { get => pos; set { if (value == pos) return; pos = value; onValueChanged.Invoke(value); } }
		public float horizontalNormalizedPosition { get => pos.x; set => normalizedPosition = new Vector2(value, pos.y); }
		public float verticalNormalizedPosition { get => pos.y; set => normalizedPosition = new Vector2(pos.x, value); }
		public void StopMovement() => velocity = Vector2.zero;
	}
}
