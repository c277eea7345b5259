/*
 * Scrolls the Image's material texture offset each frame by offsetSpeed per second, making the
 * texture appear to move.
 */
using UnityEngine;
using UnityEngine.UI;

public class HUDPanelBallSwitch : MonoBehaviour
{
	private void Start()
	{
		this.sourceMaterial = base.GetComponent<Image>().material;
	}

	private void Update()
	{
		// The offset accumulates without wrapping.
		this.offset += this.offsetSpeed * Time.deltaTime;
		this.sourceMaterial.mainTextureOffset = this.offset;
	}

	public Material sourceMaterial;

	public Vector2 offset;

	public Vector2 offsetSpeed;
}
