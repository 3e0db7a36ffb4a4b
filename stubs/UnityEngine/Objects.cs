// Stand-in for the Unity engine (UnityEngine): the object model — objects, game objects, components,
// transforms, and the renderer, mesh, material, audio, particle and camera components kept as plain data.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Imitates Unity's object model as plain data: objects, game objects holding a list of
	/// components whose first entry is the Transform, and renderer, mesh, audio, particle, camera
	/// and GUI skin types. Destroy only queues an object with PlayerLoop, which marks it destroyed
	/// at the end of the frame; the equality operators then treat it as null. Components are
	/// created by reflection, and a MonoBehaviour added to an object that is not a prefab template
	/// gets Awake at once.
	/// </summary>
	public class Object
	{
		internal bool mbDestroyed;

		public static void Destroy(Object obj)
		{
			if (obj != null)
			{
				PlayerLoop.DestroyLater(obj);
			}
		}

		// Destroys the object once t seconds of game time have passed.
		public static void Destroy(Object obj, float t)
		{
			if (obj != null)
			{
				PlayerLoop.DestroyAt(obj, Time.time + t);
			}
		}

		/// <summary>
		/// Only a prefab GameObject loaded from a .prefab file can be copied here, and the copy is
		/// built from the component names the prefab file lists; Unity's Instantiate copies any
		/// Object, components and all.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject template = original as GameObject;
			if (template == null)
			{
				throw new ArgumentException("Instantiate: only prefab GameObjects can be instantiated here");
			}
			return template.Clone();
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject go = Instantiate(original) as GameObject;
			go.transform.position = position;
			go.transform.rotation = rotation;
			return go;
		}

		// As in Unity, a destroyed object compares equal to null.
		public static implicit operator bool(Object obj) { return !ReferenceEquals(obj, null) && !obj.mbDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool aNull = ReferenceEquals(a, null) || a.mbDestroyed, bNull = ReferenceEquals(b, null) || b.mbDestroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }
	}

	public class GameObject : Object
	{
		internal readonly List<Component> mComponents = new List<Component>();
		internal string[] mPrefabComponents;
		internal bool mbActive = true;
		public string name;

		// Creates an object in the running scene with a Transform; further components are added with AddComponent.
		public GameObject(string name)
		{
			this.name = name;
			AttachComponent(new Transform());
			PlayerLoop.Register(this);
		}

		// A prefab template: not part of any scene; Instantiate builds the listed components.
		internal GameObject(string name, string[] componentNames)
		{
			this.name = name;
			mPrefabComponents = componentNames;
			AttachComponent(new Transform());
		}

		public Transform transform { get { return (Transform)mComponents[0]; } }

		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public void SetActiveRecursively(bool state)
		{
			mbActive = state;
			foreach (Transform child in transform.mChildren)
			{
				child.gameObject.SetActiveRecursively(state);
			}
		}

		internal GameObject Clone()
		{
			GameObject go = new GameObject(name);
			foreach (string className in mPrefabComponents)
			{
				go.AddSerializedComponent(className);
			}
			return go;
		}

		private void AttachComponent(Component c)
		{
			c.mGameObject = this;
			mComponents.Add(c);
		}

		public Component AddComponent(Type type)
		{
			return AddComponent(type, false);
		}

		// A component saved in a scene or prefab: as Unity's serializer does, its public fields of [Serializable]
		// classes are created before Awake.
		internal Component AddSerializedComponent(string className)
		{
			Type type = PlayerLoop.FindComponentType(className);
			if (type == null)
			{
				throw new ArgumentException("No script class named " + className);
			}
			return AddComponent(type, true);
		}

		private Component AddComponent(Type type, bool serialized)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			if (serialized)
			{
				foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public))
				{
					Type ft = f.FieldType;
					if (f.GetValue(c) == null && ft.IsClass && !ft.IsAbstract && Attribute.IsDefined(ft, typeof(SerializableAttribute)) && ft.GetConstructor(Type.EmptyTypes) != null
						&& !typeof(Object).IsAssignableFrom(ft) && ft != typeof(string))
					{
						f.SetValue(c, Activator.CreateInstance(ft));
					}
				}
			}
			AttachComponent(c);
			if (c is MonoBehaviour && mPrefabComponents == null)
			{
				PlayerLoop.Awake((MonoBehaviour)c);
			}
			return c;
		}

		public Component AddComponent(string className)
		{
			Type type = PlayerLoop.FindComponentType(className);
			if (type == null)
			{
				Debug.LogError("AddComponent: no script class named " + className);
				return null;
			}
			return AddComponent(type);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>() where T : Component
		{
			foreach (Component c in mComponents)
			{
				if (c is T && !c.mbDestroyed)
				{
					return (T)c;
				}
			}
			return null;
		}

		public Component GetComponent(string className)
		{
			foreach (Component c in mComponents)
			{
				if (c.GetType().Name == className && !c.mbDestroyed)
				{
					return c;
				}
			}
			return null;
		}

		public T GetComponentInChildren<T>() where T : Component
		{
			T found = GetComponent<T>();
			for (int i = 0; found == null && i < transform.mChildren.Count; i++)
			{
				found = transform.mChildren[i].gameObject.GetComponentInChildren<T>();
			}
			return found;
		}

		internal IEnumerable<Component> Components { get { return mComponents.ToArray(); } }
	}

	public class Component : Object
	{
		internal GameObject mGameObject;

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject.transform; } }
		public Renderer renderer { get { return mGameObject.renderer; } }
		public T GetComponent<T>() where T : Component { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(string className) { return mGameObject.GetComponent(className); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool mbStarted;
		internal int mnGUIDepth;
		internal readonly List<IEnumerator> mCoroutines = new List<IEnumerator>();

		public static void print(object message)
		{
			Debug.Log(message == null ? "Null" : message.ToString());
		}

		// Runs the coroutine to its first yield now, and on from there once a frame (an AsyncOperation waits until done).
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				mCoroutines.Add(routine);
			}
			return new Coroutine();
		}

		internal void StepCoroutines()
		{
			foreach (IEnumerator routine in mCoroutines.ToArray())
			{
				AsyncOperation op = routine.Current as AsyncOperation;
				if (op != null && !op.isDone)
				{
					continue;
				}
				if (!routine.MoveNext())
				{
					mCoroutines.Remove(routine);
				}
			}
		}
	}

	public sealed class Coroutine
	{
	}

	public class Transform : Component
	{
		internal readonly List<Transform> mChildren = new List<Transform>();
		private Transform mParent;
		private Vector3 mLocalPosition;
		public Vector3 localScale = Vector3.one;
		public Quaternion rotation = Quaternion.identity;

		public Vector3 localPosition
		{
			get { return mLocalPosition; }
			set { mLocalPosition = value; }
		}

		/// <summary>
		/// World position here is only the sum of the local positions up the parent chain; unlike
		/// Unity, parent rotation and scale do not move a child.
		/// </summary>
		public Vector3 position
		{
			get { return mParent == null ? mLocalPosition : mParent.position + mLocalPosition; }
			set { mLocalPosition = mParent == null ? value : value - mParent.position; }
		}

		public Transform parent
		{
			get { return mParent; }
			set
			{
				Vector3 world = position;
				if (mParent != null)
				{
					mParent.mChildren.Remove(this);
				}
				mParent = value;
				if (mParent != null)
				{
					mParent.mChildren.Add(this);
				}
				position = world;
			}
		}

		public int childCount { get { return mChildren.Count; } }
		public int GetChildCount() { return mChildren.Count; }
		public Transform GetChild(int index) { return mChildren[index]; }

		internal Vector3 lossyScale
		{
			get
			{
				Vector3 s = localScale;
				for (Transform p = mParent; p != null; p = p.mParent)
				{
					s = new Vector3(s.x * p.localScale.x, s.y * p.localScale.y, s.z * p.localScale.z);
				}
				return s;
			}
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		private Material[] mMaterials = new Material[] { new Material() };
		public Material[] materials { get { return mMaterials; } set { mMaterials = value; } }
		/// <summary>
		/// This gives the shared first material itself; Unity's renderer.material hands back a
		/// per-renderer copy.
		/// </summary>
		public Material material { get { return mMaterials[0]; } }
	}

	public class MeshRenderer : Renderer
	{
	}

	public class MeshFilter : Component
	{
		// A unit quad centred on the origin, the plane that the game's sprite prefabs carry.
		public Mesh mesh = new Mesh();
	}

	public class Mesh : Object
	{
		public Vector3[] vertices = new Vector3[]
		{
			new Vector3(0.5f, -0.5f, 0), new Vector3(-0.5f, -0.5f, 0), new Vector3(0.5f, 0.5f, 0), new Vector3(-0.5f, 0.5f, 0)
		};
		public Vector2[] uv = new Vector2[] { new Vector2(1, 0), new Vector2(0, 0), new Vector2(1, 1), new Vector2(0, 1) };
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Texture mainTexture;
		public Shader shader;
	}

	public class Shader : Object
	{
		public string name;
		public bool isSupported { get { return true; } }

		/// <summary>
		/// Any name gives a new shader, and isSupported is always true; Unity's Shader.Find gives
		/// null for a shader it does not have.
		/// </summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	public class Texture : Object
	{
		public string name;
		public int width;
		public int height;
	}

	public class Texture2D : Texture
	{
	}

	public class TextAsset : Object
	{
		public string text;
		public string name;
	}

	public class AudioClip : Object
	{
		public string name;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float time;
		public bool isPlaying;
		/// <summary>
		/// Playing only sets the flag: time never advances and isPlaying stays true until Pause or
		/// Stop, whereas in Unity isPlaying is read-only and turns false when a non-looping clip
		/// ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Pause() { isPlaying = false; }
		public void Stop() { isPlaying = false; time = 0; }
	}

	public class ParticleEmitter : Component
	{
		public float minSize;
		public float maxSize;
	}

	// Particles are not rendered here: a particle system plays for its duration of simulated time, then stops.
	public class ParticleSystem : Component
	{
		public float startSize = 1;
		public float duration = 1;
		private float mfStartTime = -1;
		private ParticleEmitter mEmitter = new ParticleEmitter();

		public ParticleEmitter particleEmitter { get { return mEmitter; } }

		public bool isPlaying
		{
			get
			{
				// The clock starts at the first query of isPlaying, not at creation or at a Play
				// call as in Unity.
				if (mfStartTime < 0)
				{
					mfStartTime = Time.time;
				}
				return Time.time - mfStartTime < duration;
			}
		}

		public bool IsAlive() { return isPlaying; }
	}

	public class Camera : Behaviour
	{
		/// <summary>
		/// Unity's default orthographicSize is 5; here it is half the screen height, 320, so one
		/// world unit maps to one pixel.
		/// </summary>
		public float orthographicSize = Screen.height / 2;
		public Shader replacementShader;

		public static Camera main { get { return PlayerLoop.FindMainCamera(); } }

		/// <summary>
		/// Both conversions treat the camera as orthographic and unrotated, using only its
		/// position; Unity also applies rotation and the perspective projection.
		/// </summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			float k = Screen.height / (2 * orthographicSize);
			Vector3 c = transform.position;
			return new Vector3((p.x - c.x) * k + Screen.width / 2f, (p.y - c.y) * k + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			float k = 2 * orthographicSize / Screen.height;
			Vector3 c = transform.position;
			return new Vector3((p.x - Screen.width / 2f) * k + c.x, (p.y - Screen.height / 2f) * k + c.y, p.z + c.z);
		}

		/// <summary>
		/// The replacement tag is ignored.
		/// </summary>
		public void SetReplacementShader(Shader shader, string replacementTag) { replacementShader = shader; }
		public void ResetReplacementShader() { replacementShader = null; }
	}

	public class AsyncOperation
	{
		internal bool mbDone;
		internal float mfProgress;
		public bool isDone { get { return mbDone; } }
		public float progress { get { return mfProgress; } }
	}

	public sealed class GUISettings
	{
		public Color cursorColor = Color.white;
		public Color selectionColor = new Color(0.5f, 0.5f, 1, 1);
	}

	public sealed class GUIStyle
	{
		public string name;
		public GUIStyle() { }
		public GUIStyle(string name) { this.name = name; }
	}

	public sealed class GUISkin : Object
	{
		internal readonly Dictionary<string, GUIStyle> mStyles = new Dictionary<string, GUIStyle>(StringComparer.OrdinalIgnoreCase);
		public string name;
		public GUISettings settings = new GUISettings();

		public GUIStyle GetStyle(string styleName)
		{
			GUIStyle style;
			if (!mStyles.TryGetValue(styleName, out style))
			{
				Debug.LogWarning("Unable to find style '" + styleName + "' in skin '" + name + "'");
				style = new GUIStyle(styleName);
			}
			return style;
		}
	}

	// The phone's Java classes: there is no Java here, so these keep their names and answer nothing.
	public class AndroidJavaObject : IDisposable
	{
		public string className;
		public AndroidJavaObject(string className) { this.className = className; }
		public readonly List<string> mlCalls = new List<string>();

		// A Java object field is another plain object; other fields and calls answer nothing.
		public T GetStatic<T>(string fieldName)
		{
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(className + "." + fieldName) : default(T);
		}

		public void Call(string methodName, params object[] args) { mlCalls.Add(methodName); }
		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}

	public static class Handheld
	{
		public static int vibrateCount;
		public static void Vibrate() { vibrateCount++; }
	}

	public static class RenderSettings
	{
		public static Color ambientLight = Color.white;
	}
}
