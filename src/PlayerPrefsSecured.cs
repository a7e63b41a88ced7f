using UnityEngine;

// PlayerPrefs with a plain checksum of key and value saved beside each value under key + SumSuffix.
// A value whose checksum is missing or wrong reads as the default. Nothing is hidden or encrypted.
public static class PlayerPrefsSecured
{
    private const string SumSuffix = "_sum";
    private const string MarkerKey = "PlayerPrefsSecured_marker";

    // Set by the first MarkExistingDataAsCorrect ever: values found without a checksum are signed
    // when read, for as long as the marker it saved stays.
    private static bool signUnsigned;

    private static int Sum(string key, string value)
    {
        int sum = 17;
        foreach (char c in key + "=" + value)
        {
            sum = unchecked(sum * 31 + c);
        }
        return sum;
    }

    private static void Sign(string key, string value)
    {
        PlayerPrefs.SetInt(key + SumSuffix, Sum(key, value));
    }

    private static bool IsValid(string key, string value)
    {
        if (PlayerPrefs.HasKey(key + SumSuffix))
        {
            return PlayerPrefs.GetInt(key + SumSuffix) == Sum(key, value);
        }
        if (signUnsigned && PlayerPrefs.HasKey(MarkerKey))
        {
            Sign(key, value);
            return true;
        }
        return false;
    }

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(key);
    }

    public static int GetInt(string key, int defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        int value = PlayerPrefs.GetInt(key, defaultValue);
        return IsValid(key, value.ToString()) ? value : defaultValue;
    }

    public static void SetInt(string key, int value)
    {
        PlayerPrefs.SetInt(key, value);
        Sign(key, value.ToString());
    }

    public static string GetString(string key, string defaultValue)
    {
        if (!PlayerPrefs.HasKey(key))
        {
            return defaultValue;
        }
        string value = PlayerPrefs.GetString(key, defaultValue);
        return IsValid(key, value) ? value : defaultValue;
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(key, value);
        Sign(key, value);
    }

    public static void MarkExistingDataAsCorrect()
    {
        if (!PlayerPrefs.HasKey(MarkerKey))
        {
            PlayerPrefs.SetInt(MarkerKey, 1);
            signUnsigned = true;
        }
    }
}
