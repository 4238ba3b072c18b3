/*
 * IMGUI controls with a drop shadow: the shadow is drawn first, offset and darkened, then the
 * control itself.
 */
using UnityEngine;

public static class GuiManager
{
    public enum ShadowType
    {
        Small,
        Big
    }

    public static bool ShadowButton(Rect position, GUIContent content, GUIStyle style, ShadowType shadow)
    {
        // The shadow label is drawn first so the button covers it. Only the button call reports a
        // click.
        LabelShadow(position, content, style, shadow);

        return GUI.Button(position, content, style);
    }

    public static void ShadowLabel(Rect position, GUIContent content, GUIStyle style, ShadowType shadow)
    {
        LabelShadow(position, content, style, shadow);

        GUI.Label(position, content, style);
    }

    public static void ShadowTexture(Rect position, Texture texture, ShadowType shadow, ScaleMode scaleMode = ScaleMode.StretchToFill)
    {
        // GUI.color tints everything drawn after it, so it is saved and put back. Without that,
        // every later control would come out in the shadow color.
        Color color = GUI.color;
        GUI.color = ShadowColor(color);
        GUI.DrawTexture(Offset(position, shadow), texture, scaleMode);
        GUI.color = color;

        GUI.DrawTexture(position, texture, scaleMode);
    }

    private static void LabelShadow(Rect position, GUIContent content, GUIStyle style, ShadowType shadow)
    {
        Color color = GUI.color;
        GUI.color = ShadowColor(color);
        GUI.Label(Offset(position, shadow), content, style);
        GUI.color = color;
    }

    private static Color ShadowColor(Color color)
    {
        Color shadow = ConstantManager.SHADOW_COLOR;
        // The shadow keeps its own RGB and multiplies its alpha by the current tint, so a control
        // faded through GUI.color fades its shadow too. For example, a shadow alpha of 0.5 under a
        // tint alpha of 0.4 gives 0.2.
        return new Color(shadow.r, shadow.g, shadow.b, shadow.a * color.a);
    }

    private static Rect Offset(Rect position, ShadowType shadow)
    {
        // The offset scales from an 800-pixel-high reference. On a 1200-pixel-high screen, a Big
        // shadow moves 6 pixels right and down and a Small one moves 3.
        float offset = (shadow == ShadowType.Big ? 4f : 2f) * Screen.height / 800f;
        return new Rect(position.x + offset, position.y + offset, position.width, position.height);
    }
}
