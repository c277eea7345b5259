using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Loads the sprite at spritePath (a Resources path) into the image on this object, one frame
/// after the path is set so onCompleted can be given after it; onCompleted runs once loading is
/// done.
/// </summary>
public class GameEngineSpriteResource : MonoBehaviour
{
	public Image image;
	public Action onCompleted;

	[SerializeField] string _spritePath;
	bool loadPending;

	public string spritePath
	{
		get
		{
			return _spritePath;
		}
		set
		{
			_spritePath = value;
			loadPending = true;
		}
	}

	void Awake()
	{
		if (image == null)
		{
			image = GetComponent<Image>();
		}
		loadPending = !string.IsNullOrEmpty(_spritePath);
	}

	void Update()
	{
		if (loadPending)
		{
			Load();
		}
	}

	void Load()
	{
		loadPending = false;
		Sprite sprite = string.IsNullOrEmpty(_spritePath) ? null : Resources.Load<Sprite>(_spritePath);
		if (sprite == null)
		{
			Debug.LogWarning("GameEngineSpriteResource: No sprite at " + _spritePath);
		}
		else if (image != null)
		{
			image.sprite = sprite;
		}
		if (onCompleted != null)
		{
			onCompleted();
		}
	}
}
