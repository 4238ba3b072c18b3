/*
 * Debug flags (false unless set by whoever starts the game) and the time played across starts.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DebugManager
{
    private static Dictionary<string, object> s_arrFlags = new Dictionary<string, object>();

    public static float TotalTimeInSeconds
    {
        get { return PlayerPrefs.GetFloat("TOTAL_TIME", 0f); }
    }

    public static T Get<T>(string key)
    {
        object value;
        return s_arrFlags.TryGetValue(key, out value) ? (T)value : default(T);
    }

    public static void Set<T>(string key, T value)
    {
        s_arrFlags[key] = value;
    }
}
