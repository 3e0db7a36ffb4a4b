// Stand-in for the Unity engine (UnityEngine): the static services — application, time, input, events, screen,
// resources from the resources folder, player preferences in a file, the log.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;

namespace UnityEngine
{
	public enum EventType
	{
		MouseDown = 0,
		MouseUp = 1,
		MouseMove = 2,
		MouseDrag = 3,
		KeyDown = 4,
		KeyUp = 5,
		Repaint = 7,
		Layout = 8,
		Used = 12,
		Ignore = 11,
		used = 12,
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27,
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
		public const int SystemSetting = -2;
	}

	public sealed class Event
	{
		private static readonly Event sCurrent = new Event();
		private Vector2 mScreenMouse;

		public EventType type;
		public int button;
		public KeyCode keyCode;

		public static Event current { get { return sCurrent; } }

		// In GUI coordinates, relative to the innermost GUI group, as in Unity.
		public Vector2 mousePosition
		{
			get { return mScreenMouse - GUI.GroupOffset; }
			set { mScreenMouse = value + GUI.GroupOffset; }
		}

		public void Use()
		{
			type = EventType.Used;
		}

		internal static void Set(EventType type, Vector2 mouse, KeyCode key)
		{
			sCurrent.type = type;
			sCurrent.button = 0;
			sCurrent.keyCode = type == EventType.KeyDown ? key : KeyCode.None;
			sCurrent.mScreenMouse = mouse;
		}
	}

	public static class Input
	{
		internal static Vector2 sGuiMouse;
		private static bool sbDown, sbUp, sbHeld;
		private static KeyCode sKeyDown = KeyCode.None;

		// Bottom left origin, as Unity's screen coordinates.
		public static Vector3 mousePosition { get { return new Vector3(sGuiMouse.x, Screen.height - sGuiMouse.y, 0); } }
		public static bool GetMouseButtonDown(int button) { return button == 0 && sbDown; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && sbUp; }
		public static bool GetMouseButton(int button) { return button == 0 && (sbHeld || sbDown); }
		public static bool GetKeyDown(KeyCode key) { return key != KeyCode.None && sKeyDown == key; }

		internal static void Apply(PlayerLoop.InputStep step)
		{
			sGuiMouse = step.mousePosition;
			sbDown = step.mouseEvent == EventType.MouseDown;
			sbUp = step.mouseEvent == EventType.MouseUp;
			if (sbDown)
			{
				sbHeld = true;
			}
			if (sbUp)
			{
				sbHeld = false;
			}
			sKeyDown = step.keyDown;
		}

		internal static void Reset()
		{
			sGuiMouse = Vector2.zero;
			sbDown = sbUp = sbHeld = false;
			sKeyDown = KeyCode.None;
		}
	}

	public static class Time
	{
		private static float sfTime;
		private static float sfDelta;
		public static float timeScale = 1;

		public static float time { get { return sfTime; } }
		public static float deltaTime { get { return sfDelta; } }
		public static float realtimeSinceStartup { get { return PlayerLoop.FrameCount * PlayerLoop.FrameTime; } }

		internal static void Advance(float step)
		{
			sfDelta = step * timeScale;
			sfTime += sfDelta;
		}

		internal static void Reset()
		{
			sfTime = 0;
			sfDelta = 0;
			timeScale = 1;
		}
	}

	public static class Screen
	{
		public const int Width = 960;
		public const int Height = 640;
		public static int width { get { return Width; } }
		public static int height { get { return Height; } }
		public static int sleepTimeout = SleepTimeout.SystemSetting;
	}

	public static class Application
	{
		public static string lastScreenshot;

		public static bool isEditor { get { return PlayerLoop.IsEditor; } }
		public static string persistentDataPath { get { return PlayerLoop.DataPath; } }
		public static int loadedLevel { get { return PlayerLoop.LoadedScene; } }

		public static void LoadLevel(int index) { PlayerLoop.RequestScene(index); }
		public static AsyncOperation LoadLevelAsync(int index) { return PlayerLoop.RequestScene(index); }
		public static void Quit() { PlayerLoop.Quit(); }

		// No renderer here: the screenshot is remembered by name and nothing is written.
		public static void CaptureScreenshot(string fileName) { lastScreenshot = fileName; }
	}

	public static class SystemInfo
	{
		public static string deviceUniqueIdentifier { get { return PlayerLoop.DeviceId; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Write("", message); }
		public static void LogWarning(object message) { Write("Warning: ", message); }
		public static void LogError(object message) { Write("Error: ", message); }

		private static void Write(string prefix, object message)
		{
			TextWriter w = PlayerLoop.LogWriter;
			if (w != null)
			{
				lock (w)
				{
					w.WriteLine(prefix + message);
				}
			}
		}
	}

	// Resources.Load("A/B") finds <resources folder>/A/B.<ext>; the extension decides what it becomes.
	public static class Resources
	{
		private static readonly Dictionary<string, Object> sCache = new Dictionary<string, Object>();

