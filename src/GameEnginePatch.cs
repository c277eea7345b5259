/*
 * Keeps a patch property list: Awake loads the cached copy, then, if the build allows, downloads a
 * fresh one, caches it and tells every active GameObject and event subscriber to apply it.
 * isDownloading and hasDownloaded report progress to other code.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameEnginePatch : GameEngineSingleton<GameEnginePatch>
{
	public bool isDownloading;
	public bool hasDownloaded;

	string localCacheFileName = "patch_v1.plist";

	public GameEnginePropertyList plist;

	public delegate void PatchDownloadedDelegate();

	public static event PatchDownloadedDelegate patchDownloadedDelegate;

	IEnumerator DownloadPatch() {
		string url = "https://" + GameEngine.buildConfiguration.appConfigBucket + ".s3.amazonaws.com/" + "patch_v1.plist";
		TimeSpan t = DateTime.Now - new DateTime(1970, 1, 1);
		// Appends elapsed seconds so each request URL differs and a cache cannot serve an older
		// copy.
		url += "?nocache=" + t.TotalSeconds;
		WWW www = new WWW(url);
		yield return www;

		if (string.IsNullOrEmpty(www.error)) {
			PatchDownloaded(www);
		} else {
			Debug.Log("Patch: Failed to download patch, " + www.error);
			// On failure only isDownloading clears; hasDownloaded stays false and the cached plist
			// stays in use.
			isDownloading = false;
		}
	}

	void PatchDownloaded(WWW www) {
		plist = new GameEnginePropertyList();
		plist.LoadFromString(www.text);
		plist.SaveToFile(GameEngineStorage.GetAbsoluteStoragePath(localCacheFileName), "PATCH_CACHE_KEY_PLACEHOLDER");

		isDownloading = false;
		hasDownloaded = true;

		foreach (GameObject go in FindObjectsOfType<GameObject>()) {
			// DontRequireReceiver lets objects without an ApplyPatch method ignore the message
			// instead of raising an error.
			go.SendMessage("ApplyPatch", SendMessageOptions.DontRequireReceiver);
		}

		if (patchDownloadedDelegate != null) {
			patchDownloadedDelegate();
		}
	}

	void Awake()
	{
		isDownloading = true;

		plist = new GameEnginePropertyList();
		if (!plist.LoadFromFile(GameEngineStorage.GetAbsoluteExistingStoragePath(localCacheFileName), "PATCH_CACHE_KEY_PLACEHOLDER")) {
			// A failed load leaves an empty list rather than a partly loaded one.
			plist = new GameEnginePropertyList();
		}

		if (GameEngine.buildConfiguration.supportsPatchDownload)
		{
			StartCoroutine("DownloadPatch");
		}
		else
		{
			isDownloading = false;
			hasDownloaded = true;
		}
	}
}
