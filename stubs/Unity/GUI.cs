// Stand-in of the Unity engine's immediate-mode GUI: it records each control drawn and answers a
// queued click or typed text by hit-testing the controls in draw order.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class GUI
	{
		public class Control
		{
			public string kind;
			public Rect rect;
			public string text;
			public string value;
			public bool enabled;

			public override string ToString()
			{
				return string.Format("{0} \"{1}\" at {2}{3}{4}", kind, text, rect, value == null ? "" : " = " + value, enabled ? "" : " (disabled)");
			}
		}

		private class ScrollView
		{
			public Rect clip;
			public Vector2 offset;
		}

		static public bool enabled = true;
		static public Matrix4x4 matrix = Matrix4x4.identity;
		private static GUISkin currentSkin;
		private static GUISkin defaultSkin = new GUISkin();
		internal static List<Control> drawn = new List<Control>();
		private static List<Control> drawing = new List<Control>();
		private static List<ScrollView> scrollViews = new List<ScrollView>();
		internal static Vector2? click;
		internal static string typed;
		private static int focus = -1;

		// Null means the default skin.
		static public GUISkin skin
		{
			get { return currentSkin ?? defaultSkin; }
			set { currentSkin = value; }
		}

		internal static void BeginFrame()
		{
			drawing = new List<Control>();
		}

		internal static void BeginBehaviour()
		{
			enabled = true;
			matrix = Matrix4x4.identity;
			currentSkin = null;
			scrollViews.Clear();
		}

		internal static void EndFrame()
		{
			if (click != null) focus = -1;
			click = null;
			typed = null;
			drawn = drawing;
		}

		static public void Label(Rect position, string text)
		{
			Draw("Label", position, text, null);
		}

		// A styled label shows its alignment.
		static public void Label(Rect position, string text, GUIStyle style)
		{
			Draw("Label", position, text, style.alignment.ToString());
		}

		static public void Box(Rect position, string text)
		{
			Draw("Box", position, text, null);
		}

		static public void DrawTexture(Rect position, Texture image)
		{
			// The image is ignored and only a Texture entry is recorded, whereas Unity paints the
			// image.
			Draw("Texture", position, string.Empty, null);
		}

		static public bool Button(Rect position, string text)
		{
			return Clicked(Draw("Button", position, text, null));
		}

		static public bool Toggle(Rect position, bool value, string text)
		{
			return Clicked(Draw("Toggle", position, text, value.ToString())) ? !value : value;
		}

		static public int SelectionGrid(Rect position, int selected, string[] texts, int xCount)
		{
			int rows = (texts.Length + xCount - 1) / xCount;
			float width = position.width / xCount;
			float height = rows == 0 ? 0 : position.height / rows;
			int result = selected;
			for (int i = 0; i < texts.Length; i++)
			{
				Rect cell = new Rect(position.x + (i % xCount) * width, position.y + (i / xCount) * height, width, height);
				if (Clicked(Draw("SelectionGrid", cell, texts[i], i == selected ? "selected" : null))) result = i;
			}
			return result;
		}

		static public float HorizontalSlider(Rect position, float value, float leftValue, float rightValue)
		{
			Control control = Draw("Slider", position, string.Empty, value.ToString("0.00"));
			Vector2? at = click;
			if (Clicked(control)) value = leftValue + (at.Value.x - control.rect.x) / control.rect.width * (rightValue - leftValue);
			return value;
		}

		static public string TextField(Rect position, string text)
		{
			return Field("TextField", position, text, text);
		}

		static public string PasswordField(Rect position, string password, char maskChar)
		{
			return Field("PasswordField", position, password, new string(maskChar, password.Length));
		}

		static public Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect)
		{
			ScrollView view = new ScrollView();
			view.clip = ToScreen(position);
			Vector2 outer = Offset();
			view.offset = new Vector2(outer.x + position.x - scrollPosition.x, outer.y + position.y - scrollPosition.y);
			scrollViews.Add(view);
			// Returns scrollPosition unchanged and ignores viewRect, so nothing ever scrolls;
			// Unity lets the user scroll and returns the new position.
			return scrollPosition;
		}

		static public void EndScrollView()
		{
			scrollViews.RemoveAt(scrollViews.Count - 1);
		}

		// A field takes focus on a click; typed text replaces the focused field's text.
		private static string Field(string kind, Rect position, string text, string shown)
		{
			Control control = Draw(kind, position, shown, null);
			int id = drawing.Count - 1;
			if (Clicked(control)) focus = id;
			if (focus == id && typed != null && control.enabled)
			{
				text = typed;
				typed = null;
			}
			if (focus == id) control.value = "focused";
			return text;
		}

		private static Control Draw(string kind, Rect position, string text, string value)
		{
			Control control = new Control();
			control.kind = kind;
			control.rect = ToScreen(position);
			control.text = text;
			control.value = value;
			control.enabled = enabled;
			drawing.Add(control);
			return control;
		}

		// The first enabled control in draw order that holds the click takes it; labels, boxes and
		// textures never do.
		private static bool Clicked(Control control)
		{
			if (click == null || !control.enabled || !control.rect.Contains(click.Value)) return false;
			foreach (ScrollView view in scrollViews)
			{
				if (!view.clip.Contains(click.Value)) return false;
			}
			click = null;
			focus = -1;
			return true;
		}

		private static Vector2 Offset()
		{
			return scrollViews.Count == 0 ? Vector2.zero : scrollViews[scrollViews.Count - 1].offset;
		}

		private static Rect ToScreen(Rect position)
		{
			Vector2 offset = Offset();
			Vector3 min = matrix.MultiplyPoint3x4(new Vector3(position.x + offset.x, position.y + offset.y, 0));
			Vector3 max = matrix.MultiplyPoint3x4(new Vector3(position.x + offset.x + position.width, position.y + offset.y + position.height, 0));
			return new Rect(min.x, min.y, max.x - min.x, max.y - min.y);
		}
	}

	public class GUISkin
	{
		public GUIStyle label = new GUIStyle();
	}

	public class GUIStyle
	{
		public TextAnchor alignment;
	}

	public enum TextAnchor
	{
		UpperLeft,
		UpperCenter,
		UpperRight
	}

	public class Texture : Object
	{
	}

	public class RenderTexture : Texture
	{
	}
}
