// Stand-in for the game engine: the immediate-mode GUI. Draws of the Repaint pass are recorded for the
// host; buttons answer the host's injected clicks.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Event
	{
		public static Event current;
		public EventType type;
		/// <summary>GUI space, y down.</summary>
		public Vector2 mousePosition;
	}

	public class GUIStyleState
	{
		public Texture2D background;
		public Color textColor;
	}

	public class GUIStyle
	{
		public GUIStyleState normal = new GUIStyleState();
		public GUIStyleState hover = new GUIStyleState();
		public GUIStyleState active = new GUIStyleState();
		public Font font;
		public TextAnchor alignment;
		public bool wordWrap;
		public int fontSize;

		public GUIStyle() { }
		public GUIStyle(GUIStyle other)
		{
			normal = Copy(other.normal); hover = Copy(other.hover); active = Copy(other.active);
			font = other.font; alignment = other.alignment; wordWrap = other.wordWrap; fontSize = other.fontSize;
		}
		static GUIStyleState Copy(GUIStyleState s) => new GUIStyleState { background = s.background, textColor = s.textColor };

		public static GUIStyle none => new GUIStyle();
	}

	public static class GUI
	{
		static readonly Stack<(Vector2, Rect?)> groups = new Stack<(Vector2, Rect?)>();
		static Vector2 offset;
		static Rect? clip;
		public static Color color = Color.white;
		public static Matrix4x4 matrix = Matrix4x4.identity;

		internal static void Reset()
		{
			color = Color.white;
			matrix = Matrix4x4.identity;
			groups.Clear();
			offset = Vector2.zero;
			clip = null;
		}

		/// <summary>The rect on screen, after the group offset and the matrix.</summary>
		static Rect ToScreen(Rect r)
		{
			Vector2[] corners = { new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMin), new Vector2(r.xMin, r.yMax), new Vector2(r.xMax, r.yMax) };
			float x0 = float.MaxValue, y0 = float.MaxValue, x1 = float.MinValue, y1 = float.MinValue;
			foreach (Vector2 c in corners)
			{
				Vector3 p = matrix.MultiplyPoint(c + offset);
				x0 = Mathf.Min(x0, p.x); y0 = Mathf.Min(y0, p.y); x1 = Mathf.Max(x1, p.x); y1 = Mathf.Max(y1, p.y);
			}
			return new Rect(x0, y0, x1 - x0, y1 - y0);
		}

		static void Record(string kind, Rect r, string text, Texture texture, Font font)
		{
			if (Event.current.type != EventType.Repaint) return;
			Rect shown = ToScreen(r);
			if (clip.HasValue)
			{
				Rect c = clip.Value;
				float x0 = Mathf.Max(shown.xMin, c.xMin), y0 = Mathf.Max(shown.yMin, c.yMin);
				shown = new Rect(x0, y0, Mathf.Max(0, Mathf.Min(shown.xMax, c.xMax) - x0), Mathf.Max(0, Mathf.Min(shown.yMax, c.yMax) - y0));
			}
			Host.Draws.Add(new Draw { Kind = kind, Rect = shown, Text = text, Texture = texture?.name, Font = font?.name, Color = color });
		}

		/// <summary>Without a style, the default label style: white text.</summary>
		public static void Label(Rect position, string text) => Label(position, text, new GUIStyle { normal = { textColor = Color.white } });
		public static void Label(Rect position, string text, GUIStyle style)
		{
			Color tint = color, ink = style.normal.textColor;
			color = new Color(ink.r * tint.r, ink.g * tint.g, ink.b * tint.b, ink.a * tint.a);
			Record("Label", position, text, null, style.font);
			color = tint;
		}

		public static void DrawTexture(Rect position, Texture image) => Record("Texture", position, null, image, null);

		static bool MouseIn(Rect position) => position.Contains(GUIUtility.ScreenToGUIPoint(Event.current.mousePosition));

		/// <summary>True in the MouseUp pass of a click inside the rect.</summary>
		public static bool Button(Rect position, string text, GUIStyle style)
		{
			// Only the normal background is recorded, whatever the mouse does; Unity draws the
			// hover or active background while the mouse is over or pressing.
			Record("Button", position, text, style.normal.background, style.font);
			// Any MouseUp inside the rect counts here; Unity also needs the press to have begun on
			// the same button.
			return Event.current.type == EventType.MouseUp && MouseIn(position);
		}

		/// <summary>True in the Repaint pass while the left button is held inside the rect.</summary>
		public static bool RepeatButton(Rect position, string text, GUIStyle style)
		{
			Record("Button", position, text, style.normal.background, style.font);
			return Event.current.type == EventType.Repaint && Input.GetMouseButton(0) && MouseIn(position);
		}

		/// <summary>Later draws are offset by the group and clipped to it.</summary>
		public static void BeginGroup(Rect position)
		{
			groups.Push((offset, clip));
			clip = ToScreen(position);
			offset += new Vector2(position.x, position.y);
		}

		public static void EndGroup() { (offset, clip) = groups.Pop(); }

		internal static Vector2 GroupOffset => offset;
	}

	public static class GUIUtility
	{
		static Matrix4x4 Around(Vector2 pivot, Matrix4x4 m)
		{
			Matrix4x4 to = Matrix4x4.identity; to.m03 = pivot.x; to.m13 = pivot.y;
			Matrix4x4 back = Matrix4x4.identity; back.m03 = -pivot.x; back.m13 = -pivot.y;
			return to * m * back;
		}

		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			float r = angle * Mathf.Deg2Rad, c = Mathf.Cos(r), s = Mathf.Sin(r);
			GUI.matrix = Around(pivot, new Matrix4x4 { m00 = c, m01 = -s, m10 = s, m11 = c }) * GUI.matrix;
		}

		public static void ScaleAroundPivot(Vector2 scale, Vector2 pivot)
		{
			GUI.matrix = Around(pivot, new Matrix4x4 { m00 = scale.x, m11 = scale.y }) * GUI.matrix;
		}

		public static Vector2 ScreenToGUIPoint(Vector2 screenPoint) => (Vector2)GUI.matrix.inverse.MultiplyPoint(screenPoint) - GUI.GroupOffset;
	}
}
