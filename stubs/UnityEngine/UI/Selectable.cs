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

	/// <summary>A control that can be interactable; its navigation is kept, not followed.</summary>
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
		public float maxValue = 1f;
		public UnityEvent<float> onValueChanged = new UnityEvent<float>();
		float val;
		public float value { get => val; set { float v = Mathf.Clamp(value, 0f, maxValue); if (v == val) return; val = v; onValueChanged.Invoke(v); } }
	}

	/// <summary>A text entry field.</summary>
	public class InputField : Selectable
	{
		public string text = "";
		public bool readOnly;
	}

	/// <summary>A scroll view: positions are plain values (0..1; vertical 1 is the top), no layout.</summary>
	public class ScrollRect : UIBehaviour
	{
		public RectTransform content, viewport;
		public float horizontalNormalizedPosition, verticalNormalizedPosition = 1f;
	}
}
