/*
 * Returns a device identifier; once it is stored in PlayerPrefs, later calls read that same value
 * back.
 */
using UnityEngine;

public class DeviceTool
{
    public static string UniqueCode()
    {
        string key = "DeviceTool.UniqueIdent";
        if (PlayerPrefs.HasKey(key))
        {
            return PlayerPrefs.GetString(key);
        }
        string unique = SystemInfo.deviceUniqueIdentifier;
        PlayerPrefs.SetString(key, unique);
        PlayerPrefs.Save();
        return unique;
    }
}
