/*
 * Runs each camera frame through the effect material, setting its threshold parameter just before
 * the blit.
 */
using UnityEngine;

[ExecuteInEditMode]
[AddComponentMenu("Image Effects/Edge Detection (Color)")]
public class EdgeDetectEffect : ImageEffectBase {
	public float threshold = 0.2f;		

    // Called by camera to apply image effect
    void OnRenderImage (RenderTexture source, RenderTexture destination) {
		// The shader receives the threshold squared, so the default 0.2 arrives as 0.04.
		material.SetFloat("_Treshold", threshold * threshold);		
		Graphics.Blit (source, destination, material);
    }
}
