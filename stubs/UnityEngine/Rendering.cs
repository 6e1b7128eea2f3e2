// Stand-in for the Unity 5 engine API (UnityEngine): Camera, materials, textures, renderers, GUI elements (nothing is drawn).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		internal static Camera cached;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float aspect => (float)Screen.width / Screen.height;

		static bool IsMain(Camera c) => c != null && c.isActiveAndEnabled && c.gameObject.tag == "MainCamera";
		public static Camera main
		{
			get
			{
				if (!IsMain(cached)) cached = EngineLoop.components.OfType<Camera>().FirstOrDefault(IsMain);
				return cached;
			}
		}

		public Ray ScreenPointToRay(Vector3 position)
		{
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			var local = new Vector3((2f * position.x / Screen.width - 1f) * t * aspect, (2f * position.y / Screen.height - 1f) * t, 1f);
			Vector3 dir = transform.rotation * local;
			return new Ray(transform.position + dir * nearClipPlane, dir);
		}
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			float t = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			if (Math.Abs(p.z) < 1e-6f) p.z = 1e-6f;
			return new Vector3((p.x / (p.z * t * aspect) + 1f) * 0.5f * Screen.width, (p.y / (p.z * t) + 1f) * 0.5f * Screen.height, p.z);
		}
	}

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> known = new Dictionary<string, Shader>();
		/// <summary>
		/// An unknown name gives a new shader with that name in this stub, unlike Unity, which
		/// returns null when no shader of that name exists.
		/// </summary>
		public static Shader Find(string name)
		{
			if (!known.TryGetValue(name, out Shader s)) known[name] = s = new Shader { name = name };
			return s;
		}
	}

	public class Material : Object
	{
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();
		internal Renderer owner;
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; name = shader != null ? shader.name : ""; }
		public Material(Material source) { name = source.name; CopyPropertiesFromMaterial(source); }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Color GetColor(string propertyName) => colors.TryGetValue(propertyName, out Color c) ? c : Color.white;
		public void SetColor(string propertyName, Color color) => colors[propertyName] = color;
		public float GetFloat(string propertyName) => floats.TryGetValue(propertyName, out float f) ? f : 0f;
		public void SetFloat(string propertyName, float value) => floats[propertyName] = value;
		public void CopyPropertiesFromMaterial(Material mat)
		{
			shader = mat.shader;
			colors = new Dictionary<string, Color>(mat.colors);
			floats = new Dictionary<string, float>(mat.floats);
		}
		internal override Object CloneAsset()
		{
			var m = (Material)base.CloneAsset();
			m.owner = null;
			m.CopyPropertiesFromMaterial(this);
			return m;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height)
		{
			base.width = width; base.height = height;
			pixels = new Color[width * height];
		}
		public void SetPixel(int x, int y, Color color)
		{
			if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = color;
		}
		/// <summary>
		/// Does nothing here, whereas Unity uploads the changed pixels to the graphics card.
		/// </summary>
		public void Apply() { }
		internal override Object CloneAsset()
		{
			var t = (Texture2D)base.CloneAsset();
			t.pixels = (Color[])pixels.Clone();
			return t;
		}
	}

	public class Renderer : Component
	{
		Material[] mats = new Material[0];
		public bool enabled { get; set; } = true;
		public Material sharedMaterial
		{
			get => mats.Length > 0 ? mats[0] : null;
			set { if (mats.Length == 0) mats = new Material[1]; else mats = (Material[])mats.Clone(); mats[0] = value; }
		}
		public Material[] sharedMaterials { get => (Material[])mats.Clone(); set => mats = (Material[])value.Clone(); }
		// like the engine, reading material(s) gives this renderer its own copy the first time
		public Material material
		{
			get { Own(0); return sharedMaterial; }
			set => sharedMaterial = value;
		}
		public Material[] materials
		{
			get { for (int i = 0; i < mats.Length; i++) Own(i); return (Material[])mats.Clone(); }
			set => sharedMaterials = value;
		}
		void Own(int i)
		{
			if (i >= mats.Length || mats[i] == null || mats[i].owner == this) return;
			mats = (Material[])mats.Clone();
			mats[i] = new Material(mats[i]) { owner = this, name = mats[i].name + " (Instance)" };
		}
	}

	public class MeshRenderer : Renderer { }

	public class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
		public int fontSize { get; set; }
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) => GetScreenRect().Contains(screenPosition);
		public virtual Rect GetScreenRect() => new Rect();
	}

	public sealed class GUITexture : GUIElement
	{
		public Color color { get; set; } = new Color(0.5f, 0.5f, 0.5f, 0.5f);
		public Texture texture { get; set; }
		public Rect pixelInset { get; set; }
		// the rect from transform.position in viewport units, offset and sized by pixelInset
		public override Rect GetScreenRect()
		{
			Vector3 p = transform.position;
			Rect i = pixelInset;
			return new Rect(p.x * Screen.width + i.x, p.y * Screen.height + i.y, i.width, i.height);
		}
	}

	public sealed class GUILayer : Behaviour { }

	public sealed class AudioListener : Behaviour
	{
		public static float volume { get; set; } = 1f;
	}

	public static class GUI
	{
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;
		public static void DrawTexture(Rect position, Texture image) { }
	}

	public static class GUIUtility
	{
		public static void RotateAroundPivot(float angle, Vector2 pivotPoint)
		{
			float c = Mathf.Cos(angle * Mathf.Deg2Rad), s = Mathf.Sin(angle * Mathf.Deg2Rad);
			float px = pivotPoint.x, py = pivotPoint.y;
			Matrix4x4 r = Matrix4x4.Make(c, -s, 0, px - c * px + s * py, s, c, 0, py - s * px - c * py, 0, 0, 1, 0, 0, 0, 0, 1);
			GUI.matrix = r * GUI.matrix;
		}
	}

	public static class QualitySettings
	{
		internal static int level;
		public static float shadowDistance { get; set; }
		public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
		/// <summary>
		/// This stub clamps to a fixed 0 to 5, only stores the index and ignores
		/// applyExpensiveChanges. Unity clamps to the levels defined in the project and applies
		/// that level's settings.
		/// </summary>
		public static void SetQualityLevel(int index, bool applyExpensiveChanges) => level = Mathf.Clamp(index, 0, 5);
	}

	public static class RenderSettings
	{
		public static bool fog { get; set; }
		public static float fogStartDistance { get; set; }
		public static float fogEndDistance { get; set; } = 300f;
	}
}
