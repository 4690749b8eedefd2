/*
 * Builds text drawn in up to three layers: a main face, a border and a shadow. At runtime Start
 * splits a GUIText object into three styled copies grouped under a new parent. The static Create
 * methods build world-space TextMesh labels that turn toward the main camera. DrawLabel paints the
 * layers as IMGUI labels from back to front, so it must run inside OnGUI. Fonts and colors are
 * indexed the same way throughout: 0 is the main face, 1 the border, 2 the shadow.
 */
using UnityEngine;

public class LabelUtils : MonoBehaviour
{
	/// <summary>
	/// Per-layer font and color for the inside, outside and shadow copies made in Start;
	/// shadowDirection is added to the shadow copy's pixelOffset.
	/// </summary>
	public Font insideFont;
	public Color insideColor;
	public Font outsideFont;
	public Color outsideColor;
	public Font shadowFont;
	public Color shadowColor;
	public Vector2 shadowDirection;
	
	//separates inside and outside in order to create line-based text
	private void Start()
	{
		//duct tape because this class is replaced by standard text when generated
		if (name.Contains("(Clone)") || name.Contains("Generated"))
		{
			// The copies made below carry this component too and are renamed with "Generated"
			// before their own Start runs. Without this check each copy would spawn two more
			// copies, without end.
			Destroy(this);
			return;
		}
		
		// The new empty parent takes the original's name, position, rotation and parent, so the
		// group stands where the single object stood.
		GameObject mainObj = new GameObject();
		mainObj.transform.position = transform.position;
		mainObj.transform.rotation = transform.rotation;
		mainObj.transform.parent = transform.parent;
		mainObj.name = name;
		
		// Both copies are taken before this object is renamed or reparented, so they start as
		// exact duplicates with this component still attached.
		GameObject clone = (GameObject)Instantiate(gameObject);
		GameObject clone2 = (GameObject)Instantiate(gameObject);
		
		name = "Inside - Generated";
		transform.parent = mainObj.transform;
		clone.name = "Outside - Generated";
		clone.transform.parent = mainObj.transform;
		clone2.name = "Shadow - Generated";
		clone2.transform.parent = mainObj.transform;
		
		// Without a GUIText the group is still built, but no layer is styled.
		if (GetComponent<GUIText>() != null)
		{
			GetComponent<GUIText>().font = insideFont;
			GetComponent<GUIText>().material = insideFont.material;
			GetComponent<GUIText>().material.color = insideColor;
			
			clone.GetComponent<GUIText>().font = outsideFont;
			clone.GetComponent<GUIText>().material = outsideFont.material;
			clone.GetComponent<GUIText>().material.color = outsideColor;
			
			// The shadow offset is added to the copy's existing pixelOffset; for example, (2,-2)
			// moves the shadow two pixels right and two down.
			clone2.GetComponent<GUIText>().pixelOffset += shadowDirection;
			clone2.GetComponent<GUIText>().font = shadowFont;
			clone2.GetComponent<GUIText>().material = shadowFont.material;
			clone2.GetComponent<GUIText>().material.color = shadowColor;
		}
		
		// Removing the component after one run keeps the split from ever happening twice on this
		// object.
		Destroy(this);
	}
	
	/// <summary>
	/// Same as the full overload, but both layers keep their font material's own color.
	/// </summary>
	public static GameObject Create3DBorderLabel(Vector3 position, Quaternion rotation, string label, Font frontFont, Font backFont)
	{
		return Create3DBorderLabel(position, rotation, label, frontFont, backFont, null, null);
	}
	
	/// <summary>
	/// Both text meshes are children at the parent's origin, so they overlap exactly, and the
	/// parent's LookAtCamera turns them together. A null color leaves that layer's font material
	/// color as it is.
	/// </summary>
	public static GameObject Create3DBorderLabel(Vector3 position, Quaternion rotation, string label, Font frontFont, Font backFont, Color? frontColor, Color? backColor)
	{
		GameObject labelObj = new GameObject();
		labelObj.transform.position = position;
		labelObj.transform.rotation = rotation;

		labelObj.AddComponent<LookAtCamera>();
		
		labelObj.name = "3DLabel";
		
		GameObject front = new GameObject();
		front.AddComponent<TextMesh>();
		front.AddComponent<MeshRenderer>();
		
		front.GetComponent<TextMesh>().text = label;
		front.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		front.GetComponent<TextMesh>().font = frontFont;
		front.GetComponent<TextMesh>().fontSize = 50;
		front.GetComponent<TextMesh>().characterSize = 0.02f;
		front.renderer.material = frontFont.material;
		
		front.name = "Front";
		
		front.transform.parent = labelObj.transform;
		front.transform.localPosition = Vector3.zero;
		front.transform.localRotation = Quaternion.identity;
		
		if (frontColor != null)
			front.renderer.material.color = (Color)frontColor;
		
		GameObject back = new GameObject();
		back.AddComponent<TextMesh>();
		back.AddComponent<MeshRenderer>();
		
		back.GetComponent<TextMesh>().text = label;
		back.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		back.GetComponent<TextMesh>().font = backFont;
		back.GetComponent<TextMesh>().fontSize = 50;
		back.GetComponent<TextMesh>().characterSize = 0.02f;
		back.renderer.material = backFont.material;
		
		back.name = "Back";
		
		back.transform.parent = labelObj.transform;
		back.transform.localPosition = Vector3.zero;
		back.transform.localRotation = Quaternion.identity;
		
		if (backColor != null)
			back.renderer.material.color = (Color)backColor;
		
		return labelObj;
	}
	
