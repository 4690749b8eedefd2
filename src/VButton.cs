/*
 * An IMGUI button widget that draws an empty button and then overlays its label with
 * LabelUtils.DrawLabel in up to three layers. Refresh chooses each layer's color from the hover
 * state and the border and shadow flags. DrawWidget uses those colors, so text appears only after
 * Refresh has run. A press plays the click sound and sends OnClick with buttonId to this
 * GameObject. The property setters call SetDirty so that changes are redrawn.
 */
using UnityEngine;

[ExecuteInEditMode]
public class VButton : VWidget
{
	public AudioClip clickSound;
	private AudioSource audioPlayer;
	public bool repeat;
	public string text;
	public bool border;
	public bool shadow;
	public Font[] textFonts;
	public Font fallbackFont;
	public float fallbackSize;
	public Color[] textColors;
	public Color[] hoverTextColors;
	public bool[] hoverActive;
	public Vector2 textShadowDisplacement;
	public Vector2 textDisplacement;
	public GUIStyle style;
	public bool localizationEnabled = true;
	/// <summary>
	/// These are the backing fields of the properties below; assigning them directly skips
	/// SetDirty.
	/// </summary>
	public bool _borderActive;
	public bool _shadowActive;
	private Color[] colors;
	private Rect textRect;
	private bool drawGreyed;
	public string buttonId;
	private bool _greyed;

	private Texture2D hoverTexture;
	
	public bool borderActive
	{
		get
		{
			return _borderActive;
		}
		set
		{
			_borderActive = value;
			SetDirty();
		}
	}
	
	public bool shadowActive
	{
		get
		{
			return _shadowActive;
		}
		set
		{
			_shadowActive = value;
			SetDirty();
		}
	}
	
	public bool greyed
	{
		get
		{
			return _greyed;
		}
		set
		{
			_greyed = value;
			SetDirty();
		}
	}


	protected new void Start()
	{
		base.Start();
		
		//translate the widget if needed
		if (Application.isPlaying && localizationEnabled)
		{
			// Text is translated once at Start, in play mode only; an id with no entry stays as
			// written.
			text = Locale.Instance.Translate(text);
		}
		
		//initializing default text parameters
		if (textFonts == null || textFonts.Length != 3)
			textFonts = new Font[3];
		
		// Like textFonts, each array is forced to exactly three entries (main, border, shadow). An
		// array of the wrong length is replaced, and its values are lost.
		if (textColors == null || textColors.Length != 3)
			textColors = new Color[3];
		
		if (hoverTextColors == null || hoverTextColors.Length != 3)
			hoverTextColors = new Color[3];
		
		if (hoverActive == null || hoverActive.Length != 3)
			hoverActive = new bool[3];

		needRepaint = true;
		sendOnHover = true;
	}

	public override Vector2 Dimensions()
	{
		// The size comes straight from screenLocation's width and height.
		return new Vector2(screenLocation.width, screenLocation.height);
	}
	
	protected override void DrawWidget()
	{
		bool pressed = false;

		if(drawGreyed) 
		{
			// A greyed button with a background is painted as a plain texture, so pressed stays
			// false and no click is possible.
			GUI.DrawTexture(finalLocation, style.normal.background); 
		}
		else if(repeat)
		{
			// RepeatButton reports true on every frame while held. The button has no caption
			// because the text is drawn separately below.
			pressed = GUI.RepeatButton(finalLocation, string.Empty, style == null ? GUIStyle.none : style);
		}
		else
		{
			pressed = GUI.Button(finalLocation, string.Empty, style == null ? GUIStyle.none : style);
		}
			
		
		// The text area is shifted by textDisplacement but keeps the button's size.
		textRect = new Rect(finalLocation.x + textDisplacement.x, finalLocation.y + textDisplacement.y, finalLocation.width, finalLocation.height);
		
		// The fallback path passes a one-element font array, so only the main face is drawn, at
		// fallbackSize.
		if(Locale.Instance.FallbackFontInUse() && fallbackFont != null)
			LabelUtils.DrawLabel(textRect, text, new Font[] { fallbackFont }, colors, textShadowDisplacement, TextAnchor.MiddleCenter, fallbackSize);
		else
			LabelUtils.DrawLabel(textRect, text, textFonts, colors, textShadowDisplacement, TextAnchor.MiddleCenter);
		
		// A press on a greyed button whose style has no background still draws as a button, but it
		// is ignored here.
		if (pressed && Application.isPlaying && !greyed)
		{
			PlayClickSounds();
			// Every component on this GameObject with an OnClick method receives the id; if none
			// has one, nothing is reported.
			SendMessage("OnClick", buttonId, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public override void Refresh()
	{
		// Greyed drawing needs a background texture to paint.
		drawGreyed = greyed && style != null && style.normal.background != null;
		colors = new Color[3];
		
		// A layer uses its hover color only when hover is enabled for that layer, the pointer is
		// over the button, and the button is not greyed.
		for (var i = 0; i < 3; i++)
		{
			if (hoverActive[i] && IsHovering() && !greyed)
			{
				colors[i] = hoverTextColors[i];
			}
			else
			{
				colors[i] = textColors[i];
			}
		}
		
		if (!borderActive)
		{
			// Hidden layers are still drawn by DrawLabel, but fully transparent.
			colors[1].a = 0;
		}
		
		if (!shadowActive)
		{
			colors[2].a = 0;
		}
		
		base.Refresh();
	}

	private void PlayClickSounds()
	{
		if (clickSound == null)
			return;
		
		// The AudioSource is added on the first click that has a clip, and it is reused after
		// that.
		if (audioPlayer == null)
		{
			audioPlayer = gameObject.AddComponent<AudioSource>();
			audioPlayer.loop = false;
			audioPlayer.playOnAwake = false;
			audioPlayer.volume = 1;
			audioPlayer.Stop();
		}
		
		// Playback follows SoundPlayer's soundsOn flag and also sets the global audio pause.
		SoundPlayer.PlaySound(audioPlayer, clickSound);
	}
}