		public static Object Load(string path)
		{
			Object obj;
			if (sCache.TryGetValue(path, out obj))
			{
				return obj;
			}
			string dir = Path.Combine(PlayerLoop.ResourcesPath, Path.GetDirectoryName(path) ?? string.Empty);
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir))
			{
				return null;
			}
			foreach (string file in Directory.GetFiles(dir, name + ".*"))
			{
				if (Path.GetFileNameWithoutExtension(file) != name)
				{
					continue;
				}
				obj = LoadFile(file, name);
				if (obj != null)
				{
					sCache[path] = obj;
					return obj;
				}
			}
			return null;
		}

		private static Object LoadFile(string file, string name)
		{
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
			case ".xml":
			case ".txt":
			case ".bytes":
				return new TextAsset { name = name, text = File.ReadAllText(file) };
			case ".png":
				{
					byte[] head = new byte[24];
					using (FileStream fs = File.OpenRead(file))
					{
						fs.Read(head, 0, head.Length);
					}
					return new Texture2D { name = name, width = BigEndian(head, 16), height = BigEndian(head, 20) };
				}
			case ".wav":
			case ".ogg":
				return new AudioClip { name = name };
			case ".prefab":
				{
					List<string> components = new List<string>();
					foreach (string line in File.ReadAllLines(file))
					{
						string s = line.Trim();
						if (s.Length > 0 && !s.StartsWith("#"))
						{
							components.Add(s);
						}
					}
					return new GameObject(name, components.ToArray());
				}
			case ".guiskin":
				return LoadSkin(file, name);
			}
			return null;
		}

		// <GUISkin cursorColor="r,g,b,a" selectionColor="r,g,b,a"><Style name="Button"/>...</GUISkin>
		private static GUISkin LoadSkin(string file, string name)
		{
			XmlDocument doc = new XmlDocument();
			doc.Load(file);
			GUISkin skin = new GUISkin { name = name };
			XmlElement root = doc.DocumentElement;
			skin.settings.cursorColor = ParseColor(root.GetAttribute("cursorColor"), skin.settings.cursorColor);
			skin.settings.selectionColor = ParseColor(root.GetAttribute("selectionColor"), skin.settings.selectionColor);
			foreach (XmlElement style in root.GetElementsByTagName("Style"))
			{
				string styleName = style.GetAttribute("name");
				skin.mStyles[styleName] = new GUIStyle(styleName);
			}
			return skin;
		}

		private static Color ParseColor(string s, Color fallback)
		{
			string[] parts = s.Split(',');
			if (parts.Length != 4)
			{
				return fallback;
			}
			return new Color(float.Parse(parts[0]), float.Parse(parts[1]), float.Parse(parts[2]), float.Parse(parts[3]));
		}

		private static int BigEndian(byte[] b, int i)
		{
			return (b[i] << 24) | (b[i + 1] << 16) | (b[i + 2] << 8) | b[i + 3];
		}

		public static AsyncOperation UnloadUnusedAssets()
		{
			return PlayerLoop.NextFrameOperation();
		}
	}

	// Kept in <persistent data path>/PlayerPrefs.txt, one "key<TAB>value" a line.
	public static class PlayerPrefs
	{
		private static Dictionary<string, string> sValues;

		private static string FilePath { get { return Path.Combine(PlayerLoop.DataPath, "PlayerPrefs.txt"); } }

		private static Dictionary<string, string> Values
		{
			get
			{
				if (sValues == null)
				{
					sValues = new Dictionary<string, string>();
					if (File.Exists(FilePath))
					{
						foreach (string line in File.ReadAllLines(FilePath))
						{
							int tab = line.IndexOf('\t');
							if (tab > 0)
							{
								sValues[Unescape(line.Substring(0, tab))] = Unescape(line.Substring(tab + 1));
							}
						}
					}
				}
				return sValues;
			}
		}

		public static bool HasKey(string key) { return Values.ContainsKey(key); }

		public static string GetString(string key)
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : string.Empty;
		}

		public static void SetString(string key, string value)
		{
			Values[key] = value ?? string.Empty;
			Save();
		}

		public static void DeleteKey(string key)
		{
			Values.Remove(key);
			Save();
		}

		public static void Save()
		{
			Directory.CreateDirectory(PlayerLoop.DataPath);
			StringBuilder sb = new StringBuilder();
			foreach (KeyValuePair<string, string> kv in Values)
			{
				sb.Append(Escape(kv.Key)).Append('\t').Append(Escape(kv.Value)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString());
		}

		internal static void Reload()
		{
			sValues = null;
		}

		private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }

		private static string Unescape(string s)
		{
			StringBuilder sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] == '\\' && i + 1 < s.Length)
				{
					char c = s[++i];
					sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c);
				}
				else
				{
					sb.Append(s[i]);
				}
			}
			return sb.ToString();
		}
	}
}
