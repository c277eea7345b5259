// Stand-in for the Unity engine: UI graphics (Graphic, Text, Image, RawImage) as plain data holders.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>Something drawn on a canvas: colour and material only.</summary>
	public abstract class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material;
		public RectTransform rectTransform => transform as RectTransform;
	}

	public abstract class MaskableGraphic : Graphic { }

	/// <summary>A text label.</summary>
	public class Text : MaskableGraphic
	{
		public string text = "";
		public int fontSize = 14;
		public bool resizeTextForBestFit;
	}

	/// <summary>An image showing a sprite; overrideSprite, when set, is shown instead.</summary>
	public class Image : MaskableGraphic
	{
		public Sprite sprite;
		Sprite over;
		public Sprite overrideSprite { get => over != null ? over : sprite; set => over = value; }
	}

	/// <summary>An image showing a texture.</summary>
	public class RawImage : MaskableGraphic
	{
		public Texture texture;
	}
}
