/*
 * Gives the game's code one place to read and write PlayerPrefs. Strings and enum members serve as
 * keys, and each getter returns its default when the key was never written.
 */
using System;
using UnityEngine;

/// <summary>
/// 本地存档：PlayerPrefs 的封装，bool 存为 0/1 的 int。
/// </summary>
public static class LocalSave
{
    public static int GetInt(string key, int defaultValue = 0)
    {
        return PlayerPrefs.GetInt(key, defaultValue);
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
    }

    /// <summary>
    /// Enum keys are stored under their name.
    /// </summary>
    public static int GetInt(Enum key, int defaultValue = 0)
    {
        // An enum key is stored under its member name, so renaming the member changes the key and
        // the old saved value is no longer found.
        return GetInt(key.ToString(), defaultValue);
    }

    public static void SetInt(Enum key, int value)
    {
        SetInt(key.ToString(), value);
    }

    public static float GetFloat(string key, float defaultValue = 0)
    {
        return PlayerPrefs.GetFloat(key, defaultValue);
    }

    public static void SetFloat(string key, float value)
    {
        PlayerPrefs.SetFloat(key, value);
    }

    public static bool GetBool(string key, bool defaultValue = false)
    {
        // The default is turned into 1 or 0, so a missing key returns it. Any stored value other
        // than 0 reads as true.
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static string GetString(string key, string defaultValue = "")
    {
        // Callers such as BigNumber pass null as the default to tell "never saved" apart from a
        // stored value.
        return PlayerPrefs.GetString(key, defaultValue);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
    }
}
