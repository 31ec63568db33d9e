// Stand-in for the engine's rendering and effect components: nothing is drawn. Assets are blank
// placeholders (Sprite, Texture2D, Material, Shader); Renderer, Camera, ParticleSystem and
// Animator keep the state the scripts set and read; Screen is a fixed phone screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute { public RequireComponent(Type type) { } }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menu) { } }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) { } }

	public static class Screen
	{
		/// <summary>
		/// Settable and 640 by 1136 here, where Unity's are read-only and report the real display.
		/// </summary>
		public static int width { get; set; } = 640;
		public static int height { get; set; } = 1136;
		public static float dpi { get { return 326f; } }
	}

	public struct LayerMask
	{
		/// <summary>The project's layers: the engine's built-in ones and the game's own.</summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "BG", "PopupWindow" };

		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
		public static int NameToLayer(string layerName) { return Array.IndexOf(names, layerName); }
		public static string LayerToName(int layer) { return layer >= 0 && layer < names.Length ? names[layer] : string.Empty; }
	}

	public class Texture : Object
	{
		public int width { get; set; } = 1;
		public int height { get; set; } = 1;
	}
	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}
	public class Sprite : Object
	{
		public Texture2D texture { get; internal set; } = new Texture2D(1, 1);
		public Rect rect { get { return new Rect(0, 0, texture.width, texture.height); } }
	}
	public class Shader : Object
	{
		/// <summary>
		/// Returns a new shader carrying the name for any name, where Unity returns null for a
		/// shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}
	public class Material : Object
	{
		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }
		public Shader shader { get; set; }
		public Material(Shader shader) { this.shader = shader; }
		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; shader = source.shader; }
	}

	public class Renderer : Component
	{
		[SerializeField] Material sharedMaterialValue = new Material((Shader)null);
		Material instanceMaterial;
		public bool enabled { get; set; } = true;
		/// <summary>As in the engine, this renderer's own copy of its shared material, made on first use.</summary>
		public Material material
		{
			get { return instanceMaterial ?? (instanceMaterial = new Material(sharedMaterialValue)); }
			set { instanceMaterial = value; }
		}
		public Material sharedMaterial { get { return sharedMaterialValue; } set { sharedMaterialValue = value; } }
		public int sortingOrder { get; set; }
	}
	public class MeshRenderer : Renderer { }
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	/// <summary>
	/// An orthographic camera looking down +z; it draws into its rect of the screen (0 to 1 of
	/// Screen.width x Screen.height), orthographicSize world units above and below its centre.
	/// </summary>
	public class Camera : Behaviour
	{
		public bool orthographic = true;
		public float orthographicSize = 1f;
		public Rect rect = new Rect(0f, 0f, 1f, 1f);
		public float nearClipPlane = 0.3f;
		public float farClipPlane = 1000f;
		public float depth;
		public int cullingMask = -1;

		public static Camera main
		{
			// With no camera tagged MainCamera this falls back to any camera, where Unity's
			// Camera.main gives null.
			get { return FindObjectsOfType<Camera>().FirstOrDefault(c => c.tag == "MainCamera") ?? FindObjectOfType<Camera>(); }
		}

		/// <summary>
		/// Full screen size whatever the rect, where Unity gives the pixel size of the camera's
		/// viewport.
		/// </summary>
		public int pixelWidth { get { return Screen.width; } }
		public int pixelHeight { get { return Screen.height; } }
		float UnitsPerPixel { get { return 2f * orthographicSize / (rect.height * Screen.height); } }
		Vector2 ScreenCentre { get { return new Vector2(rect.center.x * Screen.width, rect.center.y * Screen.height); } }

		/// <summary>
		/// Orthographic whatever the orthographic field says, and blind to rotation, where Unity
		/// uses perspective when it is false and follows the camera's facing.
		/// </summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			Vector2 o = ScreenCentre;
			return new Vector3(c.x + (p.x - o.x) * UnitsPerPixel, c.y + (p.y - o.y) * UnitsPerPixel, c.z + p.z);
		}
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 c = transform.position;
			Vector2 o = ScreenCentre;
			return new Vector3((p.x - c.x) / UnitsPerPixel + o.x, (p.y - c.y) / UnitsPerPixel + o.y, p.z - c.z);
		}
		public Ray ScreenPointToRay(Vector3 p) { return new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, nearClipPlane)), Vector3.forward); }
	}

	public class ParticleSystem : Component
	{
		bool playing;
		public bool enableEmission { get; set; } = true;
		public bool isPlaying { get { return playing; } }
		public bool loop { get; set; } = true;
		/// <summary>
		/// Nothing is emitted, and isPlaying stays true until Stop even with loop off, where
		/// Unity's system stops by itself.
		/// </summary>
		public void Play() { playing = true; }
		public void Stop() { playing = false; }
		public void Clear() { }
	}

	/// <summary>Keeps the state the scripts set; a played state ends after StateLength seconds.</summary>
	public class Animator : Behaviour
	{
		public const float StateLength = 0.5f;

		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		float stateStart;

		public string currentState { get; private set; }
		public float speed { get; set; } = 1f;

		public void Play(string stateName) { Play(stateName, -1, 0f); }
		public void Play(string stateName, int layer) { Play(stateName, layer, 0f); }
		public void Play(string stateName, int layer, float normalizedTime)
		{
			currentState = stateName;
			stateStart = Time.time - normalizedTime * StateLength;
		}
		/// <summary>
		/// Switches at once with no blend, where Unity fades between the states over the duration.
		/// </summary>
		public void CrossFade(string stateName, float transitionDuration) { Play(stateName); }
		public void Rebind() { currentState = null; }
		public void SetTrigger(string name) { parameters[name] = true; }
		public void ResetTrigger(string name) { parameters.Remove(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public bool GetBool(string name) { object v; return parameters.TryGetValue(name, out v) && (bool)v; }
		public void SetInteger(string name, int value) { parameters[name] = value; }
		public int GetInteger(string name) { object v; return parameters.TryGetValue(name, out v) ? (int)v : 0; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { object v; return parameters.TryGetValue(name, out v) ? (float)v : 0f; }
		/// <summary>
		/// True once the played state's half second has passed, where Unity reports true only while
		/// a transition is blending.
		/// </summary>
		public bool IsInTransition(int layer) { return currentState != null && Time.time >= stateStart + StateLength; }
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer)
		{
			return new AnimatorStateInfo(currentState, currentState == null ? 1f : (Time.time - stateStart) / StateLength);
		}
	}

	public struct AnimatorStateInfo
	{
		readonly string state;
		public float normalizedTime { get; }
		internal AnimatorStateInfo(string state, float normalizedTime) { this.state = state; this.normalizedTime = normalizedTime; }
		public bool IsName(string name) { return state != null && (state == name || state.EndsWith("." + name)); }
	}

	public partial struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
		public float xMin { get { return x; } }
		public float yMin { get { return y; } }
		public float xMax { get { return x + width; } }
		public float yMax { get { return y + height; } }
		public Vector2 center
		{
			get { return new Vector2(x + width / 2, y + height / 2); }
			set { x = value.x - width / 2; y = value.y - height / 2; }
		}
		public bool Contains(Vector2 p) { return p.x >= xMin && p.x < xMax && p.y >= yMin && p.y < yMax; }
		public bool Contains(Vector3 p) { return Contains((Vector2)p); }
	}

	public struct Ray
	{
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
		public Vector3 GetPoint(float distance) { return origin + direction * distance; }
	}
}
