/*
 * Font sizes are made for an 800-pixel-high screen and scaled to the real one.
 */
using System.Collections.Generic;
using UnityEngine;

public static class TextManager
{
    private static List<GUIText> s_arrResized = new List<GUIText>();

    public static int ResizeText(int size)
    {
        return (int)(size * Screen.height / 800f);
    }

    public static void ResizeTexts()
    {
        s_arrResized.RemoveAll(delegate(GUIText text) { return text == null; });

        foreach (GUIText text in Object.FindObjectsOfType(typeof(GUIText)))
        {
            if (s_arrResized.Contains(text))
                continue;

            s_arrResized.Add(text);
            text.fontSize = ResizeText(text.fontSize);
        }
    }
}
