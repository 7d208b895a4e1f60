/*
 * Typed helpers over PlayerPrefs for the values it has no setter of its own for: bools are kept as
 * 0/1 ints, enums by name, dates as their binary form so that the kind (local or UTC) survives. A
 * missing or unreadable key gives the default.
 */
using System;
using UnityEngine;

public static class PlayerPrefsUtility
{
    public static bool GetBool(string key, bool defaultValue)
    {
        return PlayerPrefs.GetInt(key, defaultValue ? 1 : 0) != 0;
    }

    public static void SetBool(string key, bool value)
    {
        PlayerPrefs.SetInt(key, value ? 1 : 0);
    }

    public static T GetEnum<T>(string key, T defaultValue) where T : struct, Enum
    {
        return Enum.TryParse(PlayerPrefs.GetString(key, defaultValue.ToString()), out T value) ? value : defaultValue;
    }

    public static void SetEnum<T>(string key, T value) where T : struct, Enum
    {
        PlayerPrefs.SetString(key, value.ToString());
    }

    public static DateTime GetDateTime(string key, DateTime defaultValue = default)
    {
        return long.TryParse(PlayerPrefs.GetString(key, ""), out var binary) ? DateTime.FromBinary(binary) : defaultValue;
    }

    public static void SetDateTime(string key, DateTime value)
    {
        PlayerPrefs.SetString(key, value.ToBinary().ToString());
    }
}
