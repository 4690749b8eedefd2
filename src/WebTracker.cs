/*
 * Reports game start and restart to the hosting web page by calling a JavaScript function with the
 * game name.
 */
using UnityEngine;

public class WebTracker : Tracking.Tracker
{
	const string JS_OBJECT = "LEGOSiteStats.GameTracking.";
	const string GameName = "NinjagoOS";
	
	public override void Init()
	{
		Application.ExternalCall(JS_OBJECT + "OnStartedPlayingGame", GameName);
	}
	
	public override void GameRestart()
	{
		Application.ExternalCall(JS_OBJECT + "OnRePlayingGame", GameName);
	}
}
