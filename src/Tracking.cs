/*
 * Holds one global tracker chosen at init: a WebTracker when running as a web player from an http
 * or https URL, otherwise a base Tracker whose methods do nothing.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Tracking
{
	public static Tracker instance;
	static readonly bool enabled = true;

	public static void init()
	{
		TrackingInit();
	}

	static Tracker SelectTracker()
	{
		if(enabled && Application.isWebPlayer && Application.absoluteURL.StartsWith("http"))
			return new WebTracker();

		return new Tracker();
	}
	
	static void TrackingInit()
	{
		// instance stays null until init runs.
		instance = SelectTracker();
		instance.Init();
	}
	
	public class Tracker	// dummy class for when tracking is not enabled
	{
		public virtual void Init()
		{
		}
		
		public virtual void Log(string name, Dictionary<string,string> parameters)
		{
		}
		
		public virtual void GameRestart()
		{
		}
	}
}
