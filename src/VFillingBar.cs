/*
 * Draws a progress bar: an optional container texture over the widget, then the fill texture
 * inside a GUI group whose width is the fraction of currentValue between min and max. Refresh
 * clamps the value and computes that clipping group. Setting currentValue marks the tree dirty so
 * Refresh runs again. In inverted mode the visible part is anchored at the right end instead of
 * the left.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VFillingBar : VWidget {

	public Texture2D container;
	public Texture2D fill;
	public Vector2 fillSize;
	public Vector2 fillDisplacement;
	private float _currentValue;

	public float min;
	public float max;

	public bool invertedFillingSide;

	private Rect fillLocation;
	private float fillX;//for inverted filling bar

	public float currentValue
	{
		get { return _currentValue; }
		set { _currentValue = value; SetDirty(); }
	}

	public override Vector2 Dimensions () {
		return new Vector2 (screenLocation.width, screenLocation.height);
	}

	protected override void DrawWidget () {
		if (fill == null) {
			return;			
		}
		if (container != null) {			
			GUI.DrawTexture (finalLocation, container);
		}

		if (currentValue < min)
			currentValue = min;
		if (currentValue > max)
			currentValue = max;
		  

		GUI.BeginGroup( fillLocation);
		GUI.DrawTexture(new Rect(fillX, 0.0f, fillSize.x, fillSize.y), fill);
		GUI.EndGroup();
		 
	}

	public override void Refresh () {
		if (_currentValue < min)
			_currentValue = min;
		if (_currentValue > max)
			_currentValue = max;

		base.Refresh ();
		if (!invertedFillingSide) {	
			fillLocation.width = fillSize.x;
			fillLocation.height = fillSize.y;
			fillLocation.center = finalLocation.center + fillDisplacement;
			// Example: fillSize.x 200, min 0, max 100 and value 25 give a 50-pixel group that
			// shows the left 50 pixels of the fill.
			fillLocation.width *= (currentValue - min) * 1.0f / (max - min);						
			fillX = 0.0f;

		} else {
			fillLocation.width = fillSize.x;
			fillLocation.height = fillSize.y;
			fillLocation.center = finalLocation.center + fillDisplacement;
			float aux = fillLocation.width;
			fillLocation.width *= (currentValue - min) * 1.0f / (max - min);
			fillLocation.width = Mathf.Ceil(fillLocation.width);
			// Inverted, the same 50-pixel group moves 150 pixels right, and fillX of −150 shifts
			// the texture left inside it so its right 50 pixels show; Ceil rounds the width up
			// first.
			fillLocation.x += aux - fillLocation.width;
			fillX = fillLocation.width - aux;
		}
	}
}
