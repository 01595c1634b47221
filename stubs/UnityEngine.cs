// Stand-in for the Unity engine and the Android bridge, not the real thing: it plays frames, coroutines,
// objects, box raycasts, input and scenes for the scripts, and prints what the player would see and hear.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine {
	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<Routine> routines = new List<Routine>();
		internal static List<(Object o, float t)> dues = new List<(Object, float)>();
		internal static List<AsyncOperation> loads = new List<AsyncOperation>();
		public static bool quit;
		const BindingFlags all = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

		public static void Say(string s) { Console.WriteLine(s); }
		internal static MethodInfo Method(object o, string name) { return o.GetType().GetMethod(name, all); }
		static void Call(MonoBehaviour b, string name) { Method(b, name)?.Invoke(b, null); }
		static List<MonoBehaviour> Live() {
			return objects.Where(o => o.activeInHierarchy).SelectMany(o => o.comps.OfType<MonoBehaviour>()).Where(b => b.enabled).ToList();
		}

		/// <summary>
		/// Each frame calls only Start, FixedUpdate, Update and LateUpdate, with FixedUpdate once
		/// per frame; Unity also calls Awake, OnEnable and more, and runs FixedUpdate on its own
		/// fixed step.
		/// </summary>
		public static void Run(float seconds) {
			for (int i = (int)Math.Round(seconds / Time.deltaTime); i > 0 && !quit; i--) {
				Time.frameCount++;
				Time.time += Time.deltaTime;
				foreach (var op in loads.ToArray()) op.Step();
				foreach (var b in Live()) {
					if (!b.started) { b.started = true; Call(b, "Start"); }
					Call(b, "FixedUpdate");
					Call(b, "Update");
				}
				foreach (var r in routines.ToArray()) {
					// A coroutine stops only when its object is destroyed; Unity also stops it
					// when the object is deactivated.
					if (!r.owner.gameObject) routines.Remove(r);
					else if (r.frame < Time.frameCount && r.wake <= Time.time + 1e-4f) r.Step();
				}
				foreach (var b in Live()) if (b.started) Call(b, "LateUpdate");
				foreach (var d in dues.ToArray()) if (d.t <= Time.time + 1e-4f) { dues.Remove(d); Kill(d.o); }
				Input.was = new HashSet<KeyCode>(Input.keys);
			}
		}

		internal static void Kill(Object o) {
			var g = (GameObject)o;
			g.destroyed = true;
			objects.Remove(g);
			g.transform.parent = null;
			foreach (var k in g.transform.kids.ToArray()) Kill(k.gameObject);
		}

		internal static void Clear() {
			foreach (var g in objects) g.destroyed = true;
			objects.Clear(); routines.Clear(); dues.Clear(); loads.Clear();
		}
	}

	internal class Routine {
		internal MonoBehaviour owner;
		internal IEnumerator it;
		internal float wake;
		internal int frame;
		internal void Step() {
			if (!it.MoveNext()) { Engine.routines.Remove(this); return; }
			wake = Time.time + (it.Current is WaitForSeconds w ? w.seconds : 0);
			frame = Time.frameCount;
		}
	}

	public class Object {
		public string name;
		internal bool destroyed;
		public static implicit operator bool(Object o) { return o != null && !o.destroyed; }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			var o = (GameObject)original;
			var g = Copy(o, null, position - o.transform.position);
			g.name += "(Clone)";
			g.transform.rotation = rotation;
			// Clones are always made active, while Unity keeps the original's active state, so
			// there a clone of an inactive prefab starts inactive.
			g.activeSelf = true;
			Engine.Say("new " + g.name + " " + position);
			return g;
		}
		static GameObject Copy(GameObject o, Transform parent, Vector3 move) {
			var g = new GameObject(o.name) { tag = o.tag, layer = o.layer, activeSelf = o.activeSelf };
			g.comps.Clear();
			foreach (var k in o.comps) {
				var c = (Component)k.MemberwiseClone();
				c.gameObject = g;
				g.comps.Add(c);
				if (c is MonoBehaviour b) b.started = false;
				if (c is Transform t) { g.transform = t; t.above = null; t.kids = new List<Transform>(); t.position += move; }
			}
			g.transform.parent = parent;
			foreach (var k in o.transform.kids) Copy(k.gameObject, g.transform, move);
			return g;
		}
		/// <summary>
		/// Kill casts to GameObject, so destroying a component throws later inside Run; Unity's
		/// Destroy removes just that component.
		/// </summary>
		public static void Destroy(Object o, float t = 0) { Engine.dues.Add((o, Time.time + t)); }
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		public bool activeSelf { get; internal set; } = true;
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		internal List<Component> comps = new List<Component>();
		public GameObject(string name, params Type[] components) {
			this.name = name;
			Engine.objects.Add(this);
			bool ui = components.Any(c => c.Namespace == "UnityEngine.UI");
			transform = ui ? new RectTransform() : new Transform();
			Add(transform);
			foreach (var c in components) Add((Component)Activator.CreateInstance(c));
		}
		Component Add(Component c) { c.gameObject = this; comps.Add(c); return c; }
		public T AddComponent<T>() where T : Component, new() { return (T)Add(new T()); }
		public T GetComponent<T>() { return comps.OfType<T>().FirstOrDefault(); }
		public void SetActive(bool on) {
			if (on != activeSelf) Engine.Say((on ? "show " : "hide ") + name);
			activeSelf = on;
		}
		static IEnumerable<GameObject> Active() { return Engine.objects.Where(g => g.activeInHierarchy); }
		public static GameObject Find(string name) { return Active().FirstOrDefault(g => g.name == name); }
		public static GameObject FindWithTag(string tag) { return Active().FirstOrDefault(g => g.tag == tag); }
		public static GameObject[] FindGameObjectsWithTag(string tag) { return Active().Where(g => g.tag == tag).ToArray(); }
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public void SendMessageUpwards(string method, object value, SendMessageOptions options) {
			bool heard = false;
			for (var t = transform; t != null; t = t.parent)
				foreach (var b in t.gameObject.comps.OfType<MonoBehaviour>().ToArray()) {
					var m = Engine.Method(b, method);
					if (m == null) continue;
					heard = true;
					m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { value });
				}
			// Throws when nothing answers; Unity logs an error instead.
			if (!heard && options == SendMessageOptions.RequireReceiver) throw new MissingMethodException(method + " has no receiver");
		}
	}

	public class Transform : Component {
		/// <summary>
		/// Each transform keeps its own world position and rotation, which never follow its parent,
		/// and localRotation equals rotation; in Unity children move and turn with the parent.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		internal Transform above;
		internal List<Transform> kids = new List<Transform>();
		public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
		public Transform parent {
			get { return above; }
			set { above?.kids.Remove(this); above = value; value?.kids.Add(this); }
		}
		public Transform FindChild(string name) { return kids.FirstOrDefault(k => k.gameObject.name == name); }
		public void Rotate(Vector3 e) {
			rotation = rotation * Quaternion.AngleAxis(e.y, Vector3.up) * Quaternion.AngleAxis(e.x, new Vector3(1, 0, 0)) * Quaternion.AngleAxis(e.z, Vector3.forward);
		}
		public Vector3 TransformDirection(Vector3 v) { return rotation * v; }
	}
	public class RectTransform : Transform { }

	public class Behaviour : Component { public bool enabled = true; }
	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) {
			var r = new Routine { owner = this, it = routine };
			Engine.routines.Add(r);
			r.Step();
		}
		public void StartCoroutine(string method) { StartCoroutine((IEnumerator)Engine.Method(this, method).Invoke(this, null)); }
	}
	public class Collider : Behaviour { }
	public class Renderer : Behaviour { }
	public class Light : Behaviour { }
	/// <summary>
	/// No gravity, motion or torque here: velocity never moves the object, unlike Unity's
	/// Rigidbody.
	/// </summary>
	public class Rigidbody : Component {
		public Vector3 velocity;
		public float mass = 1;
		public void AddForceAtPosition(Vector3 force, Vector3 position) { velocity += force * (Time.deltaTime / mass); }
	}
	public class AnimationState { public WrapMode wrapMode; public float speed = 1; }
	public class Animation : Behaviour {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		public string playing;
		public AnimationState this[string clip] {
			get { if (!states.ContainsKey(clip)) states[clip] = new AnimationState(); return states[clip]; }
		}
		/// <summary>
		/// Play and CrossFade only record the name and Rewind does nothing, where Unity animates;
		/// the indexer creates a state for any name, where Unity gives null for an unknown clip.
		/// </summary>
		public void Play(string clip) { playing = clip; }
		public void CrossFade(string clip) { playing = clip; }
		public void Rewind(string clip) { }
	}
	public class AudioClip : Object { public float length; }
	public class AudioSource : Behaviour {
		public AudioClip clip;
		public float volume = 1, pitch = 1;
		public void Play() { Engine.Say("sound " + clip.name); }
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class AsyncOperation {
		public bool isDone;
		public float progress;
		internal string scene;
		internal void Step() {
			progress += 0.25f;
			if (progress < 1) return;
			isDone = true;
			SceneManager.LoadScene(scene);
		}
	}
	public static class Application {
		public static bool isPlaying { get { return true; } }
		public static void Quit() { Engine.quit = true; Engine.Say("quit"); }
		public static AsyncOperation LoadLevelAsync(string scene) {
			var op = new AsyncOperation { scene = scene };
			Engine.loads.Add(op);
			return op;
		}
	}
	public static class Time {
		/// <summary>
		/// timeScale is never read, so time and waits run at full speed even at 0; Unity scales
		/// time and deltaTime by it.
		/// </summary>
		public static float timeScale = 1, deltaTime = 0.02f, time;
		public static int frameCount;
	}
	public static class Random {
		/// <summary>
		/// Seeded with 1, so every run draws the same numbers; Unity's seed differs from run to
		/// run.
		/// </summary>
		static System.Random seeded = new System.Random(1);
		public static float Range(float min, float max) { return min + value * (max - min); }
		public static int Range(int min, int max) { return seeded.Next(min, max); }
		public static float value { get { return (float)seeded.NextDouble(); } }
	}
	public enum KeyCode { Escape = 27 }
	public enum WrapMode { Default, Loop }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public struct Touch { public Vector2 position; }
	public static class Input {
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> was = new HashSet<KeyCode>();
		public static Touch[] touches = new Touch[0];
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !was.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && was.Contains(key); }
	}

	public struct LayerMask { public int value; }
	public struct RaycastHit {
		public Vector3 point, normal;
		public Collider collider;
		public Transform transform { get { return collider.transform; } }
		public Rigidbody rigidbody { get { return collider.GetComponent<Rigidbody>(); } }
	}
	public static class Physics {
		/// <summary>
		/// Treats each enabled collider as an axis-aligned cube two units wide at its object's
		/// position; Unity tests the collider's real shape, size and rotation.
		/// </summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float distance, int layerMask) {
			hit = default(RaycastHit);
			foreach (var g in Engine.objects) {
				var c = g.GetComponent<Collider>();
				if (c == null || !c.enabled || !g.activeInHierarchy || (layerMask & 1 << g.layer) == 0) continue;
				float enter = 0, leave = distance;
				int face = -1;
				for (int i = 0; i < 3 && enter <= leave; i++) {
					float o = origin[i] - g.transform.position[i], d = direction[i];
					if (Math.Abs(d) < 1e-9f) { if (Math.Abs(o) > 1) leave = -1; continue; }
					float a = (-Math.Sign(d) - o) / d, b = (Math.Sign(d) - o) / d;
					if (a > enter) { enter = a; face = i; }
					leave = Math.Min(leave, b);
				}
				if (face < 0 || enter > leave) continue;
				var n = new float[3];
				n[face] = -Math.Sign(direction[face]);
				hit = new RaycastHit { point = origin + direction * enter, normal = new Vector3(n[0], n[1], n[2]), collider = c };
				distance = enter;
			}
			return hit.collider != null;
		}
	}

	public struct Color {
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
		public override string ToString() { return $"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})"; }
	}
	public static class Gizmos {
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { Engine.Say("gizmo cube " + center + " size " + size + " " + color); }
		public static void DrawLine(Vector3 from, Vector3 to) { Engine.Say("gizmo line " + from + " to " + to + " " + color); }
	}
	public class ExecuteInEditMode : Attribute { }

	public struct Vector2 {
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
	}
	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
		public float this[int i] { get { return i == 0 ? x : i == 1 ? y : z; } }
		public float magnitude { get { return (float)Math.Sqrt(Dot(this, this)); } }
		public static float Dot(Vector3 a, Vector3 b) { return a.x * b.x + a.y * b.y + a.z * b.z; }
		public static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return a + -1 * b; }
		public static Vector3 operator *(float f, Vector3 v) { return new Vector3(f * v.x, f * v.y, f * v.z); }
		public static Vector3 operator *(Vector3 v, float f) { return f * v; }
		public override string ToString() { return $"({x:F1}, {y:F1}, {z:F1})"; }
	}
	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity { get { return new Quaternion(0, 0, 0, 1); } }
		public static Quaternion AngleAxis(float angle, Vector3 axis) {
			float half = angle * (float)Math.PI / 360, s = (float)Math.Sin(half) / axis.magnitude;
			return new Quaternion(axis.x * s, axis.y * s, axis.z * s, (float)Math.Cos(half));
		}
		public static Quaternion FromToRotation(Vector3 from, Vector3 to) {
			float w = from.magnitude * to.magnitude + Vector3.Dot(from, to);
			if (w < 1e-6f) return AngleAxis(180, Vector3.Cross(from, Math.Abs(from.x) < 0.9f ? new Vector3(1, 0, 0) : Vector3.up));
			var c = Vector3.Cross(from, to);
			float n = (float)Math.Sqrt(Vector3.Dot(c, c) + w * w);
			return new Quaternion(c.x / n, c.y / n, c.z / n, w / n);
		}
		public static Quaternion operator *(Quaternion a, Quaternion b) {
			return new Quaternion(a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y, a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
				a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w, a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}
		public static Vector3 operator *(Quaternion q, Vector3 v) {
			var u = new Vector3(q.x, q.y, q.z);
			var t = 2 * Vector3.Cross(u, v);
			return v + q.w * t + Vector3.Cross(u, t);
		}
	}

	public delegate void AndroidJavaRunnable();
	public class AndroidJavaObject : IDisposable {
		string java;
		public AndroidJavaObject(string java) { this.java = java; }
		public void Call(string method, params object[] args) {
			// Runs a lone AndroidJavaRunnable at once and only prints other calls; the real class
			// calls into Java.
			if (args.Length == 1 && args[0] is AndroidJavaRunnable run) run();
			else Engine.Say("android " + java + "." + method + "(" + string.Join(", ", args) + ")");
		}
		public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(java + "." + field); }
		public T CallStatic<T>(string method, params object[] args) { return (T)(object)new AndroidJavaObject(java + "." + method + "()"); }
		public override string ToString() { return java; }
		public void Dispose() { }
	}
	public class AndroidJavaClass : AndroidJavaObject { public AndroidJavaClass(string name) : base(name) { } }
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		string shown;
		public string text { get { return shown; } set { shown = value; Engine.Say("text " + gameObject.name + " \"" + value + "\""); } }
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		public static Dictionary<string, Action> builders = new Dictionary<string, Action>();
		/// <summary>
		/// Loads at once; Unity finishes a LoadScene on the next frame.
		/// </summary>
		public static void LoadScene(string name) {
			Engine.Clear();
			Engine.Say("scene " + name);
			builders[name]();
		}
	}
}
