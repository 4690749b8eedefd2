/*
 * Stretches one texture over finalLocation and draws nothing without one; its size comes from
 * screenLocation alone.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VTexture : VWidget {

	public Texture2D texture;

	public override Vector2 Dimensions () {
		return new Vector2 (screenLocation.width, screenLocation.height);
	}

	protected override void DrawWidget(){
		if (texture == null) {
			return;			
		}
		GUI.DrawTexture(finalLocation, texture);
	}
}
