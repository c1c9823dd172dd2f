// Stand-in for Unity's immediate-mode drawing (UnityEngine.GUI, GUISkin, GUIStyle, GUIContent, Gizmos): nothing is drawn.
using System;

namespace UnityEngine
{
    public class GUIContent
    {
        public string text;
        public GUIContent(string text) { this.text = text; }
    }

    public class GUIStyle
    {
        // Size of the text in a 7 x 16 pixel monospaced font with 4 pixels of padding on each side.
        public Vector2 CalcSize(GUIContent content)
        {
            string[] lines = (content.text ?? "").Split('\n');
            int longest = 0;
            foreach (string l in lines) longest = Math.Max(longest, l.Length);
            return new Vector2(longest * 7 + 8, lines.Length * 16 + 8);
        }
    }

    public class GUISkin
    {
        public GUIStyle box = new GUIStyle();
    }

    public static class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static void Box(Rect position, GUIContent content, GUIStyle style) { }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 center, float radius) { }
        public static void DrawRay(Vector3 from, Vector3 direction) { }
    }
}
