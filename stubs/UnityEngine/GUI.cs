// Stand-in for the Unity engine (UnityEngine.GUI, GUILayout, GUIStyle, GUISkin, GUITexture, TextAnchor): the
// immediate-mode GUI draws nothing; each pass lists what it drew, and a button or toggle is clicked, or a field
// typed into, when the host asks for it by its label (a field by its order).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
    }

    public class GUIStyle
    {
        public string name = "";
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();
    }

    public sealed class GUISkin : Object
    {
        private readonly Dictionary<string, GUIStyle> _styles = new Dictionary<string, GUIStyle>();

        public GUIStyle GetStyle(string styleName)
        {
            GUIStyle s;
            if (!_styles.TryGetValue(styleName, out s)) { s = new GUIStyle { name = styleName }; _styles[styleName] = s; }
            return s;
        }

        public GUIStyle window { get { return GetStyle("window"); } }
    }

    public sealed class GUILayoutOption
    {
        internal GUILayoutOption() { }
    }

    public class GUI
    {
        public static GUISkin skin = new GUISkin();
        public static Color color = Color.white;

        // The host's side of the immediate-mode pass: what the last pass drew, the button (or toggle) the player
        // clicks and the text typed into a field (by its order in the pass), both taken on the next pass.
        public static readonly List<string> Drawn = new List<string>();
        public static string PendingClick;
        public static int PendingField = -1;
        public static string PendingText;
        private static readonly List<string> _drawing = new List<string>();
        private static int _fields;

        internal static void BeginPass() { _drawing.Clear(); _fields = 0; }

        internal static void EndPass() { Drawn.Clear(); Drawn.AddRange(_drawing); }

        internal static bool Control(string kind, string text, string state = "")
        {
            _drawing.Add(kind + " \"" + text + "\"" + state);
            // "*end" names the control whose label ends so (an address with this run's port, say).
            if (kind == "label" || PendingClick == null || (PendingClick != text && !(PendingClick.StartsWith("*") && text.EndsWith(PendingClick.Substring(1))))) return false;
            PendingClick = null;
            return true;
        }

        internal static string Field(string text)
        {
            int index = _fields++;
            if (index == PendingField) { PendingField = -1; text = PendingText; }
            _drawing.Add("field " + index + " \"" + text + "\"");
            return text;
        }

        public static bool Button(Rect position, string text) { return Control("button", text); }
        public static void BeginGroup(Rect position) { }
        public static void EndGroup() { }
    }

    public class GUILayout
    {
        public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
        public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }

        public static void Label(string text, params GUILayoutOption[] options) { GUI.Control("label", text); }
        public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Control("label", text); }
        public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Control("button", text); }
        public static string TextField(string text, params GUILayoutOption[] options) { return GUI.Field(text); }
        public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return GUI.Control("toggle", text, value ? " on" : " off") != value; }
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginArea(Rect screenRect) { }
        public static void BeginArea(Rect screenRect, GUIStyle style) { }
        public static void EndArea() { }
        public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
        public static void EndScrollView() { }
    }

    public class GUITexture : Behaviour
    {
        public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
        public Texture texture;
        public Rect pixelInset;
    }
}
