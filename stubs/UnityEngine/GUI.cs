// Stand-in for the engine's immediate-mode GUI (GUI, GUISkin) and GUIText. Nothing is drawn. Each
// frame, after LateUpdate, the engine calls OnGUI once on every started, enabled script that has
// it; the boxes, buttons and toggles drawn in that pass are recorded with their rects and texts
// (GUI.drawn, the last pass's). Rects are GUI pixels from the screen's top left. The host delivers
// a tap with GUI.Click: in the next pass, the first button or toggle drawn around that point
// answers it (a button returns true, a toggle returns the flipped value); a tap no control takes
// is dropped at the end of the pass.
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUISkin : Object { }

	public static class GUI
	{
		public struct Control
		{
			public Rect rect;
			public string text;
		}

		public static GUISkin skin = null;

		/// <summary>The controls the last OnGUI pass drew, in drawing order.</summary>
		public static List<Control> drawn = new List<Control>();

		static List<Control> drawing = new List<Control>();
		static bool tapped = false;
		static Vector2 tapPoint = Vector2.zero;

		public static void Box(Rect position, string text) { drawing.Add(new Control { rect = position, text = text }); }

		public static bool Button(Rect position, string text) { return Take(position, text); }

		public static bool Toggle(Rect position, bool value, string text) { return Take(position, text) ? !value : value; }

		static bool Take(Rect position, string text)
		{
			Box(position, text);
			if (!tapped || !position.Contains(tapPoint)) return false;
			tapped = false;
			return true;
		}

		// ---- the host's call ----

		/// <summary>A tap at a GUI point, answered by the control drawn around it in the next OnGUI pass.</summary>
		public static void Click(Vector2 point)
		{
			tapped = true;
			tapPoint = point;
		}

		// ---- the engine's frame ----

		internal static void BeginPass() { drawing = new List<Control>(); }
		internal static void EndPass()
		{
			drawn = drawing;
			tapped = false;
		}
	}

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
	}

	public partial class Component
	{
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
	}
}
