using System;

/// <summary>
/// A virtual currency of the title, set on the player account prefab; shortName is the server's
/// currency code (CN, CA, ...).
/// </summary>
[Serializable]
public class GameEnginePlayerAccountCurrencyConfiguration
{
	public string shortName;
}
