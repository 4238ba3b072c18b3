/*
 * Small conversions the screens use.
 */
using UnityEngine;

public static class GameExtensions
{
    public static Sprite ToSprite(this Texture2D texture)
    {
        // The sprite covers the whole texture and has its pivot at the center.
        return Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    public static string NoReturns(this string text)
    {
        return text.Replace("\r", string.Empty).Replace("\n", " ");
    }

    public static string ToTimeInterval(this float seconds)
    {
        int total = (int)seconds;
        // For example, 3725.9 seconds truncates to 3725 and gives "1h 02m 05s". Hours do not wrap,
        // so 90000 gives "25h 00m 00s".
        return string.Format("{0}h {1:00}m {2:00}s", total / 3600, total / 60 % 60, total % 60);
    }
}
