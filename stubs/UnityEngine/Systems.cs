// A plain stand-in for the Unity engine: time, keyboard, screen, application, settings, resources, log and physics.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public static class Time
	{
		// The frame's length that the host gives to Engine.Frame.
		public static float deltaTime { get; internal set; }
	}

	public enum KeyCode { None, Backspace, Return, Escape, Space, Z, UpArrow, DownArrow, RightArrow, LeftArrow }

	public static class Input
	{
		static HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
		static bool reset;
		public static string inputString { get; private set; } = string.Empty;

		// Stand-in only: the host sets the keys held in this frame and the characters typed.
		public static void SetKeys(IEnumerable<KeyCode> keys, string typed = "") {
			held = new HashSet<KeyCode>(keys);
			inputString = typed;
		}

		internal static void EndFrame() {
			before = held;
			held = new HashSet<KeyCode>(held);
			inputString = string.Empty;
			reset = false;
		}

		public static bool GetKey(KeyCode k) { return !reset && held.Contains(k); }
		public static bool GetKeyDown(KeyCode k) { return !reset && held.Contains(k) && !before.Contains(k); }
		public static bool GetKeyUp(KeyCode k) { return !reset && !held.Contains(k) && before.Contains(k); }
		public static bool GetKeyDown(string name) { return GetKeyDown((KeyCode)Enum.Parse(typeof(KeyCode), name, true)); }
		public static void ResetInputAxes() { reset = true; }
	}

	public struct Resolution
	{
		public int width, height;
		public Resolution(int width, int height) { this.width = width; this.height = height; }
	}

	public static class Screen
	{
		public static int width { get; private set; } = 1280;
		public static int height { get; private set; } = 720;
		public static bool fullScreen = true;
		public static bool showCursor = true;
		// The mode in force: a change of fullScreen takes effect when the frame ends.
		internal static bool shownFullScreen = true;
		// Full screen, the resolution set; in a window, the desktop's.
		public static Resolution currentResolution {
			get { return shownFullScreen ? new Resolution(width, height) : new Resolution(1920, 1080); }
		}
		public static Resolution[] resolutions {
			get { return new[] { new Resolution(1024, 768), new Resolution(1280, 720), new Resolution(1600, 900), new Resolution(1920, 1080) }; }
		}
		public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		public static bool runInBackground;
		// Stand-in only: set by Quit, read by the host.
		public static bool quitting;
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }
		public static void Quit() { quitting = true; }
		// Stand-in only: what builds the scene of that name, in place of a scene file.
		public static void AddScene(string name, Action build) { Engine.scenes[name] = build; }
	}

	public static class QualitySettings
	{
		public static int level { get; private set; }
		public static void SetQualityLevel(int index) { level = index; }
	}

	public static class Resources
	{
		static Dictionary<string, List<Object>> folders = new Dictionary<string, List<Object>>();

		public static Object[] LoadAll(string path) {
			return folders.ContainsKey(path) ? folders[path].ToArray() : new Object[0];
		}

		// Stand-in only: a prefab under that folder; it never gets messages.
		public static GameObject AddPrefab(string path, string name) {
			if (!folders.ContainsKey(path)) folders[path] = new List<Object>();
			GameObject g = new GameObject(name, true);
			folders[path].Add(g);
			return g;
		}
	}

	public static class Debug
	{
		// Stand-in only: what was logged, the newest last.
		public static List<string> lines = new List<string>();
		public static void Log(object message) { lines.Add(message.ToString()); }
		public static void LogException(Exception e) { Engine.errors.Add(e); Log(e); }
	}

	public static class Physics
	{
		static HashSet<int> ignored = new HashSet<int>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		public static void IgnoreLayerCollision(int a, int b) { ignored.Add(a * 32 + b); ignored.Add(b * 32 + a); }

		static float Radius(Collider c) {
			Vector3 s = c.transform.localScale;
			return (c is SphereCollider ? ((SphereCollider)c).radius : 0.5f) * Math.Max(Math.Abs(s.x), Math.Abs(s.y));
		}

		static Collider[] Live() {
			return Engine.Objects.SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToArray();
		}

		public static Collider[] OverlapSphere(Vector3 position, float radius) {
			return Live().Where(c => (c.transform.position - position).magnitude < radius + Radius(c)).ToArray();
		}

		// Pairs whose spheres start to overlap get OnTriggerEnter on both objects.
		internal static void Step() {
			Collider[] all = Live().Where(c => c.gameObject.bornFrame < Engine.frameCount).ToArray();
			float[] radii = all.Select(Radius).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			List<(Collider, Collider)> entered = new List<(Collider, Collider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++) {
					if (ignored.Contains(all[i].gameObject.layer * 32 + all[j].gameObject.layer)) continue;
					if ((all[i].transform.position - all[j].transform.position).magnitude >= radii[i] + radii[j]) continue;
					now.Add((all[i], all[j]));
					if (!touching.Contains((all[i], all[j]))) entered.Add((all[i], all[j]));
				}
			touching = now;
			foreach ((Collider a, Collider b) in entered) {
				if (!a.gameObject.destroyed) Engine.SendAll(a.gameObject, "OnTriggerEnter", b);
				if (!b.gameObject.destroyed) Engine.SendAll(b.gameObject, "OnTriggerEnter", a);
			}
		}
	}
}
