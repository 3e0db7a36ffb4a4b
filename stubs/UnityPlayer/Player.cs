// The start: stands in for the Unity player that hosts the game on the phone. It holds the scene table, writes the
// settings (server address, platform, device id, data folder) before the first scene loads, runs frames, feeds in
// the player's taps, drags, typing and keys, and lists what the last frame showed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace UnityPlayer
{
	public sealed class Settings
	{
		public string Host = "127.0.0.1";
		public int Port = 10200;
		public string Platform;          // None, 360SDK, UCSDK, MYSDK; null keeps the game's default
		public string DeviceId = "device-0001";
		public string DataPath = System.IO.Path.Combine(AppContext.BaseDirectory, "PlayerData");
		public string Scene = "0";       // a scene index, or a tool scene: UIEditMain, SpriteGroupPreview
	}

	public sealed class ScreenItem
	{
		public string Kind;              // text, image, sprite, box, button, field
		public string Name;              // the text, or the atlas group/element
		public Rect Rect;

		public float CenterX { get { return Rect.x + Rect.width / 2; } }
		public float CenterY { get { return Rect.y + Rect.height / 2; } }

		public override string ToString()
		{
			string name = Kind == "image" || Kind == "sprite" ? Name : "\"" + Name + "\"";
			return string.Format(CultureInfo.InvariantCulture, "{0} {1} at {2:0},{3:0} {4:0}x{5:0}", Kind, name,
				Rect.x, Rect.y, Rect.width, Rect.height);
		}
	}

	public static class Player
	{
		// Build index = (int)MGameDefines.MSceneIDs; each scene has a camera and these objects, each given by the class
		// names of its components. The login scene's loading bar is a screen-sized quad of its own.
		public static readonly Dictionary<int, string[][]> SceneTable = new Dictionary<int, string[][]>
		{
			{ 0, new[] { new[] { "LoginController" }, new[] { "LoadingBackground", "MeshFilter", "MeshRenderer" } } },
			{ 1, new[] { new[] { "CardMainSceneController" } } },
			{ 2, new[] { new[] { "CardQuestMapController" } } },
			{ 3, new[] { new[] { "ActionQuestMapController" } } },
			{ 4, new[] { new[] { "CardBattleController" } } },
			{ 5, new[] { new[] { "CardOperationController" } } },
			{ 6, new[] { new[] { "SocialController" } } },
			{ 7, new[] { new[] { "SeasonBattleContrller" } } },
			{ 8, new[] { new[] { "Tutorial0" } } },
			{ 9, new[] { new[] { "RandomBossSceneCtrl" } } },
			{ 10, new[] { new[] { "WinCardSceneCtrl" } } },
			{ 11, new[] { new[] { "BattleArrayCtrller" } } },
			{ 12, new[] { new[] { "StoryOn" } } },
		};

		// The tool scenes of the project (layout editor, sprite group preview), loaded only by name with --scene.
		public static readonly Dictionary<string, string[][]> ToolScenes = new Dictionary<string, string[][]>
		{
			{ "UIEditMain", new[] { new[] { "UIEditMain" } } },
			{ "SpriteGroupPreview", new[] { new[] { "SpriteGroupPreview" } } },
		};

		public static void Start(Settings settings)
		{
			PlayerLoop.Reset();
			PlayerLoop.Scenes = new Dictionary<int, string[][]>(SceneTable);
			PlayerLoop.DataPath = settings.DataPath;
			PlayerLoop.DeviceId = settings.DeviceId;
			PlayerLoop.IsEditor = ToolScenes.ContainsKey(settings.Scene);
			MSceneData.Instance.mIP = settings.Host;
			MSceneData.Instance.mPort = settings.Port;
			if (settings.Platform != null)
			{
				MLDB.Instance.mPlatform = (MLDB.EPlatformAPI)Enum.Parse(typeof(MLDB.EPlatformAPI), "EPlatformAPI_" + settings.Platform, true);
			}
			int index;
			if (!int.TryParse(settings.Scene, out index))
			{
				index = 100 + ToolScenes.Keys.ToList().IndexOf(settings.Scene);
				PlayerLoop.Scenes[index] = ToolScenes[settings.Scene];
			}
			PlayerLoop.LoadScene(index);
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !PlayerLoop.IsQuit; i++)
			{
				PlayerLoop.RunFrame();
				Thread.Sleep(1);
			}
		}

		private static void Feed(params PlayerLoop.InputStep[] steps)
		{
			foreach (PlayerLoop.InputStep step in steps)
			{
				PlayerLoop.Enqueue(step);
			}
			while (PlayerLoop.HasPendingInput && !PlayerLoop.IsQuit)
			{
				PlayerLoop.RunFrame();
				Thread.Sleep(1);
			}
			Frames(1);
		}

		private static PlayerLoop.InputStep Mouse(EventType type, float x, float y)
		{
			return new PlayerLoop.InputStep { mouseEvent = type, mousePosition = new Vector2(x, y) };
		}

		public static void Tap(float x, float y)
		{
			Feed(Mouse(EventType.MouseDown, x, y), Mouse(EventType.MouseUp, x, y));
		}

		// Press, move in steps of at most 8 pixels, release.
		public static void Drag(float x1, float y1, float x2, float y2)
		{
			List<PlayerLoop.InputStep> steps = new List<PlayerLoop.InputStep> { Mouse(EventType.MouseDown, x1, y1) };
			int n = Math.Max(1, (int)Math.Ceiling(Math.Max(Math.Abs(x2 - x1), Math.Abs(y2 - y1)) / 8));
			for (int i = 1; i <= n; i++)
			{
				steps.Add(Mouse(EventType.MouseDrag, x1 + (x2 - x1) * i / n, y1 + (y2 - y1) * i / n));
			}
			steps.Add(Mouse(EventType.MouseUp, x2, y2));
			Feed(steps.ToArray());
		}

		public static void Type(string text)
		{
			GUI.TypeText(text);
			Frames(1);
		}

		public static void Key(KeyCode key)
		{
			Feed(new PlayerLoop.InputStep { keyDown = key, mousePosition = new Vector2(Input.mousePosition.x, UnityEngine.Screen.height - Input.mousePosition.y) });
		}

		// Runs one command line of the player; returns what it prints.
		public static string Execute(string line)
		{
			string[] a = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			if (a.Length == 0)
			{
				return string.Empty;
			}
			switch (a[0])
			{
			case "tap":
				Tap(F(a[1]), F(a[2]));
				break;
			case "drag":
				Drag(F(a[1]), F(a[2]), F(a[3]), F(a[4]));
				break;
			case "type":
				Type(line.Trim().Length > 5 ? line.Trim().Substring(5) : string.Empty);
				break;
			case "key":
				Key(a[1] == "escape" ? KeyCode.Escape : KeyCode.None);
				break;
			case "wait":
				Frames(a.Length > 1 ? int.Parse(a[1]) : 30);
				break;
			case "screen":
				return string.Join("\n", Screen().Select(i => i.ToString())) + "\n";
			case "quit":
				Application.Quit();
				break;
			default:
				return "unknown command: " + a[0] + " (tap X Y, drag X1 Y1 X2 Y2, type TEXT, key escape, wait N, screen, quit)\n";
			}
			return string.Empty;
		}

		private static float F(string s)
		{
			return float.Parse(s, CultureInfo.InvariantCulture);
		}

		// What the last frame showed, back to front: sprites of the scene first, then the GUI (texts merged from their glyphs).
		public static List<ScreenItem> Screen()
		{
			Dictionary<string, List<KeyValuePair<Rect, string>>> names = GuiNames();
			List<ScreenItem> items = new List<ScreenItem>();
			foreach (KeyValuePair<Material, Rect[]> sprite in PlayerLoop.VisibleSprites())
			{
				items.Add(new ScreenItem { Kind = "sprite", Name = Lookup(names, sprite.Key.mainTexture, sprite.Value[1]) ?? sprite.Key.mainTexture.name, Rect = sprite.Value[0] });
			}
			ScreenItem text = null;
			float glyphRight = 0;
			foreach (GUIDrawCall call in GUI.LastFrame)
			{
				string name = call.kind == "texture" ? Lookup(names, call.texture, call.texCoords) : null;
				if (name != null && name.StartsWith("char:"))
				{
					string ch = name.Substring(5);
					bool sameLine = text != null && Math.Abs(call.rect.y + call.rect.height - (text.Rect.y + text.Rect.height)) < 6
						&& call.rect.x >= glyphRight - 2 && call.rect.x - glyphRight < 2 * call.rect.height;
					if (!sameLine)
					{
						text = new ScreenItem { Kind = "text", Name = string.Empty, Rect = call.rect };
						items.Add(text);
					}
					else if (call.rect.x - glyphRight > call.rect.height / 4)
					{
						text.Name += " ";
					}
					text.Name += ch;
					float top = Math.Min(text.Rect.y, call.rect.y);
					float bottom = Math.Max(text.Rect.y + text.Rect.height, call.rect.y + call.rect.height);
					text.Rect = new Rect(text.Rect.x, top, call.rect.x + call.rect.width - text.Rect.x, bottom - top);
					glyphRight = call.rect.x + call.rect.width;
					continue;
				}
				text = null;
				switch (call.kind)
				{
				case "texture":
					items.Add(new ScreenItem { Kind = "image", Name = name ?? call.texture.name, Rect = call.rect });
					break;
				case "textfield":
					items.Add(new ScreenItem { Kind = "field", Name = call.text, Rect = call.rect });
					break;
				default:
					if (!string.IsNullOrEmpty(call.text) || call.kind == "button")
					{
						items.Add(new ScreenItem { Kind = call.kind == "label" ? "text" : call.kind, Name = call.text, Rect = call.rect });
					}
					break;
				}
			}
			return items;
		}

		private static string Lookup(Dictionary<string, List<KeyValuePair<Rect, string>>> names, Texture tex, Rect uv)
		{
			List<KeyValuePair<Rect, string>> list;
			if (tex == null || !names.TryGetValue(tex.name, out list))
			{
				return null;
			}
			foreach (KeyValuePair<Rect, string> kv in list)
			{
				Rect r = kv.Key;
				if (Math.Abs(r.x - uv.x) < 1e-4 && Math.Abs(r.y - uv.y) < 1e-4 && Math.Abs(r.width - uv.width) < 1e-4 && Math.Abs(r.height - uv.height) < 1e-4)
				{
					return kv.Value;
				}
			}
			return null;
		}

		// The texture coordinates of every atlas element and font glyph, as MGUIManager parsed them from the resources.
		private static Dictionary<string, List<KeyValuePair<Rect, string>>> GuiNames()
		{
			Dictionary<string, List<KeyValuePair<Rect, string>>> names = new Dictionary<string, List<KeyValuePair<Rect, string>>>();
			MGUIManager gui = MGUIManager.Instance;
			foreach (DictionaryEntry group in Field<IDictionary>(gui, "mDictWindowRes"))
			{
				MGUIElements.MImageGroup g = (MGUIElements.MImageGroup)group.Value;
				foreach (KeyValuePair<string, MGUIElements.MImageElement> e in g.mDictElements)
				{
					Add(names, g.sTexPath, e.Value.texCoords, group.Key + "/" + e.Key);
				}
			}
			foreach (DictionaryEntry group in Field<IDictionary>(gui, "mDictImageFont"))
			{
				MGUIElements.MImageGroup g = (MGUIElements.MImageGroup)group.Value;
				foreach (KeyValuePair<string, MGUIElements.MImageElement> e in g.mDictElements)
				{
					Add(names, g.sTexPath, e.Value.texCoords, "char:" + e.Key);
				}
			}
			foreach (string font in new[] { "mDictTrueTypeFont", "mDictSkillFont" })
			{
				IDictionary paths = Field<IDictionary>(gui, font == "mDictSkillFont" ? "mDictSkillFontTexPath" : "mDictTrueTypeTexPath");
				foreach (DictionaryEntry ch in Field<IDictionary>(gui, font))
				{
					MGUIElements.MTrueTypeElement c = (MGUIElements.MTrueTypeElement)ch.Value;
					if (paths.Contains(c.textureId))
					{
						Add(names, (string)paths[c.textureId], c.texCoords, "char:" + (char)c.charId);
					}
				}
			}
			return names;
		}

		private static void Add(Dictionary<string, List<KeyValuePair<Rect, string>>> names, string texPath, Rect uv, string name)
		{
			Texture tex = Resources.Load(texPath) as Texture;
			if (tex == null)
			{
				return;
			}
			List<KeyValuePair<Rect, string>> list;
			if (!names.TryGetValue(tex.name, out list))
			{
				names[tex.name] = list = new List<KeyValuePair<Rect, string>>();
			}
			list.Add(new KeyValuePair<Rect, string>(uv, name));
		}

		private static T Field<T>(object obj, string name)
		{
			return (T)obj.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(obj);
		}
	}
}
