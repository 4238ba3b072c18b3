/*
 * Font sizes are made for an 800-pixel-high screen and scaled to the real one.
 */
using UnityEngine;

public static class TextManager
{
    public static int ResizeText(int size)
    {
        return (int)(size * Screen.height / 800f);
    }

    // Each scene calls this once, after it has made its GUITexts.
    public static void ResizeTexts()
    {
        foreach (GUIText text in Object.FindObjectsOfType(typeof(GUIText)))
            text.fontSize = ResizeText(text.fontSize);
    }
}
