// A plain stand-in for the Unity engine: colliders, renderers, camera and GUI. Nothing is drawn here:
// each stores what is set, and the host shows it in the terminal.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// This stub never sleeps and WakeUp does nothing; in Unity a body can fall asleep when it
		/// comes to rest.
		/// </summary>
		public bool IsSleeping() { return false; }
		public void WakeUp() { }
	}

	public class Material : Object
	{
		public Color color = Color.white;
		public Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string property, Color c) { colors[property] = c; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material = new Material();
		// The object's position is in the camera's view, as of the last frame.
		public bool isVisible { get; internal set; }
	}

	public class MeshRenderer : Renderer { }

	public class TrailRenderer : Renderer { }

	public class LineRenderer : Renderer
	{
		public Vector3[] positions = new Vector3[0];
		public void SetVertexCount(int count) { Array.Resize(ref positions, count); }
		public void SetPosition(int index, Vector3 position) { positions[index] = position; }
	}

	// Perspective, 60 degrees vertical field, at its transform looking along +z.
	public class Camera : Behaviour
	{
		public Rect rect = new Rect(0, 0, 1, 1);
		public float fieldOfView = 60;

		/// <summary>
		/// Gives the first enabled camera in the scene; Unity instead gives the first enabled
		/// camera tagged MainCamera.
		/// </summary>
		public static Camera main {
			get { return Engine.Objects.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled); }
		}

		Vector2 HalfSize(float distance) {
			float half = distance * (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector2(half * (Screen.width * rect.width) / (Screen.height * rect.height), half);
		}

		/// <summary>
		/// Uses only the camera's position and ignores its rotation, unlike Unity, which also turns
		/// the point into the camera's view.
		/// </summary>
		public Vector3 WorldToViewportPoint(Vector3 p) {
			Vector3 d = p - transform.position;
			Vector2 half = HalfSize(d.z);
			return new Vector3(0.5f + d.x / (2 * half.x), 0.5f + d.y / (2 * half.y), d.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v) {
			Vector2 half = HalfSize(v.z);
			return transform.position + new Vector3((v.x - 0.5f) * 2 * half.x, (v.y - 0.5f) * 2 * half.y, v.z);
		}

		internal bool Sees(Vector3 p) {
			Vector3 v = WorldToViewportPoint(p);
			return v.z > 0.3f && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
		}
	}

	public class Texture : Object { }

	public enum TextureWrapMode { Repeat, Clamp }

	public class Texture2D : Texture
	{
		public Color[] pixels;
		public int width;
		public TextureWrapMode wrapMode;
		public Texture2D(int width, int height) { this.width = width; pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
		/// <summary>
		/// Does nothing here; Unity uploads the set pixels to the graphics card.
		/// </summary>
		public void Apply() { }
	}

	public class Font : Object { }

	public class GUIText : Behaviour
	{
		public string text = string.Empty;
		public Material material = new Material();
		public Vector2 pixelOffset;
		public float lineSpacing = 1;
	}

	public class GUITexture : Behaviour
	{
		public Color color = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Rect pixelInset;
		public Texture texture;
	}

	public enum TextAnchor { UpperLeft, MiddleLeft }

	public enum FontStyle { Normal, Bold }

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public Font font;
		public int fontSize;
		public FontStyle fontStyle;
		public TextAnchor alignment;
		public GUIStyleState normal = new GUIStyleState();
		public RectOffset padding = new RectOffset(0, 0, 0, 0);
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) {
			font = other.font; fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment;
			normal = new GUIStyleState { textColor = other.normal.textColor, background = other.normal.background };
			padding = other.padding;
		}
	}

	public class GUIContent
	{
		public string text;
		public Texture image;
		public GUIContent(string text, Texture image) { this.text = text; this.image = image; }
	}

	public static class GUI
	{
		public static int depth;
		// Stand-in only: the labels of this frame's OnGUI, in order.
		public static List<(Rect rect, string text, GUIStyle style)> labels = new List<(Rect, string, GUIStyle)>();
		public static void Label(Rect position, string text, GUIStyle style) { labels.Add((position, text, style)); }
		public static void Label(Rect position, GUIContent content, GUIStyle style) { Label(position, content.text, style); }
	}
}
