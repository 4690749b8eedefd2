// Stand-in for the game engine: the engine's own driver. It builds scenes, wakes objects, runs frames,
// feeds input and keeps what came out. Only example/ and the tests use it.
using System;
using System.Collections.Generic;
using System.Linq;

[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace UnityEngine
{
	/// <summary>One GUI draw of the last frame's Repaint pass, in screen pixels with y down.</summary>
	public sealed class Draw
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string Texture;
		public string Font;
		public Color Color;
		public override string ToString() => Kind + " " + Rect + " " + (Text ?? Texture);
	}

	public sealed class LogEntry
	{
		public string Level;
		public string Message;
	}

	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Component> components = new List<Component>();
		internal static readonly HashSet<Object> pendingDestroy = new HashSet<Object>();
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
		static bool building;
		internal static string pendingLevel;
		internal static AsyncOperation pendingOperation;
		internal static RenderTexture screenTexture = new RenderTexture(1, 1, 0);

		// Settings.
		public static float Step = 1 / 30f;
		public static int ScreenWidth = 1024;
		public static int ScreenHeight = 768;
		public static RuntimePlatform Platform = RuntimePlatform.WindowsPlayer;
		public static bool IsWebPlayer;
		public static bool IsEditor;
		public static string AbsoluteURL = string.Empty;
		public static SystemLanguage Language = SystemLanguage.English;
		public static int SystemMemorySize = 1024;
		public static string DeviceModel = "Stand-in";
		public static string[] QualityNames = new string[0];
		static readonly string defaultResources = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources");
		public static string ResourcesFolder = defaultResources;
		/// <summary>Where PlayerPrefs.Save writes and where they are read from; null keeps them in memory.</summary>
		public static string PlayerPrefsFile { get { return PlayerPrefs.file; } set { PlayerPrefs.Open(value); } }

		// What came out.
		public static readonly List<Draw> Draws = new List<Draw>();
		public static readonly List<string> OpenedUrls = new List<string>();
		public static readonly List<string> PageCalls = new List<string>();
		public static readonly List<LogEntry> Log = new List<LogEntry>();
		public static readonly List<string> Sounds = new List<string>();
		public static readonly List<Material> Blits = new List<Material>();
		public static bool QuitRequested;

		public static void Register(string scene, Action builder) { scenes[scene] = builder; }

		/// <summary>Loads a scene now: every root object not kept on load goes, then the builder runs.</summary>
		public static void LoadScene(string name)
		{
			foreach (GameObject go in Live().Where(g => g.transform.parent == null && !g.keepOnLoad).ToList())
				DestroyNow(go);
			Application.loadedLevelName = name;
			building = true;
			try
			{
				if (scenes.TryGetValue(name, out Action builder)) builder();
				else Debug.LogWarning("Scene " + name + " is not registered: it is empty");
			}
			finally { building = false; }
			foreach (Component c in components.ToArray()) AwakeOne(c);
		}

		public static void Seed(int seed) { Random.InitState(seed); }

		public static void Frame()
		{
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.NextFrame();
			Draws.Clear();
			foreach (MonoBehaviour b in Running()) StartOne(b);
			// Physics runs once per frame with the frame step, and no FixedUpdate is sent; Unity
			// steps physics at a fixed interval and calls FixedUpdate on each step.
			if (Time.deltaTime > 0) Physics();
			foreach (MonoBehaviour b in Running()) if (Runs(b)) { StartOne(b); Messages.Call(b, "Update"); }
			// Coroutines go on while their behaviour is disabled, and end with its object's deactivation.
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().Where(b => b.awoken && b.coroutines.Count > 0).ToArray())
				foreach (Coroutine c in b.coroutines.ToArray())
				{
					if (b.destroyed || !b.gameObject.activeInHierarchy) { b.coroutines.Clear(); break; }
					if (!c.done && c.Ready()) c.Step();
					if (c.done) b.coroutines.Remove(c);
				}
			foreach (Component c in components.ToArray())
				if (!c.destroyed && c.gameObject.activeInHierarchy)
				{
					if (c is Animation a && a.enabled) a.Advance(Time.deltaTime);
					if (c is AudioSource s && !AudioListener.pause) s.Advance(Time.deltaTime);
				}
			foreach (MonoBehaviour b in Running()) if (Runs(b)) Messages.Call(b, "LateUpdate");
			// Each image effect gets the same texture as source and destination; Unity gives it a
			// separate destination texture.
			foreach (Camera cam in components.OfType<Camera>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToArray())
				foreach (MonoBehaviour b in cam.gameObject.components.OfType<MonoBehaviour>().ToArray()) if (Runs(b)) Messages.Call(b, "OnRenderImage", screenTexture, screenTexture);
			// OnGUI sees only a MouseUp pass after a click and a Repaint pass; Unity also sends a
			// Layout event before each event, plus MouseDown, MouseDrag and key events.
			if (Input.clickPoint.HasValue) GuiPass(EventType.MouseUp);
			GuiPass(EventType.Repaint);
			Input.clickPoint = null;
			EndFrame();
		}

		public static void Frames(int count) { for (int i = 0; i < count; i++) Frame(); }

		/// <summary>Ends the player as the engine does: every live script gets OnApplicationQuit, then PlayerPrefs are saved.</summary>
		public static void Quit()
		{
			foreach (MonoBehaviour b in Running()) Messages.Call(b, "OnApplicationQuit");
			PlayerPrefs.Save();
		}

		/// <summary>The behaviours that run now; checked again before each call, as a script may disable another.</summary>
		static IEnumerable<MonoBehaviour> Running() => components.OfType<MonoBehaviour>().Where(Runs).ToArray();
		static bool Runs(MonoBehaviour b) => !b.destroyed && b.enabled && b.awoken && b.gameObject.activeInHierarchy;

		static void StartOne(MonoBehaviour b)
		{
			if (b.started || b.destroyed || !b.enabled) return;
			b.started = true;
			Messages.Call(b, "Start");
		}

		static void GuiPass(EventType type)
		{
			Event.current = new Event { type = type, mousePosition = Input.GuiMouse };
			foreach (MonoBehaviour b in Running())
			{
				if (!Runs(b) || Messages.Find(b.GetType(), "OnGUI").Length == 0) continue;
				StartOne(b);
				GUI.Reset();
				Messages.Call(b, "OnGUI");
			}
		}

		static void Physics()
		{
			Collider[] live = components.OfType<Collider>().Where(c => !c.destroyed && c.enabled && c.gameObject.activeInHierarchy).ToArray();
			HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < live.Length; i++)
				for (int j = i + 1; j < live.Length; j++)
					if (live[i].gameObject != live[j].gameObject && live[i].Overlaps(live[j]))
						now.Add((live[i], live[j]));
			foreach ((Collider a, Collider b) in now.ToArray())
			{
				if (touching.Contains((a, b))) continue;
				if (!a.destroyed && !b.destroyed && a.enabled && b.enabled)
				{
					Messages.Send(a.gameObject, "OnTriggerEnter", b);
					Messages.Send(b.gameObject, "OnTriggerEnter", a);
				}
			}
			touching.Clear();
			touching.UnionWith(now);
		}

		static void EndFrame()
		{
			while (pendingDestroy.Count > 0)
			{
				Object[] list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (Object o in list) DestroyNow(o);
			}
			components.RemoveAll(c => c.destroyed);
			objects.RemoveAll(o => o.destroyed);
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
			else if (pendingOperation != null)
			{
				AsyncOperation op = pendingOperation;
				pendingOperation = null;
				// A queued asynchronous load finishes at the end of the same frame that queued it;
				// Unity spreads it over frames, with progress rising in between.
				LoadScene(op.level);
				op.progress = 1;
				op.isDone = true;
			}
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(o => !o.destroyed).ToArray();

		internal static void DestroyNow(Object o)
		{
			if (o.destroyed) return;
			if (o is GameObject go)
			{
				foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
				foreach (Component c in go.components.ToArray()) DestroyComponent(c);
				go.transform.SetParentKeepLocal(null);
				go.destroyed = true;
			}
			else if (o is Transform t) DestroyNow(t.gameObject);
			else DestroyComponent((Component)o);
		}

		static void DestroyComponent(Component c)
		{
			if (c.awoken) Messages.Call(c, "OnDestroy");
			c.destroyed = true;
			if (!(c is Transform)) c.gameObject.components.Remove(c);
		}

		internal static void AwakeOne(Component c)
		{
			if (building || c.awoken || c.destroyed || !c.gameObject.activeInHierarchy) return;
			c.awoken = true;
			// Awake is the only wake-up message; Unity follows it with OnEnable, and sends
			// OnDisable before OnDestroy.
			Messages.Call(c, "Awake");
		}

		internal static void AwakeTree(GameObject go)
		{
			if (building) return;
			foreach (Component c in go.components.ToArray()) AwakeOne(c);
			foreach (Transform child in go.transform.children.ToArray()) AwakeTree(child.gameObject);
		}

		// Input.
		public static void Press(KeyCode key) { Input.pendingDown.Add(key); Input.pressOnce.Add(key); }
		public static void Hold(KeyCode key) { Input.pendingDown.Add(key); }
		public static void Release(KeyCode key) { Input.pendingUp.Add(key); }
		/// <summary>Points are in screen pixels with y down, as the GUI draws.</summary>
		public static void MoveMouse(Vector2 point) { Input.GuiMouse = point; }
		public static void MouseDown(int button, Vector2 point) { MoveMouse(point); Input.pendingButtonDown.Add(button); }
		public static void MouseUp(int button, Vector2 point)
		{
			MoveMouse(point);
			Input.pendingButtonUp.Add(button);
			if (button == 0) Input.pendingClick = point;
		}
		public static void Click(Vector2 point) { MouseDown(0, point); MouseUp(0, point); }
		public static void SetTouches(params Touch[] touches) { Input.touches = touches; }
		public static void SetAcceleration(Vector3 acceleration) { Input.acceleration = acceleration; }

		/// <summary>Every object gone, time at 0 and scale 1, input released, settings and outputs cleared.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.ToArray()) DestroyNow(go);
			objects.Clear(); components.Clear(); pendingDestroy.Clear(); touching.Clear(); scenes.Clear();
			pendingLevel = null; pendingOperation = null;
			Time.time = 0; Time.deltaTime = 0; Time.timeScale = 1;
			Input.Reset();
			AudioListener.pause = false;
			Step = 1 / 30f; ScreenWidth = 1024; ScreenHeight = 768;
			Platform = RuntimePlatform.WindowsPlayer; IsWebPlayer = false; IsEditor = false;
			AbsoluteURL = string.Empty; Language = SystemLanguage.English;
			SystemMemorySize = 1024; QualityNames = new string[0]; QualitySettings.level = 0; ResourcesFolder = defaultResources;
			Application.loadedLevelName = string.Empty;
			PlayerPrefs.Open(null);
			Draws.Clear(); OpenedUrls.Clear(); PageCalls.Clear(); Log.Clear(); Sounds.Clear(); Blits.Clear();
			QuitRequested = false;
		}
	}
}
