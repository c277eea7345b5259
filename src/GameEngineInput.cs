using System;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

/// <summary>
/// The selected UI object, the game controllers (through Rewired) and whether there is touch.
/// Controllers coming and going are reported through the two static events.
/// </summary>
public class GameEngineInput : GameEngineSingleton<GameEngineInput>
{
	public static event Action onControllerConnected;
	public static event Action onControllerDisconnected;

	GameObject _selectedGameObject;
	int controllerCount;

	public GameObject selectedGameObject
	{
		get
		{
			if (EventSystem.current != null)
			{
				return EventSystem.current.currentSelectedGameObject;
			}
			return _selectedGameObject;
		}
		set
		{
			_selectedGameObject = value;
			if (EventSystem.current != null)
			{
				EventSystem.current.SetSelectedGameObject(value);
			}
		}
	}

	public bool hasTouch
	{
		get
		{
			return GameEngine.buildConfiguration.touchSupported && !GameEngineSingleton<GameEngineDevice>.Instance.IsAndroidTV();
		}
	}

	void Awake()
	{
		controllerCount = ConnectedControllersCount();
	}

	void Update()
	{
		int count = ConnectedControllersCount();
		if (count == controllerCount)
		{
			return;
		}
		bool connected = count > controllerCount;
		controllerCount = count;
		if (connected && onControllerConnected != null)
		{
			onControllerConnected();
		}
		if (!connected && onControllerDisconnected != null)
		{
			onControllerDisconnected();
		}
	}

	public void Select(GameObject go)
	{
		selectedGameObject = go;
	}

	public int ConnectedControllersCount()
	{
		return ReInput.controllers.joystickCount;
	}

	public bool IsControllerConnected()
	{
		return ConnectedControllersCount() > 0;
	}

	/// <summary>
	/// Turns a Rewired map category on or off for one player, or for all of them with -1.
	/// </summary>
	public void SetCategoryActive(string category, bool active, int playerId = -1)
	{
		foreach (Player player in ReInput.players.AllPlayers)
		{
			if (playerId < 0 || player.id == playerId)
			{
				player.controllers.maps.SetMapsEnabled(active, category);
			}
		}
	}
}
