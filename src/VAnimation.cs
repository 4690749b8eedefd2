/*
 * Serializable data for a named keyframed animation, with a length, a loop flag and key arrays for
 * position, scale, rotation and alpha.
 */
using UnityEngine;

[System.Serializable]
public class VAnimation
{
	public string name;
	public float length;
	public bool loop;

	//transformations
	public VVector2Key[] positionKeys;
	public VVector2Key[] scaleKeys;
	public VFloatKey[] rotationKeys;
	public VFloatKey[] alphaKeys;
}

[System.Serializable]
public class VFloatKey
{
	/// <summary>
	/// Each key pairs a time with a value and an easing factor that defaults to 1.
	/// </summary>
	public float time;
	public float keyValue;
	public float easing = 1;
}

[System.Serializable]
public class VTextureKey 
{
	/// <summary>
	/// Texture keys carry no easing value.
	/// </summary>
	public float time;
	public Texture2D keyValue;
}

[System.Serializable]
public class VVector2Key
{
	public float time;
	public Vector2 keyValue;
	public float easing = 1;
}
