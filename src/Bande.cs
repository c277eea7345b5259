/*
 * Scrolls a shared material's texture offset in random steps. Update waits 3 s (1 s the first
 * time), then moves the offset toward a target at 1/scrollTime per second. On reaching the target,
 * NextDirection picks a random direction, sets a new target and pauses scrolling again. The first
 * move is downward by 0.5.
 */
using UnityEngine;

public class Bande : MonoBehaviour
{
	public enum ScrollDirection
	{
		Up,
		Down,
		Left,
		Right
	}

	public bool scroll;
	public Material material;
	public float offsetY;
	public float offsetX;
	public float targetX;
	public float targetY;
	public float timeBetweenScroll = 3f;
	public float scrollTime = 1f;
	private float timeUntilScroll = 1f;
	public ScrollDirection scrollDirection;

	private void Start()
	{
		offsetY = 0f;
		offsetX = 0f;
		targetX = 0f;
		targetY = 0f;
		material = GetComponent<MeshRenderer>().sharedMaterial;
		scrollDirection = ScrollDirection.Down;
		targetY = 0.5f;
	}

	public void NextDirection()
	{
		scrollDirection = (ScrollDirection)Random.Range(0, 4);
		switch (scrollDirection)
		{
		case ScrollDirection.Up:
			targetY -= 0.5f;
			break;
		case ScrollDirection.Down:
			targetY += 0.5f;
			break;
		case ScrollDirection.Left:
			// Integer Random.Range excludes its upper bound, so the step is 1, 2 or 3 thirds
			// (0.33, 0.66 or 0.99).
			targetX = offsetX + Random.Range(1, 4) * 0.33f;
			break;
		case ScrollDirection.Right:
			targetX = offsetX - Random.Range(1, 4) * 0.33f;
			break;
		}
		scroll = false;
	}

	public void Update()
	{
		if (!scroll)
		{
			// The wait uses unscaled time but the scroll uses scaled Time.deltaTime, so a zero
			// time scale halts the movement but not the countdown.
			timeUntilScroll -= Time.unscaledDeltaTime;
			if (timeUntilScroll < 0f)
			{
				timeUntilScroll = 3f;
				scroll = true;
			}
			return;
		}
		switch (scrollDirection)
		{
		case ScrollDirection.Up:
			offsetY -= Time.deltaTime / scrollTime;
			// Clamping to the target makes the exact equality test below hold, which starts the
			// next direction.
			if (offsetY < targetY)
			{
				offsetY = targetY;
			}
			material.mainTextureOffset = new Vector2(offsetX, offsetY);
			if (offsetY == targetY)
			{
				NextDirection();
			}
			break;
		case ScrollDirection.Down:
			offsetY += Time.deltaTime / scrollTime;
			if (offsetY > targetY)
			{
				offsetY = targetY;
			}
			material.mainTextureOffset = new Vector2(offsetX, offsetY);
			if (offsetY == targetY)
			{
				NextDirection();
			}
			break;
		case ScrollDirection.Left:
			offsetX += Time.deltaTime / scrollTime;
			if (offsetX > targetX)
			{
				offsetX = targetX;
			}
			material.mainTextureOffset = new Vector2(offsetX, offsetY);
			if (offsetX == targetX)
			{
				NextDirection();
			}
			break;
		case ScrollDirection.Right:
			offsetX -= Time.deltaTime / scrollTime;
			if (offsetX < targetX)
			{
				offsetX = targetX;
			}
			material.mainTextureOffset = new Vector2(offsetX, offsetY);
			if (offsetX == targetX)
			{
				NextDirection();
			}
			break;
		}
	}
}
