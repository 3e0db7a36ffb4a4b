// Stand-in for the Unity engine (UnityEngine): the player loop that the host program (stubs/UnityPlayer) drives —
// scenes built from the scene table it hands in, the per-frame order of Unity 4 (Start, Update, coroutines, OnGUI
// passes by GUI.depth, Destroy at the end of the frame), simulated time and the input it feeds in.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Plays the part of Unity's engine loop for a host program: it builds scenes from a table of
	/// component class names, then runs each frame by completing pending asynchronous operations,
	/// loading any requested scene, applying queued input, advancing simulated time and calling
	/// Start, Update, coroutines and the OnGUI passes. Objects queued for destruction are destroyed
	/// at the end of the frame, and a quit request raises OnApplicationQuit after that. Messages
	/// are found by reflection and cached per type, and exceptions from them are collected in
	/// Errors.
	/// </summary>
	public static class PlayerLoop
	{
		// One frame's input, fed in by the host.
		public sealed class InputStep
		{
			public Vector2 mousePosition;
			public EventType mouseEvent = EventType.Ignore;
			public KeyCode keyDown = KeyCode.None;
		}

		// Scene index -> the scene's objects, each given by the class names of its components (the scene also gets a camera).
		public static Dictionary<int, string[][]> Scenes = new Dictionary<int, string[][]>();
		public static string ResourcesPath = Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string DataPath = Path.Combine(AppContext.BaseDirectory, "PlayerData");
		public static string DeviceId = "device-0001";
		public static bool IsEditor;
		public static float FrameTime = 1.0f / 30.0f;
		public static TextWriter LogWriter = Console.Out;
		public static readonly List<string> Errors = new List<string>();
		public static int LoadedScene = -1;
		public static bool IsQuit;
		public static int FrameCount;

		private static readonly List<GameObject> sObjects = new List<GameObject>();
		private static readonly List<Object> sToDestroy = new List<Object>();
		private static readonly Dictionary<Object, float> sDestroyTimes = new Dictionary<Object, float>();
		private static readonly Queue<InputStep> sInput = new Queue<InputStep>();
		private static readonly Dictionary<Type, Dictionary<string, MethodInfo>> sMessages = new Dictionary<Type, Dictionary<string, MethodInfo>>();
		private static readonly Dictionary<string, Type> sComponentTypes = new Dictionary<string, Type>();
		private static readonly List<AsyncOperation> sPendingOps = new List<AsyncOperation>();
		private static int mnPendingScene = -1;
		private static AsyncOperation mPendingSceneOp;
		private static bool mbQuitRequested;

		public static IList<GameObject> Objects { get { return sObjects; } }
		public static bool HasPendingInput { get { return sInput.Count > 0; } }

		// Clears every scene object, the input and the time, so that a new run starts from nothing (loaded assets stay).
		public static void Reset()
		{
			sObjects.Clear();
			sToDestroy.Clear();
			sDestroyTimes.Clear();
			sInput.Clear();
			sPendingOps.Clear();
			Errors.Clear();
			mnPendingScene = -1;
			mPendingSceneOp = null;
			LoadedScene = -1;
			mbQuitRequested = false;
			IsQuit = false;
			FrameCount = 0;
			Time.Reset();
			Random.InitState(1);
			Input.Reset();
			GUI.Reset();
			PlayerPrefs.Reload();
		}

		public static void LoadScene(int index)
		{
			foreach (GameObject go in sObjects.ToArray())
			{
				DestroyNow(go);
			}
			sObjects.Clear();
			string[][] objects;
			if (!Scenes.TryGetValue(index, out objects))
			{
				throw new ArgumentException("No scene with index " + index + " in the scene table");
			}
			LoadedScene = index;
			// Every scene gets a fresh camera at z = -10 here; in Unity cameras come only from the
			// scene's own objects.
			GameObject camera = new GameObject("Main Camera");
			camera.AddComponent<Camera>();
			camera.transform.position = new Vector3(0, 0, -10);
			foreach (string[] components in objects)
			{
				GameObject go = new GameObject(components[0]);
				foreach (string name in components)
				{
					go.AddSerializedComponent(name);
				}
			}
		}

		public static void Enqueue(InputStep step)
		{
			sInput.Enqueue(step);
		}

		public static void RunFrame()
		{
			if (IsQuit)
			{
				return;
			}
			// Any operation requested during a frame is done at the start of the next frame; in
			// Unity an asynchronous load or unload can take several frames.
			foreach (AsyncOperation op in sPendingOps.ToArray())
			{
				op.mbDone = true;
				op.mfProgress = 1;
			}
			sPendingOps.Clear();
			if (mnPendingScene >= 0)
			{
				int index = mnPendingScene;
				AsyncOperation op = mPendingSceneOp;
				mnPendingScene = -1;
				mPendingSceneOp = null;
				LoadScene(index);
				if (op != null)
				{
					op.mbDone = true;
					op.mfProgress = 1;
				}
			}

			InputStep step = sInput.Count > 0 ? sInput.Dequeue() : new InputStep { mousePosition = Input.sGuiMouse };
			Input.Apply(step);
			// Time moves by the fixed FrameTime each frame, 1/30 s by default, whatever real time
			// passes; Unity uses measured frame time.
			Time.Advance(FrameTime);
			FrameCount++;

			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!mb.mbStarted)
				{
					mb.mbStarted = true;
					// A Start that returns IEnumerator is called, but the enumerator it returns is
					// not run as a coroutine, as Unity would run it.
					Invoke(mb, "Start");
				}
			}
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (mb.mbStarted && !mb.mbDestroyed)
				{
					Invoke(mb, "Update");
				}
			}
			foreach (MonoBehaviour mb in LiveBehaviours())
			{
				if (!mb.mbDestroyed)
				{
					mb.StepCoroutines();
				}
			}

			GUI.BeginFrame();
			if (step.mouseEvent != EventType.Ignore)
			{
				GUIPass(EventType.Layout, step);
				GUIPass(step.mouseEvent, step);
			}
			if (step.keyDown != KeyCode.None)
			{
				GUIPass(EventType.Layout, step);
				GUIPass(EventType.KeyDown, step);
			}
			GUIPass(EventType.Layout, step);
			GUIPass(EventType.Repaint, step);
			GUI.EndFrame();

			foreach (KeyValuePair<Object, float> due in new List<KeyValuePair<Object, float>>(sDestroyTimes))
			{
				if (due.Value <= Time.time)
				{
					sDestroyTimes.Remove(due.Key);
					DestroyLater(due.Key);
				}
			}
			while (sToDestroy.Count > 0)
			{
				Object[] batch = sToDestroy.ToArray();
				sToDestroy.Clear();
				foreach (Object obj in batch)
				{
					DestroyNow(obj);
				}
			}
			if (mbQuitRequested)
			{
				foreach (MonoBehaviour mb in LiveBehaviours())
				{
					Invoke(mb, "OnApplicationQuit");
				}
				IsQuit = true;
			}
		}

		private static void GUIPass(EventType type, InputStep step)
		{
			List<MonoBehaviour> list = LiveBehaviours().Where(mb => mb.mbStarted && HasMessage(mb, "OnGUI")).ToList();
			// Events go to the front first (lowest depth); the repaint draws the back first so the front ends on top.
			List<MonoBehaviour> ordered = type == EventType.Repaint
				? list.OrderByDescending(mb => mb.mnGUIDepth).ToList()
				: list.OrderBy(mb => mb.mnGUIDepth).ToList();
			foreach (MonoBehaviour mb in ordered)
			{
				if (mb.mbDestroyed || !mb.enabled)
				{
					continue;
				}
				Event.Set(type, step.mousePosition, step.keyDown);
				GUI.BeginBehaviour(mb.mnGUIDepth);
				Invoke(mb, "OnGUI");
				mb.mnGUIDepth = GUI.depth;
			}
		}

		private static List<MonoBehaviour> LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in sObjects.ToArray())
			{
				if (go.mbDestroyed || !go.mbActive)
				{
					continue;
				}
				foreach (Component c in go.Components)
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb != null && !mb.mbDestroyed && mb.enabled)
					{
						list.Add(mb);
					}
				}
			}
			return list;
		}

		internal static void Register(GameObject go)
		{
			sObjects.Add(go);
		}

		internal static void Awake(MonoBehaviour mb)
		{
			Invoke(mb, "Awake");
		}

		internal static void DestroyLater(Object obj)
		{
			if (!sToDestroy.Contains(obj))
			{
				sToDestroy.Add(obj);
			}
		}

		internal static void DestroyAt(Object obj, float time)
		{
			sDestroyTimes[obj] = time;
		}

		private static void DestroyNow(Object obj)
		{
			if (obj.mbDestroyed)
			{
				return;
			}
			GameObject go = obj as GameObject;
			if (go != null)
			{
				foreach (Transform child in go.transform.mChildren.ToArray())
				{
					DestroyNow(child.gameObject);
				}
				foreach (Component c in go.Components)
				{
					DestroyNow(c);
				}
				go.mbDestroyed = true;
				if (go.transform.parent != null)
				{
					go.transform.parent = null;
				}
				sObjects.Remove(go);
				return;
			}
			obj.mbDestroyed = true;
			MonoBehaviour mb = obj as MonoBehaviour;
			if (!ReferenceEquals(mb, null))
			{
				Invoke(mb, "OnDestroy");
			}
		}

		// As in Unity, the player quits once the frame is over: OnApplicationQuit goes out after the frame's last call.
		internal static void Quit()
		{
			mbQuitRequested = true;
		}

		internal static AsyncOperation RequestScene(int index)
		{
			mnPendingScene = index;
			mPendingSceneOp = new AsyncOperation();
			return mPendingSceneOp;
		}

		internal static AsyncOperation NextFrameOperation()
		{
			AsyncOperation op = new AsyncOperation();
			sPendingOps.Add(op);
			return op;
		}

		internal static Camera FindMainCamera()
		{
			foreach (GameObject go in sObjects)
			{
				Camera cam = go.mbActive ? go.GetComponent<Camera>() : null;
				if (cam != null && cam.enabled)
				{
					return cam;
				}
			}
			return null;
		}

		// A script class by its name, in the engine or any loaded assembly (the game's scripts first).
		internal static Type FindComponentType(string className)
		{
			Type found;
			if (sComponentTypes.TryGetValue(className, out found))
			{
				return found;
			}
			foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
			{
				Type[] types;
				try
				{
					types = asm.GetTypes();
				}
				catch (ReflectionTypeLoadException e)
				{
					types = e.Types.Where(t => t != null).ToArray();
				}
				foreach (Type t in types)
				{
					if (t.Name == className && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract)
					{
						if (found == null || string.IsNullOrEmpty(t.Namespace))
						{
							found = t;
						}
					}
				}
			}
			if (found != null)
			{
				sComponentTypes[className] = found;
			}
			return found;
		}

		private static bool HasMessage(MonoBehaviour mb, string name)
		{
			return FindMessage(mb.GetType(), name) != null;
		}

		private static MethodInfo FindMessage(Type type, string name)
		{
			Dictionary<string, MethodInfo> methods;
			if (!sMessages.TryGetValue(type, out methods))
			{
				methods = new Dictionary<string, MethodInfo>();
				sMessages[type] = methods;
			}
			MethodInfo m;
			if (!methods.TryGetValue(name, out m))
			{
				for (Type t = type; t != null && m == null && t != typeof(MonoBehaviour); t = t.BaseType)
				{
					m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
						null, Type.EmptyTypes, null);
				}
				methods[name] = m;
			}
			return m;
		}

		private static void Invoke(MonoBehaviour mb, string name)
		{
			MethodInfo m = FindMessage(mb.GetType(), name);
			if (m == null)
			{
				return;
			}
			try
			{
				m.Invoke(mb, null);
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				string text = inner.GetType().Name + ": " + inner.Message + " (" + mb.GetType().Name + "." + name + ")\n" + inner.StackTrace;
				Errors.Add(text);
				Debug.LogError(text);
			}
		}

		// Every sprite object a camera would draw: its texture, its texture coordinates and its rectangle in GUI
		// coordinates (top left origin), from the mesh, the transform and the main camera.
		public static List<KeyValuePair<Material, Rect[]>> VisibleSprites()
		{
			List<KeyValuePair<Material, Rect[]>> list = new List<KeyValuePair<Material, Rect[]>>();
			Camera cam = FindMainCamera();
			if (cam == null)
			{
				return list;
			}
			foreach (GameObject go in sObjects)
			{
				if (go.mbDestroyed || !go.mbActive)
				{
					continue;
				}
				MeshRenderer mr = go.GetComponent<MeshRenderer>();
				MeshFilter mf = go.GetComponent<MeshFilter>();
				if (mr == null || mf == null || !mr.enabled || mr.materials.Length == 0 || mr.materials[0].mainTexture == null
					|| mr.materials[0].color.a <= 0.01f)
				{
					continue;
				}
				Vector3 scale = go.transform.lossyScale, pos = go.transform.position;
				float minX = float.MaxValue, minY = float.MaxValue, maxX = float.MinValue, maxY = float.MinValue;
				foreach (Vector3 v in mf.mesh.vertices)
				{
					Vector3 s = cam.WorldToScreenPoint(new Vector3(pos.x + v.x * scale.x, pos.y + v.y * scale.y, pos.z));
					minX = Math.Min(minX, s.x); maxX = Math.Max(maxX, s.x);
					minY = Math.Min(minY, s.y); maxY = Math.Max(maxY, s.y);
				}
				float u0 = float.MaxValue, v0 = float.MaxValue, u1 = float.MinValue, v1 = float.MinValue;
				foreach (Vector2 uv in mf.mesh.uv)
				{
					u0 = Math.Min(u0, uv.x); u1 = Math.Max(u1, uv.x);
					v0 = Math.Min(v0, uv.y); v1 = Math.Max(v1, uv.y);
				}
				Rect screen = new Rect(minX, Screen.height - maxY, maxX - minX, maxY - minY);
				if (screen.x + screen.width < 0 || screen.y + screen.height < 0 || screen.x > Screen.width || screen.y > Screen.height)
				{
					continue;
				}
				list.Add(new KeyValuePair<Material, Rect[]>(mr.materials[0], new Rect[] { screen, new Rect(u0, v0, u1 - u0, v1 - v0) }));
			}
			return list;
		}
	}
}
