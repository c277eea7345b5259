/*
 * Shows one tile of a rows-by-columns texture grid at a time by moving a material's texture
 * offset. Start shows tile 0 and schedules Scroll every timeBetweenScroll seconds, and Scroll
 * steps to the next tile, wrapping after the last.
 */
using UnityEngine;
public class AdvertBanner : MonoBehaviour
{
	public int materialIndex;
	public int rows;
	public int columns;
	public bool scroll;
	public Material material;
	public float offsetY;
	public float timeBetweenScroll = 3f;
	public float scrollTime = 1f;
	public bool scrollDown;
	private int parts;
	private int currentPart;
	private void Start()
	{
		offsetY = 0f;
		material = GetComponent<MeshRenderer>().sharedMaterials[materialIndex];
		scrollDown = true;
		parts = rows * columns;
		ShowPart(0);
		InvokeRepeating("Scroll", timeBetweenScroll, timeBetweenScroll);
	}

	public void Scroll()
	{
		int nextPart = currentPart + 1;
		if (nextPart >= parts)
		{
			nextPart = 0;
		}
		ShowPart(nextPart);
	}

	public void ShowPart(int part)
	{
		currentPart = part;
		// Tiles are numbered row by row: with 3 columns, part 4 is row 1, column 1.
		int row = part / columns;
		int column = part % columns;
		ShowColumnAndRow(column, row);
	}

	public void ShowColumnAndRow(int column, int row)
	{
		material.mainTextureOffset = new Vector2(1f / columns * column, 1f / rows * row);
	}

	public void Update()
	{
	}
}
