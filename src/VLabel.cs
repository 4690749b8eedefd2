/*
 * Draws a text label through LabelUtils, passing three fonts and three colors with the shadow
 * offset and anchor. Refresh builds the color set from textColors and zeroes the alpha of the
 * border entry or the shadow entry when that layer is off. DrawWidget switches to the single
 * fallback font at fallbackSize when Locale reports the fallback font in use.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VLabel : VWidget {

	public string text;
	public Font[] textFonts;
	public Font fallbackFont;
	public float fallbackSize;

	public Color[] textColors;
	public Vector2 shadowDisplacement;

	public bool borderActive;
	public bool shadowActive;

	public bool localizationEnabled=true;

	private Color[] colors = null;

	protected void Start(){
		base.Start ();

		if (Application.isPlaying) {
	// The text is replaced once by its translation, only in play mode and only when
	// localizationEnabled is set.
	if (localizationEnabled)text = Locale.Instance.Translate (text);
			
		}

		// Refresh reads entries 0 to 2, so both arrays are forced to exactly three entries.
		if (textFonts == null || textFonts.Length != 3 				) {
			textFonts = new Font[3];
		}

		if (textColors == null || textColors.Length != 3) {
			textColors = new Color[3];
		}
	}

	

	public override Vector2 Dimensions () {
		return new Vector2 (screenLocation.width, screenLocation.height);
	}

	protected override void DrawWidget () {
		
		if (Locale.Instance.FallbackFontInUse() && fallbackFont != null) {
			
			LabelUtils.DrawLabel (finalLocation, text, new Font[]{fallbackFont}, colors, shadowDisplacement, widgetAnchor,fallbackSize);
			return;
		}
		LabelUtils.DrawLabel (finalLocation, text, textFonts, colors, shadowDisplacement, widgetAnchor);
	}

	public override void Refresh () {
		colors = new Color[3];
		for (int i = 0; i < 3; i++)
			colors [i] = textColors [i];
		// Entry 1 follows borderActive and entry 2 follows shadowActive; textColors itself is left
		// unchanged.
		if (!borderActive)
			colors [1].a = 0.0f;
		if (!shadowActive)
			colors [2].a = 0.0f;

		base.Refresh ();
	}
}
