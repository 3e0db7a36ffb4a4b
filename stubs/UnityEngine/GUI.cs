// Stand-in for the Unity engine (UnityEngine): the immediate-mode GUI. Nothing is rendered; the repaint pass
// records each draw call of the frame (texture and texture coordinates, or text, on its screen rectangle) so that
// the host can list what the player would see. Buttons and text fields take the input the host feeds in.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GUIDrawCall
	{
		public string kind;          // "texture", "label", "box", "button", "textfield"
		public Rect rect;            // screen rectangle, top left origin
		public Texture texture;
		public Rect texCoords;
		public string text;
		public Color color;
		public int depth;
	}

	public static class GUI
	{
		private static readonly GUISkin sDefaultSkin = MakeDefaultSkin();
		private static readonly List<Rect> sGroups = new List<Rect>();
		private static List<GUIDrawCall> sFrame = new List<GUIDrawCall>();
		private static Rect? sHotButton;
		private static Rect? sFocusField;
		private static string sTyped;

		public static Color color = Color.white;
		public static Color contentColor = Color.white;
		public static Color backgroundColor = Color.white;
		public static int depth;
		public static GUISkin skin = sDefaultSkin;

		// The draw calls of the last frame's repaint pass, back to front.
		public static List<GUIDrawCall> LastFrame { get; private set; } = new List<GUIDrawCall>();

		// The host types into the text field the player tapped last; the text arrives at its next GUI.TextField call.
		public static void TypeText(string text)
		{
			sTyped = (sTyped ?? string.Empty) + text;
		}

		public static Rect? FocusedField { get { return sFocusField; } }

		internal static Vector2 GroupOffset
		{
			get { return sGroups.Count == 0 ? Vector2.zero : new Vector2(sGroups[sGroups.Count - 1].x, sGroups[sGroups.Count - 1].y); }
		}

		private static GUISkin MakeDefaultSkin()
		{
			GUISkin s = new GUISkin { name = "BuiltinSkin" };
			foreach (string n in new string[] { "box", "button", "label", "textfield", "window" })
			{
				s.mStyles[n] = new GUIStyle(n);
			}
			return s;
		}

		internal static void Reset()
		{
			sGroups.Clear();
			sFrame = new List<GUIDrawCall>();
			LastFrame = new List<GUIDrawCall>();
			sHotButton = null;
			sFocusField = null;
			sTyped = null;
			color = contentColor = backgroundColor = Color.white;
			depth = 0;
			skin = sDefaultSkin;
		}

		internal static void BeginFrame()
		{
			sFrame = new List<GUIDrawCall>();
		}

		internal static void EndFrame()
		{
			LastFrame = sFrame;
		}

		internal static void BeginBehaviour(int behaviourDepth)
		{
			sGroups.Clear();
			depth = behaviourDepth;
			color = contentColor = backgroundColor = Color.white;
		}

		private static Rect ToScreen(Rect r)
		{
			Vector2 o = GroupOffset;
			return new Rect(r.x + o.x, r.y + o.y, r.width, r.height);
		}

		private static void Record(string kind, Rect r, Texture tex, Rect texCoords, string text)
		{
			if (Event.current.type != EventType.Repaint)
			{
				return;
			}
			Rect s = ToScreen(r);
			if (sGroups.Count > 0)
			{
				Rect clip = sGroups[sGroups.Count - 1];
				if (s.x >= clip.x + clip.width || s.y >= clip.y + clip.height || s.x + s.width <= clip.x || s.y + s.height <= clip.y)
				{
					return;
				}
			}
			sFrame.Add(new GUIDrawCall { kind = kind, rect = s, texture = tex, texCoords = texCoords, text = text, color = color, depth = depth });
		}

		public static void BeginGroup(Rect position)
		{
			sGroups.Add(ToScreen(position));
		}

		public static void EndGroup()
		{
			if (sGroups.Count > 0)
			{
				sGroups.RemoveAt(sGroups.Count - 1);
			}
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			DrawTextureWithTexCoords(position, image, texCoords, true);
		}

		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords, bool alphaBlend)
		{
			if (image != null && color.a > 0.01f)
			{
				Record("texture", position, image, texCoords, null);
			}
		}

		public static void Label(Rect position, string text)
		{
			Record("label", position, null, new Rect(), text);
		}

		public static void Box(Rect position, string text)
		{
			Record("box", position, null, new Rect(), text);
		}

		public static void Box(Rect position, string text, GUIStyle style)
		{
			Box(position, text);
		}

		// True on the mouse release over the button that the press began on.
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			Record("button", position, null, new Rect(), text);
			Event e = Event.current;
			Rect s = ToScreen(position);
			if (e.type == EventType.MouseDown && position.Contains(e.mousePosition))
			{
				sHotButton = s;
				e.Use();
			}
			else if (e.type == EventType.MouseUp && sHotButton.HasValue && sHotButton.Value.Equals(s))
			{
				sHotButton = null;
				if (position.Contains(e.mousePosition))
				{
					e.Use();
					return true;
				}
			}
			return false;
		}

		// A press on the field gives it the keyboard; the text the host types then lands in it.
		public static string TextField(Rect position, string text, int maxLength, GUIStyle style)
		{
			Event e = Event.current;
			Rect s = ToScreen(position);
			if (e.type == EventType.MouseDown)
			{
				if (position.Contains(e.mousePosition))
				{
					sFocusField = s;
					e.Use();
				}
				else if (sFocusField.HasValue && sFocusField.Value.Equals(s))
				{
					sFocusField = null;
				}
			}
			text = text ?? string.Empty;
			if (sTyped != null && sFocusField.HasValue && sFocusField.Value.Equals(s))
			{
				foreach (char c in sTyped)
				{
					if (c == '\b')
					{
						text = text.Length > 0 ? text.Substring(0, text.Length - 1) : text;
					}
					else if (text.Length < maxLength)
					{
						text += c;
					}
				}
				sTyped = null;
			}
			Record("textfield", position, null, new Rect(), text);
			return text;
		}
	}
}
