// Stand-in for Unity's IMGUI (GUI, GUILayout, GUIStyle, GUISkin): nothing is rendered; each call
// records what it would draw for the host to read, and buttons and text fields take the host's
// clicks and typing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Drawn
	{
		public string Kind, Text;
		public Rect Rect;
		public Color Color;
		public int FontSize;
		public override string ToString() { return Kind == "label" ? Text : Kind + " [" + Text + "]"; }
	}

	public class GUIStyleState { public Color textColor; }

	public class GUIStyle
	{
		public string name = "";
		public int fontSize;
		public float fixedWidth, fixedHeight;
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { name = other.name; fontSize = other.fontSize; fixedWidth = other.fixedWidth; fixedHeight = other.fixedHeight; normal.textColor = other.normal.textColor; }
		public static implicit operator GUIStyle(string str) { return GUI.skin.GetStyle(str); }
	}

	public class GUISkin : Object
	{
		Dictionary<string, GUIStyle> m_Styles = new Dictionary<string, GUIStyle>();
		public GUIStyle GetStyle(string styleName)
		{
			if (!m_Styles.TryGetValue(styleName.ToLower(), out GUIStyle s)) m_Styles[styleName.ToLower()] = s = new GUIStyle { name = styleName };
			return s;
		}
	}

	public class GUILayoutOption { }

	public enum EventType { Repaint }

	/// <summary>The current IMGUI event: the stand-in runs OnGUI once a frame, as its repaint.</summary>
	public class Event
	{
		public static Event current = new Event();
		public EventType type = EventType.Repaint;
	}

	public static class GUI
	{
		static GUISkin s_Default = new GUISkin(), s_Skin = s_Default;
		static Rect s_Area;
		internal static List<Drawn> s_Drawn = new List<Drawn>(), s_Last = new List<Drawn>();
		internal static string s_Click, s_Typed;
		public static Color color = Color.white;
		public static int depth;
		public static bool changed;
		public static GUISkin skin { get { return s_Skin; } set { s_Skin = value ?? s_Default; } }

		internal static void Reset() { s_Default = new GUISkin(); s_Skin = s_Default; s_Drawn.Clear(); s_Last.Clear(); s_Click = s_Typed = null; }
		internal static void BeginFrame() { s_Drawn = new List<Drawn>(); color = Color.white; }
		internal static void EndFrame() { s_Last = s_Drawn; s_Click = null; s_Typed = null; }
		internal static void Area(Rect r) { s_Area = r; }

		internal static void Record(string kind, string text, Rect rect, GUIStyle style)
		{
			s_Drawn.Add(new Drawn { Kind = kind, Text = text, Rect = rect, Color = color, FontSize = style != null ? style.fontSize : 0 });
		}
		internal static bool Clicked(string text, Rect rect, GUIStyle style)
		{
			Record("button", text, rect, style);
			// Unity picks the clicked button by mouse position. Here the first button drawn with
			// exactly the host's click text wins and uses up the click, so a later button with the
			// same label does not fire that frame.
			if (s_Click != text) return false;
			s_Click = null;
			return true;
		}
		internal static string Field(string text, Rect rect, GUIStyle style)
		{
			if (s_Typed != null) { text = s_Typed; s_Typed = null; changed = true; }
			Record("field", text, rect, style);
			return text;
		}

		public static void Label(Rect position, string text) { Record("label", text, position, null); }
		public static void Label(Rect position, string text, GUIStyle style) { Record("label", text, position, style); }
		public static bool Button(Rect position, string text) { return Clicked(text, position, null); }
		public static string TextField(Rect position, string text, GUIStyle style) { return Field(text, position, style); }
		internal static Rect area { get { return s_Area; } }
	}

	/// <summary>Layout calls record at the rect of their area; an area with a style draws its box.</summary>
	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect) { GUI.Area(screenRect); }
		public static void BeginArea(Rect screenRect, string text, GUIStyle style) { GUI.Area(screenRect); GUI.Record("box", text, screenRect, style); }
		public static void EndArea() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void BeginHorizontal(GUIStyle style, params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		/// <summary>
		/// This always returns the position it was given, so the view never scrolls. Unity returns
		/// the position after the user's scrolling.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void FlexibleSpace() { }
		public static void Label(string text, params GUILayoutOption[] options) { GUI.Record("label", text, GUI.area, null); }
		public static void Label(string text, GUIStyle style, params GUILayoutOption[] options) { GUI.Record("label", text, GUI.area, style); }
		public static bool Button(string text, params GUILayoutOption[] options) { return GUI.Clicked(text, GUI.area, null); }
		public static bool Button(string text, GUIStyle style, params GUILayoutOption[] options) { return GUI.Clicked(text, GUI.area, style); }
	}
}
