// Stand-in for Unity's IMGUI (GUI, GUIUtility, GUIContent, GUIStyle, GUIStyleState, GUISkin, RectOffset, Font): draws are recorded for the host.
using System;
using StandIn;

namespace UnityEngine
{
    public enum ScaleMode { StretchToFill = 0 }
    public enum TextAlignment { Center = 1 }
    public enum TextAnchor { UpperCenter = 1, MiddleCenter = 4 }

    public class GUI
    {
        static GUISkin defaultSkin, current;
        internal static GUISkin DefaultSkin => defaultSkin ??= new GUISkin { name = "GameSkin" };

        public static GUISkin skin { get => current ?? DefaultSkin; set => current = value; }
        public static Color color { get; set; } = Color.white;
        public static Color backgroundColor { get; set; } = Color.white;
        public static int depth { get; set; }
        public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

        internal static void ResetState()
        {
            color = backgroundColor = Color.white;
            depth = 0;
            matrix = Matrix4x4.identity;
            current = null;
        }

        static void Record(string kind, Rect r, string text, Texture image, GUIStyle style) =>
            Engine.frameDraws.Add(new GuiDraw { Kind = kind, Rect = r, Text = text, Image = image?.name, Style = style?.name, Color = color });

        public static void Label(Rect position, string text, GUIStyle style) => Record("label", position, text, null, style);
        public static void Label(Rect position, GUIContent content, GUIStyle style) => Record("label", position, content?.text, content?.image, style);

        public static bool Button(Rect position, string text, GUIStyle style) => Button(position, new GUIContent(text), style);
        public static bool Button(Rect position, Texture image, GUIStyle style) => Button(position, new GUIContent(image), style);
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Record("button", position, content?.image != null && string.IsNullOrEmpty(content.text) ? null : content?.text, content?.image, style);
            // A button takes the click when the frame's mouse-up point lies inside it, and the
            // first such button consumes it; Unity also needs the press to have started on that
            // button.
            if (Engine.guiClick is Vector2 click && position.Contains(click))
            {
                Engine.guiClick = null;
                return true;
            }
            return false;
        }

        public static void DrawTexture(Rect position, Texture image) => Record("texture", position, null, image, null);
        /// <summary>
        /// The scale mode is ignored and the draw is recorded the same as plain DrawTexture,
        /// whereas Unity fits the image to the rect by that mode.
        /// </summary>
        public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) => DrawTexture(position, image);
    }

    public class GUIUtility
    {
        // Nothing drawn applies GUI.matrix, so the rotation leaves it as it is.
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public class GUIContent
    {
        public string text = "";
        public Texture image;
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }
        public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
        public RectOffset() { }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public string name = "";
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public bool wordWrap;
        public Vector2 contentOffset;
        public GUIStyleState normal = new GUIStyleState(), hover = new GUIStyleState(), active = new GUIStyleState();
        public RectOffset border = new RectOffset(), padding = new RectOffset();

        public GUIStyle() { }
    }

    public class GUISkin : ScriptableObject
    {
        public GUIStyle button = new GUIStyle { name = "button", alignment = TextAnchor.MiddleCenter };
        public GUIStyle[] customStyles = new GUIStyle[0];

        public GUIStyle FindStyle(string styleName)
        {
            if (customStyles != null)
                foreach (var s in customStyles)
                    if (s != null && string.Equals(s.name, styleName, StringComparison.OrdinalIgnoreCase)) return s;
            return null;
        }

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s = FindStyle(styleName);
            if (s != null) return s;
            Engine.Output("error: Unable to find style '" + styleName + "' in skin '" + name + "'");
            return new GUIStyle { name = styleName };
        }
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }
}
