/*
 * Fetches a URL on a coroutine of this object and hands the result to the callback. DownloadImage
 * decodes it into a texture; Download passes the raw bytes and text. The callback gets null on a
 * null or empty URL or a failed request.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Fetches files and images from URLs through the engine's WWW; a failed fetch answers null.
/// </summary>
public class GameEngineDownload : GameEngineSingleton<GameEngineDownload>
{
	public void DownloadImage(string url, Action<Texture2D> onDone)
	{
		StartCoroutine(DownloadImageRoutine(url, onDone));
	}

	public void Download(string url, Action<byte[], string> onDone)
	{
		StartCoroutine(DownloadRoutine(url, onDone));
	}

	IEnumerator DownloadImageRoutine(string url, Action<Texture2D> onDone)
	{
		Texture2D texture = null;
		// With no URL there is no yield, so the callback runs at once, before DownloadImage
		// returns.
		if (!string.IsNullOrEmpty(url))
		{
			WWW www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				// Data that isn't an image counts as a failed download.
				texture = new Texture2D(2, 2);
				if (www.bytes == null || !texture.LoadImage(www.bytes))
				{
					texture = null;
				}
			}
			else
			{
				Debug.Log("GameEngineDownload: Failed to download " + url + ", " + www.error);
			}
		}
		if (onDone != null)
		{
			onDone(texture);
		}
	}

	IEnumerator DownloadRoutine(string url, Action<byte[], string> onDone)
	{
		// Both stay null on failure, so the callback can test either one.
		byte[] bytes = null;
		string text = null;
		if (!string.IsNullOrEmpty(url))
		{
			WWW www = new WWW(url);
			yield return www;
			if (string.IsNullOrEmpty(www.error))
			{
				bytes = www.bytes;
				text = www.text;
			}
			else
			{
				Debug.Log("GameEngineDownload: Failed to download " + url + ", " + www.error);
			}
		}
		if (onDone != null)
		{
			onDone(bytes, text);
		}
	}
}
