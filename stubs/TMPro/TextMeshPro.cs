// Stand-in for TextMesh Pro: text components as plain data holders.
using UnityEngine.UI;

namespace TMPro
{
	public abstract class TMP_Text : MaskableGraphic
	{
		public string text = "";
	}

	/// <summary>Text on a canvas.</summary>
	public class TextMeshProUGUI : TMP_Text { }

	/// <summary>Text in the 3D scene.</summary>
	public class TextMeshPro : TMP_Text { }
}
