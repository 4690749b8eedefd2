/*
 * Binds textureRamp to the effect material as _RampTex on every rendered frame, then blits the
 * camera image through that material.
 */
using UnityEngine;

[AddComponentMenu ("Image Effects/Color Correction (Ramp)")]
[ExecuteInEditMode]
public class ColorCorrectionEffect : ImageEffectBase
{
	public Texture textureRamp;

	// Called by camera to apply image effect
	void OnRenderImage (RenderTexture source, RenderTexture destination)
	{
		material.SetTexture("_RampTex", textureRamp);			
		Graphics.Blit (source, destination, material);
	}
}
