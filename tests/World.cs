using System;
using System.Linq;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds small scenes through the stand-in's host, as the engine joins a scene's objects.</summary>
static class World
{
	/// <summary>A fresh engine with a main camera and the default language.</summary>
	public static void Reset()
	{
		Host.Reset();
		Host.Seed(7);
		Locale.init("en");
		SoundPlayer.soundsOn = false;
	}

	/// <summary>Builds a scene with a main camera; Awake runs after the builder, as on a scene load.</summary>
	public static void Load(Action build)
	{
		Reset();
		Host.Register("Test", () => { Camera(); build(); });
		Host.LoadScene("Test");
	}

	public static Camera Camera()
	{
		GameObject go = new GameObject("Main Camera") { tag = "MainCamera" };
		go.transform.position = new Vector3(0, 0, -30);
		return go.AddComponent<Camera>();
	}

	public static GameObject Object(string name, GameObject parent = null)
	{
		GameObject go = new GameObject(name);
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	public static T Add<T>(string name, GameObject parent = null) where T : Component => Object(name, parent).AddComponent<T>();

	public static T Widget<T>(string name, Component parent, Rect rect, TextAnchor parentAnchor = TextAnchor.UpperLeft, TextAnchor widgetAnchor = TextAnchor.UpperLeft) where T : VWidget
	{
		T w = Add<T>(name, parent?.gameObject);
		w.screenLocation = rect;
		w.parentAnchor = parentAnchor;
		w.widgetAnchor = widgetAnchor;
		return w;
	}

	public static Texture2D Texture(string name) => new Texture2D(4, 4) { name = name };
	public static Font Font(string name) => new Font(name);
	public static AudioClip Clip(string name, float length = 1) => new AudioClip { name = name, length = length };

	public static Draw[] Drawn(string textureOrText) => Host.Draws.Where(d => d.Texture == textureOrText || d.Text == textureOrText).ToArray();

	public static Vector2 Center(VWidget w) => w.GetAbsoluteLocation().center;

	/// <summary>Every component of that type on the object and its descendants.</summary>
	public static T[] All<T>(GameObject root) where T : Component =>
		Host.components.OfType<T>().Where(c => !c.destroyed && Under(c.transform, root.transform)).ToArray();

	static bool Under(Transform t, Transform root) => t == root || (t.parent != null && Under(t.parent, root));

	public static bool Logged(string level, string text) => Host.Log.Any(l => l.Level == level && l.Message.Contains(text));
}

/// <summary>Records the messages a widget sends to its object's scripts.</summary>
class Receiver : MonoBehaviour
{
	public System.Collections.Generic.List<string> got = new System.Collections.Generic.List<string>();
	void OnHoverEnter() { got.Add("enter"); }
	void OnHoverExit() { got.Add("exit"); }
}
