/*
 * L gives the text of a key from the locale table in Resources, or the string itself when the
 * table has no such key. NL marks a string that is not a key with a leading "$", which L strips.
 */
using System.Collections.Generic;
using UnityEngine;

public static class LocalizationExtension
{
    private static Dictionary<string, string> s_arrTexts;

    public static string L(this string key)
    {
        if (key.StartsWith("$"))
            return key.Substring(1);

        if (s_arrTexts == null)
        {
            s_arrTexts = new Dictionary<string, string>();
            foreach (string line in Resources.Load<TextAsset>(ConstantManager.LOCALIZATION_PATH).text.Split('\n'))
            {
                int equals = line.IndexOf('=');
                if (equals > 0)
                    s_arrTexts[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim().Replace("\\n", "\n");
            }
        }

        string text;
        return s_arrTexts.TryGetValue(key, out text) ? text : key;
    }

    public static string NL(this string text)
    {
        return text != null && text.StartsWith("$") ? text : "$" + text;
    }
}
