// The host program: it does the engine's part. It sets the stand-in's host settings, registers the
// scene builders, loads MainMenu, then reads one command a line and prints what the frame showed.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		Setup(args.Length > 0 ? args[0] : null, Path.Combine(Directory.GetCurrentDirectory(), "game.prefs"));
		Host.Frame();
		Console.WriteLine(Report());
		string line;
		while ((line = Console.ReadLine()) != null && Run(line))
			Console.WriteLine(Report());
		Host.Quit();
	}

	/// <summary>The host's settings, the scenes, and the first scene loaded.</summary>
	public static void Setup(string lang, string prefsFile)
	{
		Host.Reset();
		Host.AbsoluteURL = "http://localhost/" + (lang != null ? "?lang=" + lang : string.Empty);
		Host.IsWebPlayer = true;
		Host.ScreenWidth = 1024;
		Host.ScreenHeight = 768;
		Host.PlayerPrefsFile = prefsFile;
		Host.SystemMemorySize = 1024;
		Host.QualityNames = new[] { "PC-LOW", "PC-MED" };
		Scenes.Register();
		Host.LoadScene("MainMenu");
	}

	/// <summary>Runs one command; false on quit.</summary>
	public static bool Run(string line)
	{
		string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
		if (words.Length == 0) return true;
		string arg = words.Length > 1 ? words[1].Trim() : string.Empty;
		GameObject target = GameObject.Find(arg);
		VWidget widget = target != null ? target.GetComponent<VWidget>() : null;
		switch (words[0])
		{
			case "key": Host.Press(Key(arg)); Host.Frame(); break;
			case "hold":
				if (widget != null) Host.MouseDown(0, widget.GetAbsoluteLocation().center);
				else Host.Hold(Key(arg));
				Host.Frame();
				break;
			case "release":
				if (widget != null) Host.MouseUp(0, widget.GetAbsoluteLocation().center);
				else Host.Release(Key(arg));
				Host.Frame();
				break;
			case "click":
				if (widget == null) { Console.WriteLine("no widget named " + arg); return true; }
				Host.Click(widget.GetAbsoluteLocation().center);
				Host.Frame();
				break;
			case "wait": Host.Frames(int.Parse(arg)); break;
			case "quit": return false;
			default: Console.WriteLine("unknown command: " + words[0]); break;
		}
		return !Host.QuitRequested;
	}

	static KeyCode Key(string name) => (KeyCode)Enum.Parse(typeof(KeyCode), name, true);

	/// <summary>The scene, the time, in Gameplay the hero and the HUD's score, bricks and lives, then the texts drawn and the URLs opened.</summary>
	public static string Report()
	{
		string report = string.Format(CultureInfo.InvariantCulture, "{0} t={1:F2}", Application.loadedLevelName, Time.time);
		GameObject hero = GameObject.FindGameObjectWithTag("Player");
		if (hero != null && Application.loadedLevelName.StartsWith("Gameplay"))
		{
			Vector3 p = hero.transform.position;
			report += string.Format(CultureInfo.InvariantCulture, " hero=({0:F1}, {1:F1}) score={2} bricks={3} lives={4}", p.x, p.y,
				GameObject.Find("Points").GetComponent<VLabel>().text,
				GameObject.Find("Bricks").GetComponent<VFillingBar>().currentValue,
				GameObject.Find("LivesLabel").GetComponent<VLabel>().text);
		}
		string[] texts = Host.Draws.Where(d => d.Kind != "Texture" && !string.IsNullOrEmpty(d.Text)).Select(d => d.Text.Replace("\n", " ")).Distinct().ToArray();
		if (texts.Length > 0) report += Environment.NewLine + "  " + string.Join(" | ", texts);
		foreach (string url in Host.OpenedUrls) report += Environment.NewLine + "  opened " + url;
		Host.OpenedUrls.Clear();
		return report;
	}
}
