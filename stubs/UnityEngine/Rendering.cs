// Stand-in for the game engine's rendering side: Renderer, SpriteRenderer, MeshRenderer, Sprite, Material,
// Shader, Texture/Texture2D, Camera (orthographic / perspective screen<->world math over Screen.width/height),
// TextMesh, Font, ParticleSystem and GUILayout. They hold their values and draw nothing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Shader : Object
	{
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		internal Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { name = source.name; shader = source.shader; renderQueue = source.renderQueue; foreach (var kv in source.m_props) m_props[kv.Key] = kv.Value; }
		public Shader shader { get; set; }
		public int renderQueue { get; set; } = 2000;
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public bool HasProperty(string name) => m_props.ContainsKey(name);
		public void SetColor(string name, Color value) => m_props[name] = value;
		public Color GetColor(string name) => m_props.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
		public void SetFloat(string name, float value) => m_props[name] = value;
		public float GetFloat(string name) => m_props.TryGetValue(name, out object v) && v is float f ? f : 0f;
	}

	public abstract class Texture : Object
	{
		public virtual int width { get; protected set; } = 2;
		public virtual int height { get; protected set; } = 2;
	}

	public class Texture2D : Texture
	{
		internal Texture2D() : this(2, 2) { }
		public Texture2D(int width, int height) { this.width = Math.Max(1, width); this.height = Math.Max(1, height); }
		// Reads the size from a PNG header (the image itself is not decoded).
		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24 || data[0] != 0x89 || data[1] != (byte)'P' || data[2] != (byte)'N' || data[3] != (byte)'G') return false;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}
	}

	// A blank sprite is 100 x 100 pixels at 100 pixels a unit: one unit square, pivot in the centre.
	public sealed class Sprite : Object
	{
		internal Sprite() { }
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; } = new Rect(0, 0, 100, 100);
		public Vector2 pivot { get; private set; } = new Vector2(50, 50);
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(new Vector3((rect.width / 2f - pivot.x) / pixelsPerUnit, (rect.height / 2f - pivot.y) / pixelsPerUnit, 0f), new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0f));
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) =>
			new Sprite { texture = texture, rect = rect, pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height), pixelsPerUnit = pixelsPerUnit, name = texture != null ? texture.name : "" };
	}

	public abstract class Renderer : Component
	{
		static readonly Material s_default = new Material { name = "Sprites-Default" };
		Material m_shared = s_default;   // as in the engine, a renderer starts with the default material
		bool m_instanced;
		public bool enabled { get; set; } = true;
		public int sortingLayerID { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingOrder { get; set; }
		public Material sharedMaterial { get => m_shared; set { m_shared = value; m_instanced = false; } }
		// As in the engine, reading .material gives this renderer its own copy of the shared material.
		public Material material
		{
			get
			{
				if (!m_instanced && m_shared != null) { m_shared = new Material(m_shared) { name = m_shared.name + " (Instance)" }; m_instanced = true; }
				return m_shared;
			}
			set { m_shared = value; m_instanced = true; }
		}
		protected virtual Vector3 LocalSize => Vector3.one;
		protected virtual Vector3 LocalCenter => Vector3.zero;
		// World-space box around the renderer's local box (a unit cube, or the sprite) in the object's transform.
		public Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 e = LocalSize * 0.5f, c = LocalCenter;
				var b = new Bounds(t.TransformPoint(c), Vector3.zero);
				for (int i = 0; i < 8; i++)
					b.Encapsulate(t.TransformPoint(c + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		protected override Vector3 LocalSize => sprite != null ? sprite.bounds.size : Vector3.zero;
		protected override Vector3 LocalCenter => sprite != null ? sprite.bounds.center : Vector3.zero;
	}

	public sealed class Camera : Behaviour
	{
		// The first enabled camera on an active object tagged "MainCamera".
		public static Camera main => EngineLoop.SceneObjects().Where(g => g.activeInHierarchy && g.CompareTag("MainCamera"))
			.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth => Mathf.RoundToInt(Screen.width * rect.width);
		public int pixelHeight => Mathf.RoundToInt(Screen.height * rect.height);
		public Rect pixelRect => new Rect(Screen.width * rect.x, Screen.height * rect.y, pixelWidth, pixelHeight);
		public float aspect => pixelHeight == 0 ? 1f : (float)pixelWidth / pixelHeight;

		float HalfHeight(float distance) => orthographic ? orthographicSize : Mathf.Abs(distance) * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float hh = HalfHeight(l.z), hw = hh * aspect;
			if (hh == 0f) return new Vector3(0.5f, 0.5f, l.z);
			return new Vector3((l.x / hw + 1f) * 0.5f, (l.y / hh + 1f) * 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float hh = HalfHeight(v.z), hw = hh * aspect;
			Vector3 l = new Vector3((v.x * 2f - 1f) * hw, (v.y * 2f - 1f) * hh, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3((s.x - pixelRect.x) / pixelWidth, (s.y - pixelRect.y) / pixelHeight, s.z);
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(pixelRect.x + v.x * pixelWidth, pixelRect.y + v.y * pixelHeight, v.z);
		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ScreenToWorldPoint(Vector3 s) => ViewportToWorldPoint(ScreenToViewportPoint(s));
	}

	public enum TextAnchor { MiddleCenter = 4 }

	public sealed class Font : Object
	{
		public Font() { }
		public Font(string name) { this.name = name; }
		public Material material { get; set; }
	}

	[RequireComponent(typeof(MeshRenderer))]
	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Font font { get; set; }
		public int fontSize { get; set; }
		public TextAnchor anchor { get; set; }
		public Color color { get; set; } = Color.white;
	}

	// Stand-in for the engine's particle system: plays and stops (a non-looping system stops by itself after
	// its duration plus the particles' lifetime of game time; a play-on-awake one starts when its object is
	// active), shows nothing.
	[RequireComponent(typeof(ParticleSystemRenderer))]
	public sealed class ParticleSystem : Component
	{
		bool m_playing, m_played;
		float m_startTime;
		public bool playOnAwake { get; set; } = true;
		public bool loop { get; set; } = true;
		public float duration { get; set; } = 5f;
		public float startLifetime { get; set; } = 5f;
		public float startSize { get; set; } = 1f;

		bool Running => m_playing && (loop || Time.time - m_startTime < duration + startLifetime);
		void CheckAutoPlay() { if (!m_played && playOnAwake && (object)gameObject != null && gameObject.activeInHierarchy) Play(false); }
		public bool isPlaying { get { CheckAutoPlay(); return Running; } }
		public bool isStopped { get { CheckAutoPlay(); return !Running; } }

		IEnumerable<ParticleSystem> Family(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this };
		public void Play() => Play(true);
		public void Play(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { if (!p.Running) p.m_startTime = Time.time; p.m_playing = p.m_played = true; } }
		public void Stop() => Stop(true);
		public void Stop(bool withChildren) { foreach (ParticleSystem p in Family(withChildren)) { p.m_playing = false; p.m_played = true; } }
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Emit(int count) { }
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	// Stand-in for the engine's immediate-mode GUI layout: draws nothing; it keeps what each OnGUI pass showed
	// (EngineLoop.GuiDrawn), and a button is pressed when the host asked for a press on its text.
	public static class GUILayout
	{
		internal static readonly List<string> s_drawn = new List<string>();
		internal static string s_click;
		internal static void BeginFrame() => s_drawn.Clear();
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static bool Button(string text)
		{
			s_drawn.Add("[" + text + "]");
			if (s_click != text) return false;
			s_click = null;
			return true;
		}
		public static string TextArea(string text) { s_drawn.Add(text); return text; }
	}
}
