using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// Typed reads from dictionaries of loosely typed values (custom data from the server).
/// </summary>
public static class GameEngineDictionaryExtensions
{
	/// <summary>
	/// The value under key as a T, converted when it has another type; false when the key is
	/// missing, the value null or not convertible.
	/// </summary>
	public static bool TryGetValue<T>(this IDictionary<string, object> dictionary, string key, out T value)
	{
		value = default(T);
		object found;
		if (dictionary == null || key == null || !dictionary.TryGetValue(key, out found) || found == null)
		{
			return false;
		}
		if (found is T)
		{
			value = (T)found;
			return true;
		}
		try
		{
			value = (T)Convert.ChangeType(found, typeof(T), CultureInfo.InvariantCulture);
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
