// Stand-in for the game engine: camera, animation, sound, colliders, renderers and assets.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A perspective camera, 60° field of view, looking along its forward axis.</summary>
	public class Camera : Behaviour
	{
		public float fieldOfView = 60;

		public static Camera main => Host.components.OfType<Camera>()
			.FirstOrDefault(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && c.tag == "MainCamera");

		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public Rect pixelRect => new Rect(0, 0, pixelWidth, pixelHeight);

		float HalfHeight(float z) => z * Mathf.Sin(fieldOfView * Mathf.Deg2Rad / 2) / Mathf.Cos(fieldOfView * Mathf.Deg2Rad / 2);
		float Aspect => (float)pixelWidth / pixelHeight;

		/// <summary>z is the distance along the view axis.</summary>
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = HalfHeight(local.z);
			return new Vector3(0.5f + local.x / (2 * h * Aspect), 0.5f + local.y / (2 * h), local.z);
		}

		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = HalfHeight(v.z);
			return transform.position + transform.rotation * new Vector3((v.x - 0.5f) * 2 * h * Aspect, (v.y - 0.5f) * 2 * h, v.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p) => ViewportToScreenPoint(WorldToViewportPoint(p));
		public Vector3 ViewportToScreenPoint(Vector3 v) => new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
		public Vector3 ScreenToViewportPoint(Vector3 s) => new Vector3(s.x / pixelWidth, s.y / pixelHeight, s.z);
	}

	public class AnimationClip : Object
	{
		public float length;
	}

	public class AnimationState
	{
		public string name;
		public AnimationClip clip;
		public float time;
		public WrapMode wrapMode;
		internal bool playing;
		public float length => clip.length;
	}

	/// <summary>One state per clip the host added; a playing state's time grows by the frame step.</summary>
	public class Animation : Behaviour, IEnumerable
	{
		public AnimationClip clip;
		internal List<AnimationState> states = new List<AnimationState>();
		string queued;

		internal override void CopyFrom(Component source, Func<object, object> map)
		{
			Animation a = (Animation)source;
			enabled = a.enabled;
			clip = a.clip;
			states = a.states.Select(s => new AnimationState { name = s.name, clip = s.clip, wrapMode = s.wrapMode }).ToList();
		}

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { name = newName, clip = clip });
			if (this.clip == null) this.clip = clip;
		}

		public AnimationState this[string name] => states.FirstOrDefault(s => s.name == name);
		public AnimationClip GetClip(string name) => this[name]?.clip;
		public IEnumerator GetEnumerator() => states.ToArray().GetEnumerator();
		public bool isPlaying => states.Any(s => s.playing);

		public bool Play() => clip != null && Play(states.FirstOrDefault(s => s.clip == clip)?.name ?? string.Empty);

		public bool Play(string name)
		{
			AnimationState state = this[name];
			if (state == null) return false;
			foreach (AnimationState s in states) s.playing = false;
			state.time = 0;
			state.playing = true;
			queued = null;
			return true;
		}

		/// <summary>A state that is already playing keeps its time.</summary>
		public void CrossFade(string name)
		{
			AnimationState state = this[name];
			if (state == null) return;
			bool wasPlaying = state.playing;
			foreach (AnimationState s in states) s.playing = false;
			if (!wasPlaying) state.time = 0;
			// The switch is instant here, with no blend; Unity's CrossFade fades between the
			// animations over a default of 0.3 seconds.
			state.playing = true;
			queued = null;
		}

		public AnimationState CrossFadeQueued(string name)
		{
			if (!isPlaying) Play(name);
			else queued = name;
			return this[name];
		}

		internal void Advance(float step)
		{
			foreach (AnimationState s in states.Where(s => s.playing).ToArray())
			{
				s.time += step;
				if ((s.wrapMode == WrapMode.Once || s.wrapMode == WrapMode.Default) && s.time >= s.length)
				{
					s.playing = false;
					s.time = 0;
					if (queued != null) Play(queued);
				}
			}
		}
	}

	public class AudioClip : Object
	{
		public float length;
	}

	/// <summary>Plays its clip for the clip's length; every clip started is recorded in Host.Sounds.</summary>
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public bool mute;
		public float volume = 1;
		public bool playOnAwake = true;
		public float minDistance = 1;
		float played = -1;

		public bool isPlaying => played >= 0 && clip != null;

		public void Play()
		{
			played = clip == null ? -1 : 0;
			if (clip != null) Host.Sounds.Add(clip.name);
		}

		public void Stop() { played = -1; }

		public void PlayOneShot(AudioClip oneShot)
		{
			if (oneShot != null) Host.Sounds.Add(oneShot.name);
		}

		internal void Advance(float step)
		{
			if (!isPlaying) return;
			played += step;
			if (!loop && played >= clip.length) played = -1;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		/// <summary>
		/// Only BoxCollider pairs ever overlap in this stub; Unity also tests sphere, capsule and
		/// mesh colliders.
		/// </summary>
		internal virtual bool Overlaps(Collider other) => false;
	}

	/// <summary>An axis-aligned box at the object's world position plus center.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center = Vector3.zero;
		public Vector3 size = Vector3.one;

		internal override bool Overlaps(Collider other)
		{
			if (!(other is BoxCollider b)) return false;
			// Rotation and scale are ignored, so the box stays axis-aligned at its own size;
			// Unity's box turns and scales with its transform.
			Vector3 d = (transform.position + center) - (b.transform.position + b.center);
			return Mathf.Abs(d.x) * 2 < size.x + b.size.x && Mathf.Abs(d.y) * 2 < size.y + b.size.y && Mathf.Abs(d.z) * 2 < size.z + b.size.z;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material sharedMaterial;
		bool ownMaterial;

		/// <summary>Like the engine, the first read makes this renderer its own copy.</summary>
		public Material material
		{
			get
			{
				if (!ownMaterial && sharedMaterial != null) sharedMaterial = new Material(sharedMaterial);
				ownMaterial = true;
				return sharedMaterial;
			}
			set { sharedMaterial = value; ownMaterial = true; }
		}

		/// <summary>True while its object projects inside some camera's viewport.</summary>
		public bool isVisible => Host.components.OfType<Camera>().Any(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy && Inside(c.WorldToViewportPoint(transform.position)));
		/// <summary>
		/// Only the object's position point is tested against camera viewports; Unity decides
		/// visibility from the renderer's bounds.
		/// </summary>
		static bool Inside(Vector3 v) => v.z > 0 && v.x >= 0 && v.x <= 1 && v.y >= 0 && v.y <= 1;
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader, never null; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();
		public Color color = Color.white;
		public Texture mainTexture;

		public Material(Shader shader) { name = shader?.name ?? string.Empty; }
		public Material(Material source)
		{
			color = source.color; mainTexture = source.mainTexture; name = source.name;
			foreach (var p in source.properties) properties[p.Key] = p.Value;
		}

		public void SetFloat(string property, float value) { properties[property] = value; }
		public void SetTexture(string property, Texture value) { properties[property] = value; }
		public float GetFloat(string property) => properties.TryGetValue(property, out object v) ? (float)v : 0;
		public Texture GetTexture(string property) => properties.TryGetValue(property, out object v) ? (Texture)v : null;
	}

	public class Texture : Object
	{
	}

	public class Texture2D : Texture
	{
		/// <summary>
		/// The size is ignored; Unity's Texture2D keeps it as width and height.
		/// </summary>
		public Texture2D(int width, int height) { }
	}

	public class RenderTexture : Texture
	{
		/// <summary>
		/// The size and depth are not kept; Unity's RenderTexture stores them.
		/// </summary>
		public RenderTexture(int width, int height, int depth) { }
	}

	/// <summary>
	/// Blit writes nothing to dest in this stub; Unity renders the source through the material into
	/// it.
	/// </summary>
	public static class Graphics
	{
		/// <summary>Each blit is recorded with the material it went through.</summary>
		public static void Blit(Texture source, RenderTexture dest, Material mat) { Host.Blits.Add(mat); }
	}

	public class Font : Object
	{
		public Material material;
		public Font(string name) { this.name = name; material = new Material((Shader)null) { name = name }; }
	}

	public class TextAsset : Object
	{
		public string text { get; }
		public TextAsset(string text) { this.text = text; }
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public TextAnchor anchor;
		public Font font;
		public int fontSize;
		public float characterSize = 1;
	}

	public class GUIText : Behaviour
	{
		public Font font;
		public Material material;
		public Vector2 pixelOffset;
	}
}
