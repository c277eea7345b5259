using System.Collections.Generic;
using UnityEngine;
using PlayFab.ClientModels;

/// <summary>
/// An account as the server knows it: account info, user data, statistics, currencies and
/// inventory. The local user's profile is kept by the player account; other players' profiles are
/// filled the same way for viewing.
/// </summary>
public class GameEnginePlayerAccountProfile
{
	public bool isLocalUser;

	public string userPlayerAccountID;
	public string userDisplayName;
	public string userCountryCode;
	public int userValueToDate;

	public UserAccountInfo userAccountInfo;
	public Dictionary<string, string> userData;
	public Dictionary<string, string> userDataReadOnly;
	public Dictionary<string, int> userStatistics;
	public Dictionary<string, int> userVirtualCurrency;
	public Dictionary<string, VirtualCurrencyRechargeTime> userVirtualCurrencyRechargeTimes;
	public List<ItemInstance> userInventory;

	private Sprite profilePicture;

	public GameEnginePlayerAccountProfile(bool _isLocalUser = false)
	{
		isLocalUser = _isLocalUser;
		Reset();
	}

	/// <summary>
	/// Without a picture of its own the account shows the default avatar.
	/// </summary>
	public Sprite userProfilePicture
	{
		get
		{
			if (profilePicture == null)
			{
				return GameEngineSingleton<PlayerAccount>.Instance.userDefaultProfilePicture;
			}
			return profilePicture;
		}
		set
		{
			profilePicture = value;
		}
	}

	/// <summary>
	/// Drops everything the server sent. The account ID is kept, since the login sets it before
	/// the reset and reads it afterwards.
	/// </summary>
	public virtual void Reset()
	{
		userAccountInfo = null;
		userData = new Dictionary<string, string>();
		userDataReadOnly = new Dictionary<string, string>();
		userStatistics = new Dictionary<string, int>();
		userVirtualCurrency = new Dictionary<string, int>();
		userVirtualCurrencyRechargeTimes = new Dictionary<string, VirtualCurrencyRechargeTime>();
		userInventory = new List<ItemInstance>();
		userValueToDate = 0;
	}

	/// <summary>
	/// Merges the records by key; keys not in the update keep their values.
	/// </summary>
	public virtual void UpdateLocalUserData(Dictionary<string, UserDataRecord> _userData)
	{
		if (_userData == null)
		{
			return;
		}

		foreach (KeyValuePair<string, UserDataRecord> pair in _userData)
		{
			userData[pair.Key] = pair.Value != null ? pair.Value.Value : null;
		}
	}

	public virtual void UpdateLocalUserReadOnly(Dictionary<string, UserDataRecord> _userReadOnlyData)
	{
		if (_userReadOnlyData == null)
		{
			return;
		}

		foreach (KeyValuePair<string, UserDataRecord> pair in _userReadOnlyData)
		{
			userDataReadOnly[pair.Key] = pair.Value != null ? pair.Value.Value : null;
		}
	}

	public bool IsFacebookAccount()
	{
		return userAccountInfo != null && userAccountInfo.FacebookInfo != null && !string.IsNullOrEmpty(userAccountInfo.FacebookInfo.FacebookId);
	}

	public string FacebookID()
	{
		return IsFacebookAccount() ? userAccountInfo.FacebookInfo.FacebookId : null;
	}

	public bool IsGooglePlayAccount()
	{
		return userAccountInfo != null && userAccountInfo.GoogleInfo != null && !string.IsNullOrEmpty(userAccountInfo.GoogleInfo.GoogleId);
	}

	public bool IsGameCenterAccount()
	{
		return userAccountInfo != null && userAccountInfo.GameCenterInfo != null && !string.IsNullOrEmpty(userAccountInfo.GameCenterInfo.GameCenterId);
	}

	/// <summary>
	/// An account with a username or a linked Facebook, Google Play or Game Center login; a device
	/// account alone is a guest.
	/// </summary>
	public bool IsRegisteredAccount()
	{
		if (userAccountInfo == null)
		{
			return false;
		}
		return !string.IsNullOrEmpty(userAccountInfo.Username) || IsFacebookAccount() || IsGooglePlayAccount() || IsGameCenterAccount();
	}
}
