using UnityEngine;

/// <summary>
/// The game's own saved values, kept in PlayerPrefs under the key prefix "S." so that they stay
/// apart from plain PlayerPrefs entries of the same name. Absent values read as PlayerPrefs reads
/// them: 0 or "" unless a default is given.
/// </summary>
public static class SPlayerPrefs
{
    private const string prefix = "S.";

    public static int GetInt(string key)
    {
        return PlayerPrefs.GetInt(prefix + key);
    }

    public static int GetInt(string key, int defaultValue)
    {
        return PlayerPrefs.GetInt(prefix + key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(prefix + key, value);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(prefix + key);
    }

    public static string GetString(string key, string defaultValue)
    {
        return PlayerPrefs.GetString(prefix + key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(prefix + key, value);
    }
}
