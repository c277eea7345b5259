using System;
using System.IO;
using UnityEngine;

/// <summary>
/// Small helpers: clearing the children of a list, comma-separated lists, textures in storage.
/// </summary>
public static class GameEngineMisc
{
	/// <summary>
	/// Destroys the children of parent. Detached and deactivated they leave the list at once, so a
	/// list rebuilt right after sees only its new children; includeInactive also takes the
	/// inactive children (otherwise left as they are, e.g. templates).
	/// </summary>
	public static void DestroyChildGameObjects(Transform parent, bool detach = true, bool deactivate = true, bool includeInactive = true)
	{
		if (parent == null)
		{
			return;
		}
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			GameObject child = parent.GetChild(i).gameObject;
			if (!includeInactive && !child.activeSelf)
			{
				continue;
			}
			if (deactivate)
			{
				child.SetActive(false);
			}
			if (detach)
			{
				child.transform.SetParent(null, false);
			}
			UnityEngine.Object.Destroy(child);
		}
	}

	public static void DestroyChildGameObjectsOfType(Transform parent, Type type)
	{
		if (parent == null)
		{
			return;
		}
		for (int i = parent.childCount - 1; i >= 0; i--)
		{
			GameObject child = parent.GetChild(i).gameObject;
			if (child.GetComponent(type) != null)
			{
				child.SetActive(false);
				child.transform.SetParent(null, false);
				UnityEngine.Object.Destroy(child);
			}
		}
	}

	/// <summary>
	/// Whether value is one of the entries of the comma-separated list (spaces around entries
	/// don't count).
	/// </summary>
	public static bool CommaSeparatedStringMatches(string list, string value)
	{
		if (string.IsNullOrEmpty(list) || value == null)
		{
			return false;
		}
		foreach (string entry in list.Split(','))
		{
			if (entry.Trim() == value.Trim())
			{
				return true;
			}
		}
		return false;
	}

	public static string AddStringList(string list, string entry)
	{
		return string.IsNullOrEmpty(list) ? entry : list + "," + entry;
	}

	public static void SaveTextureToFile(Texture2D texture, string fileName)
	{
		if (texture == null)
		{
			return;
		}
		File.WriteAllBytes(GameEngineStorage.GetAbsoluteStoragePath(fileName), texture.EncodeToPNG());
	}

	/// <summary>
	/// The stored texture, or null when there is none or it isn't an image.
	/// </summary>
	public static Texture2D LoadTextureFromFile(string fileName)
	{
		string path = GameEngineStorage.GetAbsoluteExistingStoragePath(fileName);
		if (path == null)
		{
			return null;
		}
		Texture2D texture = new Texture2D(2, 2);
		return texture.LoadImage(File.ReadAllBytes(path)) ? texture : null;
	}

	public static void RemoveTexture(string fileName)
	{
		string path = GameEngineStorage.GetAbsoluteExistingStoragePath(fileName);
		if (path != null)
		{
			File.Delete(path);
		}
	}
}
