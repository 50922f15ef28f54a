// A plain stand-in for the Unity engine: objects, components and the frame loop that sends the scripts their messages.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		string objectName;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object equals null and is false, as in Unity.
		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return o != null; }
		public override bool Equals(object o) { return o is Object && this == (Object)o; }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static void Destroy(Object o) { Engine.Destroy(o); }
		/// <summary>
		/// Only a GameObject is accepted here, and a component throws on the cast, whereas Unity
		/// keeps the component's object.
		/// </summary>
		public static void DontDestroyOnLoad(Object o) { ((GameObject)o).persistent = true; }
		/// <summary>
		/// Only a GameObject can be cloned here; Unity's Instantiate also clones a component along
		/// with its object.
		/// </summary>
		public static Object Instantiate(Object original) {
			Transform t = ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			return Engine.Clone((GameObject)original, position, rotation);
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> components = new List<Component>();
		internal bool prefab, persistent;
		internal int bornFrame = Engine.frameCount;
		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool prefab) {
			this.name = name;
			this.prefab = prefab;
			transform = new Transform();
			Attach(transform);
			if (!prefab) Engine.live.Add(this);
		}

		internal void Attach(Component c) {
			c.gameObject = this;
			components.Add(c);
		}

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Attach(c);
			if (!prefab && Engine.holdAwake == 0) Engine.Awake(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			return components.OfType<T>().FirstOrDefault(c => !c.destroyed);
		}

		public Component GetComponent(string type) {
			return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type);
		}

		public T[] GetComponentsInChildren<T>() where T : Component {
			IEnumerable<T> all = components.OfType<T>().Where(c => !c.destroyed);
			foreach (Transform child in transform.children) all = all.Concat(child.gameObject.GetComponentsInChildren<T>());
			return all.ToArray();
		}

		public static GameObject Find(string name) {
			return Engine.live.FirstOrDefault(g => !g.destroyed && g.name == name);
		}

		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }
		public GUITexture guiTexture { get { return GetComponent<GUITexture>(); } }
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObject.GetComponent(type); }
		public AudioSource audio { get { return gameObject.audio; } }
		public Camera camera { get { return gameObject.camera; } }
		public Collider collider { get { return gameObject.collider; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody rigidbody { get { return gameObject.rigidbody; } }
		public GUIText guiText { get { return gameObject.guiText; } }
		public GUITexture guiTexture { get { return gameObject.guiTexture; } }
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// A plain field in this stub: switching it sends no OnEnable or OnDisable, which Unity
		/// does.
		/// </summary>
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
	}

	public class Transform : Component
	{
		Vector3 worldPosition;
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Quaternion rotation = Quaternion.identity;

		// World position; children move with their parent.
		public Vector3 position {
			get { return worldPosition; }
			set {
				Vector3 delta = value - worldPosition;
				worldPosition = value;
				foreach (Transform child in children) child.position += delta;
			}
		}

		public Transform parent {
			get { return parentTransform; }
			set {
				if ((object)parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}

		public void Translate(Vector3 v) { position += rotation * v; }

		// The old RotateAround(axis, angle): turns in place by angle in radians.
		public void RotateAround(Vector3 axis, float angle) {
			rotation = Quaternion.AngleAxis(angle * Mathf.Rad2Deg, axis) * rotation;
		}
	}

	// Stand-in only: runs the frames and keeps the objects, in place of the engine's player loop.
	public static class Engine
	{
		internal static List<GameObject> live = new List<GameObject>();
		static List<Object> doomed = new List<Object>();
		static Dictionary<string, MethodInfo> messages = new Dictionary<string, MethodInfo>();
		internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static string pendingLevel;
		internal static int holdAwake, frameCount;
		// Every exception a message threw, so that a test can fail on it.
		public static List<Exception> errors = new List<Exception>();

		public static IEnumerable<GameObject> Objects { get { return live.Where(g => !g.destroyed); } }

		public static void Frame(float deltaTime) {
			frameCount++;
			Time.deltaTime = deltaTime;
			AudioSource.Advance(deltaTime);
			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && b.enabled && !b.destroyed) { b.started = true; Send(b, "Start"); }
			// FixedUpdate runs once per frame with the frame's own deltaTime, whereas Unity runs
			// it at a fixed step, zero or more times per frame.
			Run("FixedUpdate");
			Physics.Step();
			Run("Update");
			Run("LateUpdate");
			Camera cam = Camera.main;
			foreach (Renderer r in live.SelectMany(g => g.components.OfType<Renderer>()).ToArray()) {
				bool wasVisible = r.isVisible;
				r.isVisible = r.enabled && !r.destroyed && cam != null && cam.Sees(r.transform.position);
				// Only the change to hidden is sent; Unity also sends OnBecameVisible.
				if (wasVisible && !r.isVisible) SendAll(r.gameObject, "OnBecameInvisible", null);
			}
			GUI.labels.Clear();
			// OnGUI runs once per frame, whereas Unity calls it several times a frame, for layout
			// and for each event.
			Run("OnGUI");
			Flush();
			if (pendingLevel != null) {
				string level = pendingLevel;
				pendingLevel = null;
				foreach (GameObject g in live.ToArray())
					if (!g.persistent && g.transform.parent == null) Destroy(g);
				Flush();
				Load(level);
			}
			Screen.shownFullScreen = Screen.fullScreen;
			Input.EndFrame();
		}

		// Stand-in only: builds the scene registered under that name and awakes its objects.
		public static void Load(string level) {
			int first = live.Count;
			holdAwake++;
			try { scenes[level](); } finally { holdAwake--; }
			Application.loadedLevelName = level;
			foreach (GameObject g in live.Skip(first).ToArray()) AwakeAll(g);
			Flush();
		}

		// Stand-in only: the player left the game (true) or came back (false); every live object's behaviours hear it.
		public static void ApplicationPause(bool pause) {
			foreach (GameObject g in Objects.ToArray()) SendAll(g, "OnApplicationPause", pause);
		}

		// Stand-in only: destroys every object and forgets the frame's state, for a fresh start.
		public static void Reset() {
			foreach (GameObject g in live.ToArray()) if (g.transform.parent == null) Destroy(g);
			Flush();
			pendingLevel = null;
			errors.Clear();
			Input.EndFrame();
		}

		static IEnumerable<MonoBehaviour> Behaviours() {
			return live.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToArray();
		}

		// Those enabled when the pass begins: what is enabled during it waits for the next pass.
		static void Run(string message) {
			foreach (MonoBehaviour b in Behaviours().Where(b => b.started && b.enabled).ToArray())
				if (b.enabled && !b.destroyed) Send(b, message);
		}

		internal static void SendAll(GameObject g, string message, object arg) {
			foreach (MonoBehaviour b in g.components.OfType<MonoBehaviour>().ToArray())
				if (b.awoken) Send(b, message, arg);
		}

		internal static void Awake(Component c) {
			MonoBehaviour b = c as MonoBehaviour;
			if (b == null || b.awoken) return;
			b.awoken = true;
			Send(b, "Awake");
		}

		static void AwakeAll(GameObject g) {
			foreach (Component c in g.components.ToArray()) Awake(c);
		}

		// Messages are found by name whatever their access; what one throws is logged and the frame goes on.
		static void Send(MonoBehaviour b, string message, object arg = null) {
			string key = b.GetType().FullName + "." + message;
			MethodInfo m;
			if (!messages.TryGetValue(key, out m)) {
				m = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				messages[key] = m;
			}
			if (m == null) return;
			try {
				m.Invoke(b, m.GetParameters().Length == 0 ? null : new[] { arg });
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException);
			}
		}

		internal static void Destroy(Object o) {
			if (o == null) return;
			GameObject g = o as GameObject;
			// Destroying a prefab is ignored without a word, whereas Unity refuses with an error.
			if (g != null && g.prefab) return;
			doomed.Add(o);
		}

		static void Flush() {
			while (doomed.Count > 0) {
				Object[] now = doomed.ToArray();
				doomed.Clear();
				foreach (Object o in now) Kill(o);
			}
		}

		static void Kill(Object o) {
			if (o.destroyed) return;
			o.destroyed = true;
			Component c = o as Component;
			if ((object)c != null) {
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send((MonoBehaviour)c, "OnDestroy");
				c.gameObject.components.Remove(c);
				return;
			}
			GameObject g = (GameObject)o;
			foreach (Transform child in g.transform.children.ToArray()) Kill(child.gameObject);
			foreach (Component part in g.components) {
				if (part is MonoBehaviour && ((MonoBehaviour)part).awoken) Send((MonoBehaviour)part, "OnDestroy");
				part.destroyed = true;
			}
			g.transform.parent = null;
			live.Remove(g);
		}

		// A copy: name + "(Clone)", tag, layer, transform, and each component with its public fields
		// (the stand-in's own components whole); Awake once all is in place.
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation) {
			holdAwake++;
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.tag = original.tag;
			copy.layer = original.layer;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = original.transform.localScale;
			// Only this object's own components are copied, not its children; Unity clones the
			// whole hierarchy.
			foreach (Component c in original.components) {
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (!f.IsPublic && t.Assembly != typeof(Object).Assembly) continue;
						object value = f.GetValue(c);
						// Copied references still point at the original's objects, whereas Unity
						// redirects references inside the cloned hierarchy to the copies.
						f.SetValue(n, value is Array ? ((Array)value).Clone() : value);
					}
				copy.Attach(n);
			}
			holdAwake--;
			AwakeAll(copy);
			return copy;
		}
	}
}
