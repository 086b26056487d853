// Stand-in for the Unity engine: the immediate-mode GUI. It draws nothing; it records what OnGUI
// drew each frame, and a button answers true once when the start program or a test presses its text.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public class GUIContent
	{
		public string text;
		public GUIContent(string text) { this.text = text; }
	}

	public class GUIStyle
	{
		public string name = string.Empty;
		public int fontSize;
		public RectOffset padding = new RectOffset(), margin = new RectOffset(), border = new RectOffset();

		/// <summary>One line of 1.2 times the font size for every width's worth of characters at half the font size.</summary>
		public float CalcHeight(GUIContent content, float width)
		{
			float size = fontSize > 0 ? fontSize : 12f;
			float perLine = Mathf.Max(1f, Mathf.Floor(width / (size * 0.5f)));
			int lines = Mathf.Max(1, (int)System.Math.Ceiling((content.text ?? string.Empty).Length / perLine));
			return lines * size * 1.2f;
		}
	}

	public class GUISkin : Object
	{
		public GUIStyle[] customStyles = new GUIStyle[0];
		public GUIStyle FindStyle(string styleName) { return customStyles.FirstOrDefault(s => s.name == styleName); }
	}

	public struct DrawnControl
	{
		public string Kind, Text;
		public Rect Rect;
		public override string ToString() { return Kind + " \"" + Text + "\" " + Rect; }
	}

	public static class GUI
	{
		static readonly List<DrawnControl> drawing = new List<DrawnControl>();
		static readonly List<string> presses = new List<string>();
		static Vector2 offset;

		public static Color color = Color.white;
		public static GUISkin skin;

		/// <summary>What OnGUI drew in the last whole frame.</summary>
		public static DrawnControl[] Drawn { get; private set; } = new DrawnControl[0];

		/// <summary>The next button drawn with this text answers true.</summary>
		public static void Press(string text) { presses.Add(text); }

		internal static void BeginFrame()
		{
			drawing.Clear();
			offset = new Vector2();
		}

		internal static void EndFrame() { Drawn = drawing.ToArray(); }

		static void Record(string kind, Rect r, string text)
		{
			drawing.Add(new DrawnControl { Kind = kind, Text = text, Rect = new Rect(r.x + offset.x, r.y + offset.y, r.width, r.height) });
		}

		public static void Label(Rect position, string text) { Record("Label", position, text); }

		public static bool Button(Rect position, string text)
		{
			Record("Button", position, text);
			return presses.Remove(text);
		}
		public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, text); }

		internal static void BeginArea(Rect r) { offset = new Vector2(r.x, r.y); }
		internal static void EndArea() { offset = new Vector2(); }
	}

	public static class GUILayout
	{
		static float y;
		public static void BeginArea(Rect screenRect) { GUI.BeginArea(screenRect); y = 0; }
		public static void EndArea() { GUI.EndArea(); }
		public static void Label(string text) { GUI.Label(new Rect(0, y, 200, 20), text); y += 20; }
		public static bool Button(string text) { bool b = GUI.Button(new Rect(0, y, 200, 20), text); y += 20; return b; }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
	}
}
