using System;
using System.Globalization;
using UnityEngine;

/// <summary>
/// Typed PlayerPrefs access. Bools are stored as the ints 0 and 1 under the key itself, so
/// PlayerPrefs.HasKey sees them; dates are stored as their binary value in a string.
/// </summary>
public static class PlayerPrefsHelper
{
	public static bool GetBool(string key, bool defaultValue)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return defaultValue;
		}
		return PlayerPrefs.GetInt(key) != (int)BoolOptions.False;
	}

	public static void SetBool(string key, bool value)
	{
		PlayerPrefs.SetInt(key, value ? (int)BoolOptions.True : (int)BoolOptions.False);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	/// <summary>
	/// Null when the key is missing or does not hold a stored date.
	/// </summary>
	public static DateTime? GetDateTime(string key)
	{
		if (!PlayerPrefs.HasKey(key))
		{
			return null;
		}

		long binary;
		if (!long.TryParse(PlayerPrefs.GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out binary))
		{
			return null;
		}
		return DateTime.FromBinary(binary);
	}

	public static void SetDateTime(string key, DateTime value)
	{
		PlayerPrefs.SetString(key, value.ToBinary().ToString(CultureInfo.InvariantCulture));
	}

	public static void RemovePref(string key)
	{
		PlayerPrefs.DeleteKey(key);
	}
}
