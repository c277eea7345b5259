/*
 * Resamples a texture's pixels bilinearly to a new size, then resizes the texture and writes them
 * back in place.
 */
using UnityEngine;

/// <summary>
/// Resizes a texture in place, filtering bilinearly.
/// </summary>
public static class GameEngineTextureScale
{
	public static void Bilinear(Texture2D texture, int newWidth, int newHeight)
	{
		int width = texture.width;
		int height = texture.height;
		// A zero or negative size on either side leaves the texture unchanged.
		if (width <= 0 || height <= 0 || newWidth <= 0 || newHeight <= 0)
		{
			return;
		}
		Color[] source = texture.GetPixels();
		Color[] result = new Color[newWidth * newHeight];
		// The ends line up: from width 4 to newWidth 7 the ratio is 0.5, so x 3 samples 1.5 and
		// blends columns 1 and 2 equally. A single column samples column 0.
		float ratioX = newWidth > 1 ? (float)(width - 1) / (newWidth - 1) : 0f;
		float ratioY = newHeight > 1 ? (float)(height - 1) / (newHeight - 1) : 0f;
		for (int y = 0; y < newHeight; y++)
		{
			float sy = y * ratioY;
			int y0 = (int)sy;
			// Clamping makes the last row blend with itself instead of reading past the edge.
			int y1 = Mathf.Min(y0 + 1, height - 1);
			float fy = sy - y0;
			for (int x = 0; x < newWidth; x++)
			{
				float sx = x * ratioX;
				int x0 = (int)sx;
				int x1 = Mathf.Min(x0 + 1, width - 1);
				float fx = sx - x0;
				Color top = Color.Lerp(source[y0 * width + x0], source[y0 * width + x1], fx);
				Color bottom = Color.Lerp(source[y1 * width + x0], source[y1 * width + x1], fx);
				result[y * newWidth + x] = Color.Lerp(top, bottom, fy);
			}
		}
		// The texture is resized first so it matches the new pixel array that SetPixels writes.
		// Apply then sends the change to the GPU.
		texture.Resize(newWidth, newHeight);
		texture.SetPixels(result);
		texture.Apply();
	}
}
