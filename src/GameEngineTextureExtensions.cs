using System;
using UnityEngine;

/// <summary>
/// Pictures as text, for sending a player's image inside a chat message: encoded images in base64,
/// halved in size until the text fits.
/// </summary>
public static class GameEngineTextureExtensions
{
	/// <summary>
	/// The texture, copied into format, as base64 of a JPG (or a PNG) at most maxLength characters
	/// long; a picture that won't get small enough comes back at its smallest.
	/// </summary>
	public static string TextureToString(this Texture2D texture, TextureFormat format, bool jpg, int maxLength)
	{
		if (texture == null)
		{
			return null;
		}
		Texture2D copy = new Texture2D(texture.width, texture.height, format, false);
		copy.SetPixels(texture.GetPixels());
		copy.Apply();
		while (true)
		{
			string text = Convert.ToBase64String(jpg ? copy.EncodeToJPG() : copy.EncodeToPNG());
			if (maxLength <= 0 || text.Length <= maxLength || copy.width <= 8 || copy.height <= 8)
			{
				return text;
			}
			GameEngineTextureScale.Bilinear(copy, copy.width / 2, copy.height / 2);
		}
	}

	/// <summary>
	/// The picture TextureToString wrote, or null when the text holds none.
	/// </summary>
	public static Sprite StringToSprite(this string text)
	{
		if (string.IsNullOrEmpty(text))
		{
			return null;
		}
		byte[] bytes;
		try
		{
			bytes = Convert.FromBase64String(text);
		}
		catch (FormatException)
		{
			return null;
		}
		Texture2D texture = new Texture2D(2, 2);
		if (!texture.LoadImage(bytes))
		{
			return null;
		}
		return Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
	}
}
