// Stand-in for the Unity engine (UnityEngine, UnityEngine.Events, UnityEngine.UI), which cannot run here:
// one static world of objects, a clock and a frame loop that the host (example/) drives through Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {

	public class Object {
		public string name;

		// As in Unity, an object reference tests as true when it is set.
		public static implicit operator bool (Object o) {
			return o != null;
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public GameObject parent;
		public List<Component> components = new List<Component> ();
		private bool active = true;

		public GameObject (string name, GameObject parent = null) {
			this.name = name;
			this.parent = parent;
			Engine.objects.Add (this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy { get { return active && (parent == null || parent.activeInHierarchy); } }

		public void SetActive (bool value) {
			active = value;
		}

		public T AddComponent<T> () where T : Component, new () {
			T component = new T ();
			component.gameObject = this;
			component.name = name;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () {
			foreach (Component c in components) {
				if (c is T found) {
					return found;
				}
			}
			return default;
		}

		public bool isUnder (GameObject root) {
			return this == root || (parent != null && parent.isUnder (root));
		}

		/// <summary>
		/// Unity throws for a tag not defined in its tag manager; here any string is accepted, and
		/// one that matches nothing gives null, as in Unity.
		/// </summary>
		public static GameObject FindWithTag (string tag) {
			return Engine.objects.Find (o => o.tag == tag && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag (string tag) {
			return FindWithTag (tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject;

		public T GetComponent<T> () {
			return gameObject.GetComponent<T> ();
		}

		public T[] GetComponentsInChildren<T> (bool includeInactive) {
			List<T> found = new List<T> ();
			foreach (GameObject o in Engine.objects) {
				if (o.isUnder (gameObject) && (includeInactive || o.activeInHierarchy)) {
					foreach (Component c in o.components) {
						if (c is T t) {
							found.Add (t);
						}
					}
				}
			}
			return found.ToArray ();
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void StartCoroutine (IEnumerator routine) {
			Engine.step (routine);
		}

		public static void print (object message) {
			Debug.Log (message);
		}
	}

	public class Renderer : Behaviour {
	}

	public class Collider : Behaviour {
	}

	// A box in world units around offset.
	public class Collider2D : Behaviour {
		public Vector2 offset;
		public Vector2 size;

		public bool OverlapPoint (Vector2 point) {
			return Math.Abs (point.x - offset.x) <= size.x / 2 && Math.Abs (point.y - offset.y) <= size.y / 2;
		}
	}

	public static class Physics2D {
		public static Collider2D OverlapPoint (Vector2 point) {
			foreach (GameObject o in Engine.objects) {
				Collider2D c = o.GetComponent<Collider2D> ();
				if (c && c.enabled && o.activeInHierarchy && c.OverlapPoint (point)) {
					return c;
				}
			}
			return null;
		}
	}

	// An orthographic camera at the origin on a portrait phone screen.
	public class Camera : Behaviour {
		public float orthographicSize = 5, pixelWidth = 1080, pixelHeight = 1920;

		public static Camera main {
			get {
				GameObject o = GameObject.FindWithTag ("MainCamera");
				return o ? o.GetComponent<Camera> () : null;
			}
		}

		public Vector3 ScreenToWorldPoint (Vector3 p) {
			float unit = 2 * orthographicSize / pixelHeight;
			return new Vector3 ((p.x - pixelWidth / 2) * unit, (p.y - pixelHeight / 2) * unit, p.z);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static implicit operator Vector3 (Vector2 v) {
			return new Vector3 (v.x, v.y, 0);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
	}

	public enum TouchPhase { Began }

	public struct Touch {
		public TouchPhase phase;
		public Vector2 position;
	}

	// The host puts this frame's fingers and mouse press here.
	public static class Input {
		public static List<Touch> touches = new List<Touch> ();
		public static bool mouseButtonDown;
		public static Vector3 mousePosition;

		public static int touchCount { get { return touches.Count; } }

		public static Touch GetTouch (int index) {
			return touches [index];
		}

		/// <summary>
		/// Unity also reports buttons 1 and 2; here only button 0 can ever be down.
		/// </summary>
		public static bool GetMouseButtonDown (int button) {
			return button == 0 && mouseButtonDown;
		}
	}

	public enum RuntimePlatform { WindowsEditor, OSXEditor, Android, IPhonePlayer }

	public static class Application {
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
	}

	public class Sprite : Object {
	}

	public class AudioClip : Object {
		public float length;

		public static AudioClip Create (string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float) lengthSamples / frequency };
		}
	}

	// Plays its clip on the engine's clock: isPlaying turns false once the clip's length has passed.
	public class AudioSource : Behaviour {
		public AudioClip clip;
		private bool playing;
		private long startedAt;

		public bool isPlaying { get { return playing && clip != null && Engine.ms - startedAt < Engine.toMs (clip.length); } }

		public float time { get { return isPlaying ? (Engine.ms - startedAt) / 1000f : 0; } }

		public void Play () {
			playing = true;
			startedAt = Engine.ms;
		}

		public void Stop () {
			playing = false;
		}
	}

	// No controller asset exists: keeps the parameters, the triggers set and the state last played.
	public class Animator : Behaviour {
		public string state = "";
		public Dictionary<string, int> integers = new Dictionary<string, int> ();
		public List<string> triggers = new List<string> ();

		public void SetInteger (string name, int value) {
			integers [name] = value;
		}

		/// <summary>
		/// In Unity a trigger stays set only until a transition consumes it; here every call
		/// appends to a list that is never cleared, and nothing changes the state on its own.
		/// </summary>
		public void SetTrigger (string name) {
			triggers.Add (name);
		}

		public void Play (string stateName) {
			state = stateName;
		}

		/// <summary>
		/// The layer argument is ignored.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo (int layer) {
			return new AnimatorStateInfo { state = state };
		}
	}

	public struct AnimatorStateInfo {
		internal string state;

		public bool IsName (string name) {
			return name == state;
		}
	}

	// One microphone; a recording is a silent clip that fills until End or until it is full.
	public static class Microphone {
		public static string[] devices = { "Built-in microphone" };
		private static AudioClip recording;
		private static long startedAt;

		/// <summary>
		/// Unity's loop flag makes a recording wrap and go on; this stub ignores loop and the
		/// device name, so IsRecording turns false once lengthSec have passed.
		/// </summary>
		public static AudioClip Start (string device, bool loop, int lengthSec, int frequency) {
			recording = AudioClip.Create (device, lengthSec * frequency, 1, frequency, false);
			startedAt = Engine.ms;
			return recording;
		}

		public static bool IsRecording (string device) {
			return recording != null && Engine.ms - startedAt < Engine.toMs (recording.length);
		}

		public static void End (string device) {
			recording = null;
		}
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> ints = new Dictionary<string, int> ();

		public static bool HasKey (string key) {
			return ints.ContainsKey (key);
		}

		public static void SetInt (string key, int value) {
			ints [key] = value;
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine (message);
		}
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class SerializeField : Attribute {
	}

	public class HeaderAttribute : Attribute {
		public HeaderAttribute (string header) {
		}
	}

	// The host's side: the scene's objects, the clock in milliseconds and the frame loop.
	public static class Engine {
		public const int frameMs = 20;
		public static List<GameObject> objects = new List<GameObject> ();
		public static long ms;
		private static List<(IEnumerator routine, long wakeAt)> waiting = new List<(IEnumerator, long)> ();

		public static long toMs (float seconds) {
			return (long) Math.Round (seconds * 1000);
		}

		public static void Reset () {
			objects.Clear ();
			waiting.Clear ();
			PlayerPrefs.ints.Clear ();
			Input.touches.Clear ();
			Input.mouseButtonDown = false;
			Microphone.End (null);
			ms = 0;
		}

		// Start once on each active behaviour, then every Update, then the coroutines that are due.
		public static void Frame () {
			List<MonoBehaviour> live = new List<MonoBehaviour> ();
			foreach (GameObject o in objects.ToArray ()) {
				foreach (Component c in o.components) {
					if (c is MonoBehaviour b && b.enabled && o.activeInHierarchy) {
						live.Add (b);
					}
				}
			}
			foreach (MonoBehaviour b in live) {
				if (!b.started) {
					b.started = true;
					Send (b, "Start");
				}
			}
			foreach (MonoBehaviour b in live) {
				Send (b, "Update");
			}
			foreach (var w in waiting.FindAll (w => w.wakeAt <= ms)) {
				waiting.Remove (w);
				step (w.routine);
			}
		}

		public static void NextFrame () {
			ms += frameMs;
			Frame ();
		}

		// A tap sends OnMouseDown when the object's collider is enabled.
		public static void Tap (GameObject o) {
			Collider c = o.GetComponent<Collider> ();
			if (c && c.enabled && o.activeInHierarchy) {
				foreach (Component b in o.components.FindAll (b => b is MonoBehaviour)) {
					Send (b, "OnMouseDown");
				}
			}
		}

		public static void Send (Component c, string message) {
			MethodInfo m = c.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null) {
				Guard (() => m.Invoke (c, BindingFlags.DoNotWrapExceptions, null, null, null));
			}
		}

		// An exception thrown by a script is logged and the game goes on.
		public static void Guard (Action call) {
			try {
				call ();
			} catch (Exception e) {
				Debug.Log (e.GetType ().Name + ": " + e.Message);
			}
		}

		internal static void step (IEnumerator routine) {
			bool more = false;
			Guard (() => more = routine.MoveNext ());
			if (more) {
				waiting.Add ((routine, ms + (routine.Current is WaitForSeconds w ? toMs (w.seconds) : 0)));
			}
		}
	}
}

namespace UnityEngine.Events {

	public delegate void UnityAction ();

	public class UnityEvent {
		private List<UnityAction> calls = new List<UnityAction> ();

		public void AddListener (UnityAction call) {
			calls.Add (call);
		}

		public void Invoke () {
			foreach (UnityAction call in calls) {
				call ();
			}
		}
	}
}

namespace UnityEngine.UI {

	public class Image : Behaviour {
		public Sprite sprite;
	}

	// Its image is the Image on the same object.
	public class Button : Behaviour {
		public Events.UnityEvent onClick = new Events.UnityEvent ();

		public Image image { get { return GetComponent<Image> (); } }
	}
}
