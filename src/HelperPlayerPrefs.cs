/*
 * Thin wrappers over Unity's PlayerPrefs. Only GetString differs: it returns null for a key that
 * was never stored, not a default.
 */
using UnityEngine;

public static class HelperPlayerPrefs
{
	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt(key, defaultValue);
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value);
	}

	// null when the key was never set
	public static string GetString(string key)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetString(key) : null;
	}

	public static void SetString(string key, string value)
	{
		PlayerPrefs.SetString(key, value);
	}
}
