/// <summary>
/// A title data value given per platform, e.g. {"Android": "1.2.0", "iOS": "1.1.0"}.
/// </summary>
public class GameEnginePlayerAccountAppSpecificData<T>
{
	public T Android;
	public T iOS;

	/// <summary>
	/// The value for the platform the game runs on; defaultValue when there is none.
	/// </summary>
	public static T GetValue(GameEnginePlayerAccountAppSpecificData<T> data, T defaultValue)
	{
		if (data == null)
		{
			return defaultValue;
		}

		T value = GameEngineSingleton<GameEngineDevice>.Instance.platform == GameEngineDevice.Platform.iOS ? data.iOS : data.Android;
		if (value == null)
		{
			return defaultValue;
		}
		return value;
	}
}
