/*
 * A tracker subclass whose Init and Log overrides are empty, so installing it records no events at
 * all.
 */
using UnityEngine;
using System.Collections.Generic;

public class MobileTracker : Tracking.Tracker
{
	const string IOSFlurryKey = "YOUR_IOS_FLURRY_KEY";
	const string AndroidFlurryKey = "YOUR_ANDROID_FLURRY_KEY";
	
	public override void Init()
	{
	}
	
	public override void Log(string name, Dictionary<string,string> parameters)
	{
	}
}
