// Stand-in for the Unity engine: only the members that src/ calls and those the host in example/
// needs to build scenes and hand events in. There is no renderer, physics or sound device; Engine
// runs the frame loop the way Unity's player runs it for these scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		// a copy of the object with its children and their components; fields that point inside
		// the copied tree point at the copies, as in Unity
		public static GameObject Instantiate (GameObject original)
		{
			var copies = new Dictionary<object, object> ();
			GameObject copy = Copy (original, null, copies);
			foreach (MonoBehaviour script in copies.Values.OfType<MonoBehaviour> ()) {
				for (Type type = script.GetType (); type != typeof (MonoBehaviour); type = type.BaseType) {
					foreach (FieldInfo field in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = field.GetValue (script);
						if (value != null && copies.TryGetValue (value, out object mapped))
							field.SetValue (script, mapped);
					}
				}
			}
			return copy;
		}

		static GameObject Copy (GameObject original, Transform parent, Dictionary<object, object> copies)
		{
			var copy = new GameObject (original.name) { tag = original.tag };
			copy.SetActive (original.activeSelf);
			copy.transform.parent = parent;
			copy.transform.position = original.transform.position;
			copy.transform.rotation = original.transform.rotation;
			copy.transform.localScale = original.transform.localScale;
			copies[original] = copy;
			copies[original.transform] = copy.transform;
			foreach (Component component in original.components)
				copies[component] = copy.Attach (component.Copy ());
			foreach (Transform child in original.transform.children)
				Copy (child.gameObject, copy.transform, copies);
			return copy;
		}

		public static void Destroy (Object obj, float t = 0)
		{
			// Only a GameObject is accepted. A component passed here fails the cast, unlike Unity,
			// where Destroy on a component removes just that component.
			Engine.timers.Add (new Timer { target = (GameObject) obj, left = t });
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public readonly Transform transform = new Transform ();
		internal readonly List<Component> components = new List<Component> ();
		internal bool destroyed;

		public GameObject (string name)
		{
			this.name = name;
			transform.gameObject = this;
			Engine.objects.Add (this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive (bool value) => activeSelf = value;

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		public T AddComponent<T> () where T : Component, new () => (T) Attach (new T ());

		internal Component Attach (Component component)
		{
			component.gameObject = this;
			components.Add (component);
			if (component is MonoBehaviour script) {
				script.awake = script.started = false;
				Engine.scripts.Add (script);
			}
			return component;
		}

		// calls the method, public or private, on each script of the object
		public void SendMessage (string methodName, object value = null)
		{
			// A method that no script has is skipped silently, unlike Unity, whose SendMessage by
			// default logs an error when nothing receives it.
			foreach (MonoBehaviour script in components.OfType<MonoBehaviour> ().ToArray ())
				script.Call (methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag { get => gameObject.tag; set => gameObject.tag = value; }

		public T GetComponent<T> () => gameObject.GetComponent<T> ();

		internal Component Copy () => (Component) MemberwiseClone ();
	}

	public class Transform : Component {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform> ();
		/// <summary>
		/// Positions are kept per object in world terms only, so moving or turning a parent leaves
		/// its children where they were, unlike Unity, where children follow their parent.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3 (1, 1, 1);

		public Transform parent {
			get => parentTransform;
			set {
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
			}
		}

		public Transform GetChild (int index) => children[index];

		// along the object's own facing
		public void Translate (Vector3 translation) => position = position + rotation * translation;

		public void Rotate (Vector3 eulers) => rotation = rotation * Quaternion.Euler (eulers);

		public void LookAt (Transform target)
		{
			Vector3 d = target.position - position;
			double pitch = -Math.Atan2 (d.y, Math.Sqrt (d.x * d.x + d.z * d.z)), yaw = Math.Atan2 (d.x, d.z);
			rotation = Quaternion.Euler (new Vector3 ((float) (pitch * 180 / Math.PI), (float) (yaw * 180 / Math.PI), 0));
		}
	}

	public class Collider : Component {
	}

	public class MonoBehaviour : Component {
		internal bool awake, started;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		// runs to its first yield now; `yield return new WaitForSeconds (s)` resumes after s seconds of game time
		public Coroutine StartCoroutine (IEnumerator routine)
		{
			var timer = new Timer { owner = this, routine = routine };
			Engine.timers.Add (timer);
			timer.Resume ();
			return timer;
		}

		public void StopCoroutine (Coroutine routine) => Engine.timers.Remove ((Timer) routine);

		public void InvokeRepeating (string methodName, float time, float repeatRate)
		{
			Engine.timers.Add (new Timer { owner = this, method = methodName, left = time, rate = repeatRate });
		}

		internal void Call (string method, object argument = null)
		{
			var key = (GetType (), method);
			if (!methods.TryGetValue (key, out MethodInfo info))
				methods[key] = info = GetType ().GetMethod (method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (info != null)
				Engine.Guard (() => info.Invoke (this, info.GetParameters ().Length == 0 ? null : new[] { argument }));
		}
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds (float seconds)
		{
			this.seconds = seconds;
		}
	}

	public class Coroutine {
	}

	// a coroutine, an invoke or a delayed destroy, waiting on game time
	class Timer : Coroutine {
		public MonoBehaviour owner;
		public IEnumerator routine;
		public string method;
		public GameObject target;
		public float left, rate;

		public void Resume ()
		{
			left = 0;
			bool running = false;
			Engine.Guard (() => running = routine.MoveNext ());
			if (!running)
				Engine.timers.Remove (this);
			else if (routine.Current is WaitForSeconds wait)
				left = wait.seconds;
		}
	}

	public class AudioSource : Component {
		public void Play ()
		{
			if (AudioListener.volume > 0)
				Console.WriteLine ("[sound] " + gameObject.name);
		}
	}

	public static class AudioListener {
		public static float volume = 1;
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 forward => new Vector3 (0, 0, 1);
		public static Vector3 operator * (Vector3 v, float f) => new Vector3 (v.x * f, v.y * f, v.z * f);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion {
		public float x, y, z, w;

		public Quaternion (float x, float y, float z, float w)
		{
			this.x = x;
			this.y = y;
			this.z = z;
			this.w = w;
		}

		public static Quaternion identity => new Quaternion (0, 0, 0, 1);

		public static Quaternion operator * (Quaternion a, Quaternion b) => new Quaternion (
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		public static Vector3 operator * (Quaternion q, Vector3 v)
		{
			Quaternion r = q * new Quaternion (v.x, v.y, v.z, 0) * new Quaternion (-q.x, -q.y, -q.z, q.w);
			return new Vector3 (r.x, r.y, r.z);
		}

		// degrees, turned about z, then x, then y
		public static Quaternion Euler (Vector3 euler) => Axis (0, 1, 0, euler.y) * Axis (1, 0, 0, euler.x) * Axis (0, 0, 1, euler.z);

		static Quaternion Axis (float x, float y, float z, float degrees)
		{
			double half = degrees * Math.PI / 360;
			float sin = (float) Math.Sin (half);
			return new Quaternion (x * sin, y * sin, z * sin, (float) Math.Cos (half));
		}
	}

	public static class Time {
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public static class Random {
		static readonly System.Random random = new System.Random ();

		public static int Range (int min, int max) => random.Next (min, max);
		/// <summary>
		/// NextDouble stays below 1, so max is never returned, unlike Unity's float Range, which
		/// can return max.
		/// </summary>
		public static float Range (float min, float max) => min + (float) random.NextDouble () * (max - min);
	}

	public static class Mathf {
		public static float Floor (float f) => (float) Math.Floor (f);
	}

	public static class Debug {
		public static void Log (object message) => Console.WriteLine (message);
	}

	// kept in a small file in the working folder, so that saved progress survives a restart
	public static class PlayerPrefs {
		const string file = "playerprefs.txt";
		static Dictionary<string, int> values;

		static Dictionary<string, int> Values => values ??= File.Exists (file)
			? File.ReadAllLines (file).Select (line => line.Split ('=')).ToDictionary (pair => pair[0], pair => int.Parse (pair[1]))
			: new Dictionary<string, int> ();

		public static int GetInt (string key) => Values.TryGetValue (key, out int value) ? value : 0;

		public static void SetInt (string key, int value)
		{
			Values[key] = value;
			// Every SetInt rewrites the whole file at once, unlike Unity, which keeps changes in
			// memory until Save or quit.
			File.WriteAllLines (file, Values.Select (pair => pair.Key + "=" + pair.Value));
		}
	}

	// The part of Unity's player that runs the scene: the host sets build, which makes the objects
	// of a scene by its index, and calls Step for each frame.
	public static class Engine {
		public const float frameTime = 0.02f;
		public static Action<int> build;
		public static int scene;
		public static readonly List<GameObject> objects = new List<GameObject> ();
		internal static readonly List<MonoBehaviour> scripts = new List<MonoBehaviour> ();
		internal static readonly List<Timer> timers = new List<Timer> ();
		internal static int pending = -1;

		// the scene's objects go, with their coroutines and invokes, and the host builds scene index
		public static void Load (int index)
		{
			pending = -1;
			objects.ForEach (obj => obj.destroyed = true);
			objects.Clear ();
			scripts.Clear ();
			timers.Clear ();
			scene = index;
			build (index);
			Prepare ();
		}

		public static void Step ()
		{
			Time.deltaTime = frameTime * Time.timeScale;
			Prepare ();
			foreach (MonoBehaviour script in Active ())
				script.Call ("FixedUpdate");
			foreach (MonoBehaviour script in Active ())
				script.Call ("Update");
			foreach (Timer timer in timers.ToArray ()) {
				// A timer ends only when its owner's object is destroyed. Unity also stops an
				// object's coroutines when that object is deactivated.
				if (timer.owner != null && timer.owner.gameObject.destroyed) {
					timers.Remove (timer);
				} else if ((timer.left -= Time.deltaTime) <= 0) {
					if (timer.routine != null) {
						timer.Resume ();
					} else if (timer.method != null) {
						timer.left += timer.rate;
						timer.owner.Call (timer.method);
					} else {
						timers.Remove (timer);
						Remove (timer.target);
					}
				}
			}
			if (pending >= 0)
				Load (pending);
		}

		// Awake once an object is made, then Start before its first Update
		static void Prepare ()
		{
			// Awake waits for the next Load or Step, unlike Unity, which calls it as soon as the
			// script is added to an active object.
			foreach (MonoBehaviour script in Active ().Where (script => !script.awake)) {
				script.awake = true;
				script.Call ("Awake");
			}
			foreach (MonoBehaviour script in Active ().Where (script => !script.started)) {
				script.started = true;
				script.Call ("Start");
			}
		}

		static IEnumerable<MonoBehaviour> Active () => scripts.ToArray ().Where (script => !script.gameObject.destroyed && script.gameObject.activeInHierarchy);

		static void Remove (GameObject obj)
		{
			if (obj.destroyed)
				return;
			obj.transform.parent = null;
			var tree = new List<GameObject> { obj };
			for (int i = 0; i < tree.Count; i++)
				tree.AddRange (tree[i].transform.children.Select (child => child.gameObject));
			foreach (GameObject part in tree) {
				part.destroyed = true;
				objects.Remove (part);
				scripts.RemoveAll (script => script.gameObject == part);
			}
		}

		// an exception thrown by a script is written out and the loop goes on, as in Unity
		internal static void Guard (Action action)
		{
			try {
				action ();
			} catch (Exception e) {
				e = (e as TargetInvocationException)?.InnerException ?? e;
				Console.WriteLine (e.GetType ().Name + ": " + e.Message);
			}
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text = "";
	}

	public class Image : Component {
		public Transform rectTransform => transform;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// at the end of the frame
		public static void LoadScene (int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
	}
}
