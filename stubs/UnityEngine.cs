// Stand-in for the Unity engine, which no registry serves: the members the scripts and the example
// call, and Engine, the engine's own frame loop. No renderer, no real physics.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3 (0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3 (0, 0, 1); } }
		public float magnitude { get { return (float)Math.Sqrt (Dot (this, this)); } }
		/// <summary>
		/// A zero vector gives NaN parts here; Unity returns the zero vector.
		/// </summary>
		public Vector3 normalized { get { return this * (1 / magnitude); } }
		public static float Dot (Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross (Vector3 a, Vector3 b) { return new Vector3 (a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return a + b * -1; }
		public static Vector3 operator * (Vector3 a, float d) { return new Vector3 (a.x * d, a.y * d, a.z * d); }
		public static Vector3 operator * (float d, Vector3 a) { return a * d; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion (float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion (0, 0, 0, 1); } }
		static Quaternion Axis (Vector3 axis, float degrees)
		{
			Vector3 v = axis * (float)Math.Sin (degrees * Math.PI / 360);
			return new Quaternion (v.x, v.y, v.z, (float)Math.Cos (degrees * Math.PI / 360));
		}
		// Unity's order: about z, then x, then y.
		public static Quaternion Euler (float x, float y, float z)
		{
			return Axis (Vector3.up, y) * Axis (new Vector3 (1, 0, 0), x) * Axis (Vector3.forward, z);
		}
		public static Quaternion LookRotation (Vector3 f)
		{
			double flat = Math.Sqrt (f.x * f.x + f.z * f.z);
			return Euler ((float)(-Math.Atan2 (f.y, flat) * 180 / Math.PI), (float)(Math.Atan2 (f.x, f.z) * 180 / Math.PI), 0);
		}
		public static Quaternion operator * (Quaternion a, Quaternion b)
		{
			return new Quaternion (a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Vector3 u = new Vector3 (q.x, q.y, q.z);
			Vector3 t = 2 * Vector3.Cross (u, v);
			return v + q.w * t + Vector3.Cross (u, t);
		}
	}

	public struct Color
	{
		public static Color green;
	}

	public class Object
	{
		public virtual string name { get; set; }

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			// The clone gets no tag and no children, is active even when the original is not, and
			// keeps references to the original's objects; Unity copies all of these and remaps
			// such references into the clone.
			GameObject prefab = (GameObject)original;
			GameObject copy = new GameObject (prefab.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			foreach (Component c in prefab.components)
			{
				if (c is Transform) continue;
				Component n = copy.AddComponent (c.GetType ());
				for (Type t = c.GetType (); t != typeof (MonoBehaviour) && t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue (n, f.GetValue (c));
			}
			return copy;
		}

		public static T[] FindObjectsOfType<T> () where T : class
		{
			List<T> found = new List<T> ();
			foreach (GameObject o in Engine.objects)
				if (o.activeSelf) foreach (Component c in o.components) if (c is T) found.Add (c as T);
			return found.ToArray ();
		}
	}

	public class GameObject : Object
	{
		public List<Component> components = new List<Component> ();
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;

		public GameObject (string name)
		{
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}
		public Component AddComponent (Type type)
		{
			Component c = (Component)Activator.CreateInstance (type);
			c.gameObject = this;
			components.Add (c);
			return c;
		}
		public T AddComponent<T> () where T : Component { return (T)AddComponent (typeof (T)); }
		public T GetComponent<T> () where T : class { return components.Find (c => c is T) as T; }
		public void SetActive (bool value) { activeSelf = value; }
		public static GameObject Find (string name) { return Engine.objects.Find (o => o.activeSelf && o.name == name); }
		public static GameObject FindWithTag (string tag) { return Engine.objects.Find (o => o.activeSelf && o.tag == tag); }

		public void SendMessage (string methodName)
		{
			bool received = false;
			foreach (Component c in components.ToArray ())
				received |= c is MonoBehaviour && Engine.Call (c, methodName);
			// A missing receiver throws here; Unity only logs an error and goes on.
			if (!received) throw new MissingMethodException ("SendMessage " + methodName + " has no receiver!");
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T> () where T : class { return gameObject.GetComponent<T> (); }
		public void SendMessage (string methodName) { gameObject.SendMessage (methodName); }
	}

	public class MonoBehaviour : Component
	{
		public bool enabled = true;
		internal bool started;
	}

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public List<Transform> children = new List<Transform> ();
		Transform parentTransform;
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		/// <summary>
		/// Children keep their own world position rather than following the parent, and an old
		/// parent keeps the child in its list; Unity moves children with their parent and unparents
		/// on null, which throws here.
		/// </summary>
		public Transform parent { get { return parentTransform; } set { parentTransform = value; value.children.Add (this); } }
		public Transform FindChild (string name) { return children.Find (c => c.name == name); }
		public void Rotate (float x, float y, float z) { rotation = rotation * Quaternion.Euler (x, y, z); }
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public static class Time
	{
		/// <summary>
		/// Fixed for every call; in Unity only FixedUpdate sees this default step, while Update
		/// gets the measured frame time.
		/// </summary>
		public static float deltaTime = 0.02f;
	}

	public static class Debug
	{
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine ("Error: " + message); }
	}

	public static class Gizmos
	{
		public static Color color;
		public static void DrawWireSphere (Vector3 center, float radius) { }
	}

	public static class Application
	{
		public static bool isPlaying = true;
	}

	public static class Random
	{
		static System.Random random = new System.Random ();
		public static int Range (int min, int max) { return random.Next (min, max); }
	}

	public static class Input
	{
		public static Dictionary<string, float> axes = new Dictionary<string, float> ();
		/// <summary>
		/// An unknown axis gives 0 here; Unity throws ArgumentException.
		/// </summary>
		public static float GetAxis (string axisName) { float value; axes.TryGetValue (axisName, out value); return value; }
	}

	public static class GUILayout
	{
		public static void Label (string text) { Console.WriteLine (text); }
	}

	public static class Resources
	{
		public static Dictionary<string, Object> prefabs = new Dictionary<string, Object> ();
		/// <summary>
		/// A missing path throws KeyNotFoundException here; Unity returns null.
		/// </summary>
		public static Object Load (string path) { return prefabs[path]; }
	}

	public static class Engine
	{
		public static List<GameObject> objects = new List<GameObject> ();
		public static Action onFrame, onQuit;

		public static void Clear ()
		{
			if (onQuit != null) onQuit ();
			onFrame = onQuit = null;
			objects.Clear ();
			Input.axes.Clear ();
		}

		public static void Play (float seconds)
		{
			for (int frame = (int)Math.Round (seconds / Time.deltaTime); frame > 0; frame--)
			{
				if (onFrame != null) onFrame ();
				CallAll ("Start");
				CallAll ("FixedUpdate");
				foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody> ())
					body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
				CallAll ("Update");
				CallAll ("LateUpdate");
				CallAll ("OnGUI");
			}
		}

		static void CallAll (string methodName)
		{
			foreach (MonoBehaviour b in Object.FindObjectsOfType<MonoBehaviour> ())
			{
				// Start once, before any other call.
				if (!b.enabled || (methodName == "Start") == b.started) continue;
				b.started = true;
				Call (b, methodName);
			}
		}

		internal static bool Call (Component c, string methodName)
		{
			MethodInfo m = c.GetType ().GetMethod (methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null) m.Invoke (c, null);
			return m != null;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}
}

namespace UnityEngine.SceneManagement
{
}