	/// <summary>
	/// Same as the full overload, with the font material's own color.
	/// </summary>
	public static GameObject Create3DLabel(Vector3 position, Quaternion rotation, string label, Font font)
	{
		return Create3DLabel(position, rotation, label, font, null);
	}
	
	/// <summary>
	/// Unlike the border version, the TextMesh sits on the returned object itself, with no child
	/// objects.
	/// </summary>
	public static GameObject Create3DLabel(Vector3 position, Quaternion rotation, string label, Font font, Color? color)
	{
		GameObject labelObj = new GameObject();
		labelObj.name = "3DLabel";
		labelObj.AddComponent<TextMesh>();
		labelObj.AddComponent<MeshRenderer>();
		
		labelObj.GetComponent<TextMesh>().text = label;
		labelObj.GetComponent<TextMesh>().anchor = TextAnchor.MiddleCenter;
		labelObj.GetComponent<TextMesh>().font = font;
		labelObj.GetComponent<TextMesh>().fontSize = 50;
		labelObj.GetComponent<TextMesh>().characterSize = 0.02f;
		labelObj.renderer.material = font.material;
		
		labelObj.transform.position = position;
		labelObj.transform.rotation = rotation;
		
		if (color != null)
			labelObj.renderer.material.color = (Color)color;
		
		labelObj.AddComponent<LookAtCamera>();
		return labelObj;
	}
	
	/// <summary>
	/// Defaults to upper-left alignment and to the styles' own font size.
	/// </summary>
	public static void DrawLabel(Rect area, string label, Font[] fonts, Color[] colors, Vector2 shadowDisplacement)
	{
		DrawLabel(area, label, fonts, colors, shadowDisplacement, TextAnchor.UpperLeft);
	}
	
	/// <summary>
	/// A size of -1 means no font size override.
	/// </summary>
	public static void DrawLabel(Rect area, string label, Font[] fonts, Color[] colors, Vector2 shadowDisplacement, TextAnchor textAnchor)
	{
		DrawLabel(area, label, fonts, colors, shadowDisplacement, textAnchor, -1);
	}

	/// <summary>
	/// A layer is drawn only if both arrays reach its index and its font is not null. For example,
	/// a one-element font array draws only the main face. Null arrays draw nothing. The shadow is
	/// drawn first and the main face last, so the main face ends up on top.
	/// </summary>
	public static void DrawLabel(Rect area, string label, Font[] fonts, Color[] colors, Vector2 shadowDisplacement, TextAnchor textAnchor, float size)
	{
		if(fonts == null || colors == null)
			return;
		
		if (fonts.Length > 2 && colors.Length > 2 && fonts[2] != null)
		{
			GUIStyle shadowStyle = new GUIStyle(GUIStyle.none);
			shadowStyle.font = fonts[2];
			shadowStyle.font.material = fonts[2].material;
			shadowStyle.normal.textColor = colors[2];
			shadowStyle.alignment = textAnchor;
			shadowStyle.wordWrap = true;
			Rect shadowArea = area;
			// Only the shadow is shifted. With a displacement of (2,3), an area at (10,10) draws
			// the shadow at (12,13).
			shadowArea.x += shadowDisplacement.x;
			shadowArea.y += shadowDisplacement.y;
			GUI.Label(shadowArea, label, shadowStyle);
		}
		
		if (fonts.Length > 1 && colors.Length > 1 && fonts[1] != null)
		{
			GUIStyle borderStyle = new GUIStyle(GUIStyle.none);
			borderStyle.font = fonts[1];
			borderStyle.font.material = fonts[1].material;
			borderStyle.normal.textColor = colors[1];
			borderStyle.alignment = textAnchor;
			borderStyle.wordWrap = true;
			GUI.Label(area, label, borderStyle);
		}
		
		if (fonts.Length > 0 && colors.Length > 0 && fonts[0] != null)
		{
			GUIStyle labelStyle = new GUIStyle(GUIStyle.none);
			labelStyle.font = fonts[0];
			labelStyle.font.material = fonts[0].material;
			labelStyle.normal.textColor = colors[0];
			labelStyle.alignment = textAnchor;
			labelStyle.wordWrap = true;
			
			// Only the main face takes the size, truncated to an int, so 14.7 becomes 14; -1 keeps
			// the font's default size.
			if (size != -1)
				labelStyle.fontSize = (int)size;
			
			GUI.Label(area, label, labelStyle);
		}
	}
}
