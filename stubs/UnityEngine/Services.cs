// Stand-in for the game engine: application, time, input, screen, log, saved preferences, resources
// and the web request, with the enums and attributes the scripts use.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }
	public enum TouchPhase { Began, Moved, Stationary, Ended }
	public enum EventType { MouseUp, Repaint }
	public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, OSXWebPlayer, WindowsWebPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer }
	public enum SystemLanguage { Chinese, Czech, Danish, Dutch, English, Finnish, French, German, Hungarian, Italian, Japanese, Korean, Norwegian, Polish, Russian, Spanish, Swedish }
	public enum KeyCode
	{
		None, Backspace, Tab, Return, Escape, Space,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		UpArrow, DownArrow, RightArrow, LeftArrow, RightShift, LeftShift, RightControl, LeftControl
	}

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public static class Application
	{
		public static RuntimePlatform platform => Host.Platform;
		public static bool isWebPlayer => Host.IsWebPlayer;
		public static bool isEditor => Host.IsEditor;
		/// <summary>
		/// Always true in this stub; in Unity it is false in the editor outside play mode.
		/// </summary>
		public static bool isPlaying => true;
		public static string absoluteURL => Host.AbsoluteURL;
		public static SystemLanguage systemLanguage => Host.Language;
		public static string loadedLevelName { get; internal set; } = string.Empty;
		public static bool runInBackground { get; set; }

		/// <summary>The level loads at the end of the frame.</summary>
		public static void LoadLevel(string name) { Host.pendingLevel = name; }
		/// <summary>The level loads at the end of a frame in which no plain load is due.</summary>
		public static AsyncOperation LoadLevelAsync(string name)
		{
			Host.pendingOperation = new AsyncOperation { level = name };
			return Host.pendingOperation;
		}
		/// <summary>
		/// Only records the URL in Host.OpenedUrls, so no browser opens, unlike Unity.
		/// </summary>
		public static void OpenURL(string url) { Host.OpenedUrls.Add(url); }
		public static void ExternalCall(string functionName, params object[] args)
		{
			// Records the call as text with its arguments joined by commas, and no page script
			// runs, unlike Unity's web player.
			Host.PageCalls.Add(functionName + "(" + string.Join(", ", args) + ")");
		}
		public static void Quit() { Host.QuitRequested = true; }
	}

	public class AsyncOperation
	{
		internal string level;
		public bool isDone { get; internal set; }
		public float progress { get; internal set; }
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Screen
	{
		public static int width => Host.ScreenWidth;
		public static int height => Host.ScreenHeight;
	}

	public static class SystemInfo
	{
		public static int systemMemorySize => Host.SystemMemorySize;
		public static string deviceModel => Host.DeviceModel;
	}

	public static class QualitySettings
	{
		internal static int level;
		public static string[] names => Host.QualityNames;
		public static void SetQualityLevel(int index) { level = index; }
		public static int GetQualityLevel() => level;
	}

	public static class AudioListener
	{
		public static bool pause { get; set; }
	}

	public struct Touch
	{
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		internal static readonly HashSet<KeyCode> pendingDown = new HashSet<KeyCode>(), pendingUp = new HashSet<KeyCode>(), pressOnce = new HashSet<KeyCode>();
		internal static readonly HashSet<int> pendingButtonDown = new HashSet<int>(), pendingButtonUp = new HashSet<int>();
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly HashSet<int> buttonsHeld = new HashSet<int>(), buttonsDown = new HashSet<int>(), buttonsUp = new HashSet<int>();
		internal static Vector2? pendingClick, clickPoint;
		/// <summary>The mouse in GUI pixels, y down.</summary>
		internal static Vector2 GuiMouse;

		internal static void NextFrame()
		{
			down.Clear(); up.Clear(); buttonsDown.Clear(); buttonsUp.Clear();
			down.UnionWith(pendingDown); up.UnionWith(pendingUp);
			held.UnionWith(down); held.ExceptWith(up);
			pendingDown.Clear(); pendingUp.Clear();
			pendingUp.UnionWith(pressOnce); pressOnce.Clear();
			buttonsDown.UnionWith(pendingButtonDown); buttonsUp.UnionWith(pendingButtonUp);
			buttonsHeld.UnionWith(buttonsDown); buttonsHeld.ExceptWith(buttonsUp);
			pendingButtonDown.Clear(); pendingButtonUp.Clear();
			clickPoint = pendingClick; pendingClick = null;
		}

		internal static void Reset()
		{
			foreach (var set in new[] { pendingDown, pendingUp, pressOnce, held, down, up }) set.Clear();
			foreach (var set in new[] { pendingButtonDown, pendingButtonUp, buttonsHeld, buttonsDown, buttonsUp }) set.Clear();
			pendingClick = clickPoint = null;
			GuiMouse = Vector2.zero;
			touches = new Touch[0];
			acceleration = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool anyKey => held.Count > 0 || buttonsHeld.Count > 0 || buttonsDown.Count > 0;
		public static bool anyKeyDown => down.Count > 0 || buttonsDown.Count > 0;
		public static bool GetMouseButton(int button) => buttonsHeld.Contains(button) || buttonsDown.Contains(button);
		public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);
		public static bool GetMouseButtonUp(int button) => buttonsUp.Contains(button);
		/// <summary>Screen pixels, y up.</summary>
		public static Vector3 mousePosition => new Vector3(GuiMouse.x, Screen.height - GuiMouse.y, 0);
		public static Touch[] touches { get; internal set; } = new Touch[0];
		public static int touchCount => touches.Length;
		public static Vector3 acceleration { get; internal set; }
	}

	public static class Debug
	{
		static void Write(string level, object message)
		{
			// Entries only go into Host.Log with their level, and nothing reaches a console,
			// unlike Unity.
			Host.Log.Add(new LogEntry { Level = level, Message = message?.ToString() ?? "Null" });
		}
		public static void Log(object message) => Write("Log", message);
		public static void LogWarning(object message) => Write("Warning", message);
		public static void LogError(object message) => Write("Error", message);
	}

	/// <summary>Kept in memory; Save writes them to the host's file, which the next process reads.</summary>
	public static class PlayerPrefs
	{
		internal static string file;
		static Dictionary<string, string> values = new Dictionary<string, string>();

		internal static void Open(string path)
		{
			file = path;
			values = new Dictionary<string, string>();
			if (path != null && File.Exists(path))
				foreach (string line in File.ReadAllLines(path))
				{
					int tab = line.IndexOf('\t');
					if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
				}
		}

		/// <summary>
		/// Every value is kept as a string, so a key written with SetString("5") reads as 5 here,
		/// while Unity keeps the types apart and gives 0.
		/// </summary>
		public static int GetInt(string key) => values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : 0;
		public static string GetString(string key) => values.TryGetValue(key, out string v) ? v : string.Empty;
		public static void SetInt(string key, int value) { values[key] = value.ToString(); }
		public static void SetString(string key, string value) { values[key] = value; }
		public static void DeleteAll() { values.Clear(); }
		public static void Save()
		{
			if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
		}
	}

	public static class Resources
	{
		/// <summary>A TextAsset from the file of that name, any extension, in the Resources folder.</summary>
		public static Object Load(string name)
		{
			// Only files directly in the folder are searched, matched by bare name, so a subfolder
			// path such as "a/b", which Unity accepts, returns null here.
			if (!Directory.Exists(Host.ResourcesFolder)) return null;
			string path = Directory.GetFiles(Host.ResourcesFolder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
			return path == null ? null : new TextAsset(File.ReadAllText(path)) { name = name };
		}
	}

	/// <summary>A real HTTP GET, sent through the proxy that http_proxy names; without one it reports an error.</summary>
	public class WWW
	{
		readonly System.Threading.Tasks.Task task;
		string body, failure;
		Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

		public WWW(string url)
		{
			if (url == null) throw new ArgumentNullException(nameof(url));
			string proxy = Environment.GetEnvironmentVariable("http_proxy");
			if (string.IsNullOrEmpty(proxy))
			{
				failure = "Could not resolve host: no network";
				task = System.Threading.Tasks.Task.CompletedTask;
				return;
			}
			task = Fetch(url, proxy);
		}

		async System.Threading.Tasks.Task Fetch(string url, string proxy)
		{
			try
			{
				using HttpClient client = new HttpClient(new HttpClientHandler { Proxy = new System.Net.WebProxy(proxy), UseProxy = true });
				client.Timeout = TimeSpan.FromSeconds(10);
				using HttpResponseMessage response = await client.GetAsync(url);
				foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = string.Join(",", h.Value);
				body = await response.Content.ReadAsStringAsync();
				if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
			}
			catch (Exception e) { failure = e.Message; }
		}

		public bool isDone => task.IsCompleted;
		public string text => isDone ? body ?? string.Empty : string.Empty;
		public string error => isDone ? failure : null;
		public Dictionary<string, string> responseHeaders => isDone ? headers : new Dictionary<string, string>();
	}
}
