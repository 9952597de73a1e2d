// Stand-in for the Unity engine, not Unity itself: only the members that the scripts in src/ call.
// UnityHost (UnityHost.cs) runs its frames, messages, Invokes and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static implicit operator bool (Object o) {
			return o != null && !o.destroyed;
		}

		/// <summary>
		/// This casts to GameObject, so passing a component throws here; Unity accepts a component
		/// and keeps its whole object.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) {
			((GameObject)target).kept = true;
		}

		/// <summary>
		/// This casts to GameObject, so a component throws here, whereas Unity destroys just that
		/// component.
		/// </summary>
		public static void DestroyImmediate (Object target) {
			((GameObject)target).Destroy();
		}

		public static T FindObjectOfType<T> () where T : Object {
			return GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> all = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		internal bool kept;
		public string tag = "Untagged";
		public Transform transform;
		public bool activeSelf = true;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			all.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		/// <summary>
		/// This only sets the flag, whereas Unity also calls OnEnable or OnDisable on the object's
		/// scripts when the active state changes.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T found) return found;
			}
			return default(T);
		}

		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToArray()) {
				received |= b.Call(methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.Log("SendMessage " + methodName + " has no receiver!");
			}
		}

		public static GameObject Find (string name) {
			return all.Find(g => g.name == name && g.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return all.Find(g => g.tag == tag && g.activeInHierarchy);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return all.FindAll(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		internal void Destroy () {
			all.Remove(this);
			destroyed = true;
			foreach (Component c in components) {
				c.destroyed = true;
				if (c is MonoBehaviour b && b.awake) b.Call("OnDisable", null);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }

		public T GetComponent<T> () {
			return gameObject.GetComponent<T>();
		}

		public void SendMessage (string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			gameObject.SendMessage(methodName, value, options);
		}
	}

	public class MonoBehaviour : Component {
		internal bool awake, started;

		public void Invoke (string methodName, float time) {
			UnityHost.Run(this, methodName, Later(methodName, time));
		}

		IEnumerator Later (string methodName, float time) {
			yield return new WaitForSeconds(time);
			Call(methodName, null);
		}

		public void CancelInvoke (string methodName) {
			UnityHost.routines.RemoveAll(r => r.owner == this && r.invoke == methodName);
		}

		public void StartCoroutine (string methodName) {
			Call(methodName, null);
		}

		// Calls a message method, private ones too; one that returns IEnumerator runs as a coroutine
		internal bool Call (string methodName, object value) {
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return false;
			ParameterInfo[] p = m.GetParameters();
			try {
				if (value is string && p.Length > 0 && p[0].ParameterType != typeof(string)) value = Convert.ChangeType(value, p[0].ParameterType);
				IEnumerator routine = m.Invoke(this, p.Length == 0 ? null : new object[] { value }) as IEnumerator;
				if (routine != null) UnityHost.Run(this, null, routine);
			} catch (Exception e) {
				Debug.Log(e.InnerException ?? e);
			}
			return true;
		}
	}

	public class Transform : Component {
		public Transform parent;
		public Vector3 localPosition;
		public Quaternion rotation, localRotation;

		/// <summary>
		/// This adds only the parent's position, whereas Unity also applies the parent's rotation
		/// and scale.
		/// </summary>
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}

		public Transform root { get { return parent == null ? this : parent.root; } }

		/// <summary>
		/// This keeps localPosition, so the world position moves, whereas Unity's SetParent keeps
		/// the world position by default.
		/// </summary>
		public void SetParent (Transform p) {
			parent = p;
		}
	}

	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
	}

	public class Collider : Component {
	}

	public class AudioClip : Object {
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool isPlaying;

		// Nothing sounds: each start and stop prints one line
		public void Play () {
			// isPlaying stays true until Stop, whereas in Unity it turns false when a clip that
			// does not loop ends.
			isPlaying = true;
			Console.WriteLine("AudioSource plays " + clip.name);
		}

		public void Stop () {
			if (isPlaying) {
				Console.WriteLine("AudioSource stops");
			}
			isPlaying = false;
		}
	}

	public static class AudioListener {
		public static bool pause;
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x; this.y = y; this.z = z;
		}

		public static Vector3 zero { get { return new Vector3(); } }

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
	}

	public struct Quaternion {
	}

	public struct Color32 {
		public byte r, g, b, a;

		public Color32 (byte r, byte g, byte b, byte a) {
			this.r = r; this.g = g; this.b = b; this.a = a;
		}

		public static Color32 Lerp (Color32 a, Color32 b, float t) {
			t = Math.Clamp(t, 0f, 1f);
			return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
		}
	}

	public static class Time {
		public static float deltaTime, time, timeScale = 1f;
	}

	public enum KeyCode { None, Escape }

	public static class Input {
		public static bool GetKeyDown (KeyCode key) {
			return key == UnityHost.key;
		}
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class SerializeField : Attribute {
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	public static class Application {
		public static void LoadLevel (string name) {
			UnityHost.loading = name;
		}

		public static void Quit () {
			Debug.Log("Application.Quit");
			UnityHost.quit = true;
		}

		public static void OpenURL (string url) {
			Debug.Log("OpenURL " + url);
		}
	}

	public static class PlayerPrefs {
		/// <summary>
		/// These are held in memory only and cleared by UnityHost.Start, whereas Unity keeps them
		/// between runs.
		/// </summary>
		internal static Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt (string key, int defaultValue = 0) {
			return prefs.TryGetValue(key, out object v) && v is int ? (int)v : defaultValue;
		}

		public static void SetInt (string key, int value) {
			prefs[key] = value;
		}

		public static string GetString (string key, string defaultValue = "") {
			return prefs.TryGetValue(key, out object v) && v is string ? (string)v : defaultValue ?? "";
		}

		public static void SetString (string key, string value) {
			prefs[key] = value;
		}

		public static bool HasKey (string key) {
			return prefs.ContainsKey(key);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Component {
		public string text;
	}

	public class Toggle : Component {
		public bool isOn;
	}

	public class Image : Component {
		public Color32 color;
	}
}
