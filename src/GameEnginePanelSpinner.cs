/*
 * Spins the image one full turn per second around its Z axis.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameEnginePanelSpinner : MonoBehaviour {
	public Text labelText;

	public Image image;

	void Update () {
		image.transform.Rotate(new Vector3(0,0,-360) * Time.deltaTime);
	}
}
