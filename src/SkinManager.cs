/*
 * The theme: variables, features, color lists and textures, read from the default theme under
 * Resources/themes the first time any of them is asked for. Once read, every ISingletonManager
 * gets the LoadingComplete message.
 */
using System.Collections.Generic;
using MetaManager;
using UnityEngine;

/// <summary>
/// Every public member calls Load first, so callers need no setup. The first call does all the
/// reading and sends LoadingComplete before it returns.
/// </summary>
public static class SkinManager
{
    private const string DEFAULT_THEME = "/default";

    private static Dictionary<string, string> s_arrVars;
    private static List<string> s_arrFeatures;
    private static Dictionary<string, Color[]> s_arrColors;
    private static Dictionary<string, Texture2D> s_arrTextures;

    public static bool IsLoaded()
    {
        // This always gives true when it returns, because Load runs first.
        Load();
        return true;
    }

    public static bool HasVar(string name)
    {
        Load();
        return s_arrVars.ContainsKey(name);
    }

    public static string GetVar(string name)
    {
        Load();
        string value;
        return s_arrVars.TryGetValue(name, out value) ? value : null;
    }

    public static bool HasFeature(string name)
    {
        Load();
        return s_arrFeatures.Contains(name);
    }

    public static Color[] GetColors(string name)
    {
        Load();
        // Unlike GetVar and GetTexture, an unknown name throws KeyNotFoundException instead of
        // giving null.
        return s_arrColors[name];
    }

    public static bool HasTexture(string name)
    {
        Load();
        return s_arrTextures.ContainsKey(name);
    }

    public static Texture2D GetTexture(string name)
    {
        Load();
        Texture2D texture;
        return s_arrTextures.TryGetValue(name, out texture) ? texture : null;
    }

    public static List<Sprite> GetAllSprites(string prefix)
    {
        Load();
        List<string> names = new List<string>();
        foreach (string name in s_arrTextures.Keys)
        {
            if (name.StartsWith(prefix))
                names.Add(name);
        }
        // Sorted with the default string comparer, so "frame10" comes before "frame2". Numbered
        // sprites keep their order only when the numbers have the same width.
        names.Sort();

        List<Sprite> sprites = new List<Sprite>();
        foreach (string name in names)
            sprites.Add(s_arrTextures[name].ToSprite());
        return sprites;
    }

    private static void Load()
    {
        // s_arrVars serves as the loaded flag. It is assigned before parsing, so a manager that
        // calls back into SkinManager while handling LoadingComplete returns here at once.
        if (s_arrVars != null)
            return;

        string path = ConstantManager.THEME_PATH + DEFAULT_THEME;
        s_arrVars = new Dictionary<string, string>();
        s_arrFeatures = new List<string>();
        s_arrColors = new Dictionary<string, Color[]>();
        s_arrTextures = new Dictionary<string, Texture2D>();

        string section = string.Empty;
        foreach (string rawLine in Resources.Load<TextAsset>(path + "/theme").text.Split('\n'))
        {
            // Trim also removes the '\r' that Split('\n') leaves on CRLF files.
            string line = rawLine.Trim();
            if (line.Length == 0 || line.StartsWith("#"))
                continue;

            if (line.StartsWith("["))
            {
                // Brackets are stripped from both ends, so "[colors]" becomes "colors". Lines in
                // any section other than features and colors become variables.
                section = line.Trim('[', ']');
                continue;
            }

            if (section == "features")
            {
                s_arrFeatures.Add(line);
                continue;
            }

            // Outside features, each line needs an '=', and a line without one throws here. Key
            // and value are not trimmed, so "A = b" stores the key "A " and the value " b".
            int equals = line.IndexOf('=');
            string key = line.Substring(0, equals);
            string value = line.Substring(equals + 1);

            // For example, "sky=FF0000, 00FF00" gives two opaque colors, red then green. A later
            // line with the same key replaces the earlier list.
            if (section == "colors")
            {
                string[] hexes = value.Split(',');
                Color[] colors = new Color[hexes.Length];
                for (int i = 0; i < hexes.Length; i++)
                    colors[i] = Util.FromHex(hexes[i].Trim());
                s_arrColors[key] = colors;
            }
            else
            {
                s_arrVars[key] = value;
            }
        }

        // Textures are keyed by asset name, which has no extension. A later texture with the same
        // name replaces an earlier one.
        foreach (Texture2D texture in Resources.LoadAll<Texture2D>(path))
            s_arrTextures[texture.name] = texture;

        // FindObjectsOfType finds only active objects in loaded scenes, so a manager that is
        // inactive, or in a scene not yet loaded, misses the message.
        foreach (Object behaviour in Object.FindObjectsOfType(typeof(MonoBehaviour)))
        {
            ISingletonManager manager = behaviour as ISingletonManager;
            if (manager != null)
                manager.OnReceive(new ManagerMessage(MessageType.LoadingComplete));
        }
    }
}
