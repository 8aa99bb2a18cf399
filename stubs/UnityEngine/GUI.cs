// Stand-in for Unity's immediate-mode GUI (GUI, GUIUtility, GUISkin, GUIStyle) and its assets (Texture, Font, TextAsset): each frame's calls are kept as a list.
using System;

namespace UnityEngine
{
    public class Texture : Object
    {
        public Texture(string name) { this.name = name; }
        public int width { get; set; } = 64;
        public int height { get; set; } = 64;
    }

    public class Font : Object
    {
        public Font(string name) { this.name = name; }
    }

    public class TextAsset : Object
    {
        public TextAsset(string name, string text) { this.name = name; this.text = text; }
        public string text { get; private set; }
    }

    public class RectOffset
    {
        public int left, right, top, bottom;
    }

    public class GUIStyle
    {
        public Font font;
        public RectOffset padding = new RectOffset();
        public float fixedWidth, fixedHeight;
    }

    public class GUISkin : Object
    {
        public GUIStyle label = new GUIStyle();
        public GUIStyle horizontalSlider = new GUIStyle();
        public GUIStyle horizontalSliderThumb = new GUIStyle();
    }

    // One GUI call of the frame: "label" (Text), "texture" (Text is the texture's name) or "slider" (Text is its value), with its rect on the screen.
    public class GuiCall
    {
        public string Kind;
        public Rect Rect;
        public string Text;
        public float Alpha;
        public GUISkin Skin;
    }

    public static class GUI
    {
        internal static readonly GUISkin defaultSkin = new GUISkin { name = "default" };
        public static Color color = Color.white;
        public static GUISkin skin = defaultSkin;
        public static Matrix4x4 matrix = Matrix4x4.identity;

        static void Record(string kind, Rect rect, string text)
        {
            Vector3 a = matrix.MultiplyPoint3x4(new Vector3(rect.xMin, rect.yMin, 0)), b = matrix.MultiplyPoint3x4(new Vector3(rect.xMax, rect.yMax, 0));
            Vector3 c = matrix.MultiplyPoint3x4(new Vector3(rect.xMin, rect.yMax, 0)), d = matrix.MultiplyPoint3x4(new Vector3(rect.xMax, rect.yMin, 0));
            float x = Mathf.Min(Mathf.Min(a.x, b.x), Mathf.Min(c.x, d.x)), y = Mathf.Min(Mathf.Min(a.y, b.y), Mathf.Min(c.y, d.y));
            float w = Mathf.Max(Mathf.Max(a.x, b.x), Mathf.Max(c.x, d.x)) - x, h = Mathf.Max(Mathf.Max(a.y, b.y), Mathf.Max(c.y, d.y)) - y;
            Engine.GuiCalls.Add(new GuiCall { Kind = kind, Rect = new Rect(x, y, w, h), Text = text, Alpha = color.a, Skin = skin });
        }

        /// <summary>
        /// Nothing is drawn. The call is only added to Engine.GuiCalls with the GUI.color alpha and
        /// the skin. Its rect is first mapped through GUI.matrix, and the stored rect is the box
        /// around the four mapped corners.
        /// </summary>
        public static void Label(Rect position, string text) { Record("label", position, text); }

        public static void DrawTexture(Rect position, Texture image) { Record("texture", position, image == null ? "null" : image.name); }

        // Follows a finger held inside its rect.
        public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
        {
            // Unity drives the slider from GUI events. Here the value jumps to the finger's x
            // within the rect, with the touch's y flipped to GUI's top-down axis, and the last
            // touch inside the rect wins.
            foreach (Touch touch in Input.touches)
            {
                Vector2 p = new Vector2(touch.position.x, Screen.height - touch.position.y);
                if (touch.phase != TouchPhase.Ended && position.Contains(p))
                    value = Mathf.Lerp(leftValue, rightValue, (p.x - position.x) / position.width);
            }
            Record("slider", position, value.ToString("0.##"));
            return value;
        }
    }

    public static class GUIUtility
    {
        public static void ScaleAroundPivot(Vector2 scale, Vector2 pivotPoint)
        {
            Around(pivotPoint, Matrix4x4.TRS(Vector3.zero, Quaternion.identity, new Vector3(scale.x, scale.y, 1)));
        }

        public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
        {
            Around(pivotPoint, Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, angle), Vector3.one));
        }

        static void Around(Vector2 pivot, Matrix4x4 m)
        {
            Vector3 p = new Vector3(pivot.x, pivot.y, 0);
            GUI.matrix = Matrix4x4.TRS(p, Quaternion.identity, Vector3.one) * m * Matrix4x4.TRS(-p, Quaternion.identity, Vector3.one) * GUI.matrix;
        }
    }
}
