// Stand-in for Unity's immediate-mode GUI (GUI, GUIUtility, GUIStyle, Font, Texture, Texture2D, ScaleMode). Nothing is rendered:
// what the Repaint pass draws is kept in Player.drawn, in screen pixels after GUI.matrix. A button takes the press when it is the
// first drawn under it, and returns true at the release over it.
using System;

namespace UnityEngine
{
	public enum ScaleMode { StretchToFill }

	public class Texture : Object
	{
		public virtual int width { get; protected set; }
		public virtual int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		Color[] pixels;
		public Texture2D(int width, int height) { this.width = width; this.height = height; pixels = new Color[width * height]; }
		public void SetPixel(int x, int y, Color color) { pixels[y * width + x] = color; }
		/// <summary>
		/// Does nothing in this stub; Unity's Apply uploads the set pixels to the GPU.
		/// </summary>
		public void Apply() { }
	}

	public class Font : Object { }

	public class GUIStyleState
	{
		public Color textColor = Color.black;
	}

	public class GUIStyle
	{
		public int fontSize;
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public static GUIStyle none { get { return new GUIStyle(); } }
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; font = other.font; normal.textColor = other.normal.textColor; }
	}

	public static class GUIUtility
	{
		internal static Component owner, hotOwner;
		internal static int controlCount, hotControl;
		internal static bool hotUsed;

		public static void RotateAroundPivot(float angle, Vector2 pivot)
		{
			GUI.matrix = Matrix4x4.TRS(pivot, Quaternion.identity, new Vector3(1, 1, 1))
				* Matrix4x4.TRS(Vector3.zero, Quaternion.Euler(0, 0, angle), new Vector3(1, 1, 1))
				* Matrix4x4.TRS(-(Vector3)pivot, Quaternion.identity, new Vector3(1, 1, 1)) * GUI.matrix;
		}
	}

	public static class GUI
	{
		public static Matrix4x4 matrix = Matrix4x4.identity;

		// The rect on the screen, and its turn in degrees, after GUI.matrix.
		static Rect OnScreen(Rect r, out int angle)
		{
			Vector3 c = matrix.MultiplyPoint3x4(new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0));
			float sx = new Vector3(matrix[0, 0], matrix[1, 0], 0).magnitude, sy = new Vector3(matrix[0, 1], matrix[1, 1], 0).magnitude;
			angle = (int)Math.Round(Math.Atan2(matrix[1, 0], matrix[0, 0]) * 180 / Math.PI);
			return new Rect(c.x - r.width * sx / 2, c.y - r.height * sy / 2, r.width * sx, r.height * sy);
		}

		static void Record(string what, Rect r, string more = "")
		{
			if (Event.current == null || Event.current.type != EventType.Repaint) return;
			int angle;
			Rect s = OnScreen(r, out angle);
			Player.drawn.Add(string.Format("{0} {1:0} {2:0} {3:0} {4:0}{5}", what, s.x, s.y, s.width, s.height, angle == 0 ? "" : " rot " + angle) + more);
		}

		public static void DrawTexture(Rect position, Texture image)
		{
			if (image == null) throw new ArgumentException("null texture passed to GUI.DrawTexture");
			Record("texture " + image.name, position);
		}

		/// <summary>
		/// scaleMode is ignored here; Unity uses it to fit the image in position.
		/// </summary>
		public static void DrawTexture(Rect position, Texture image, ScaleMode scaleMode) { DrawTexture(position, image); }

		// the part of the texture shown is kept too
		public static void DrawTextureWithTexCoords(Rect position, Texture image, Rect texCoords)
		{
			Record("texture " + image.name, position, string.Format(" uv {0:0.00} {1:0.00} {2:0.00} {3:0.00}", texCoords.x, texCoords.y, texCoords.width, texCoords.height));
		}

		public static void Label(Rect position, string text) { Record("label " + text, position); }

		/// <summary>
		/// The style is ignored here, unlike Unity, which draws the text with its font, size and
		/// colour.
		/// </summary>
		public static void Label(Rect position, string text, GUIStyle style) { Label(position, text); }

		/// <summary>
		/// style is unused here; Unity draws the button with it.
		/// </summary>
		public static bool Button(Rect position, Texture image, GUIStyle style)
		{
			Record("button " + (image == null ? "" : image.name), position);
			int id = ++GUIUtility.controlCount;
			Event e = Event.current;
			if (e == null || !e.isMouse || GUIUtility.hotUsed) return false;
			int angle;
			bool over = OnScreen(position, out angle).Contains(e.mousePosition);
			if (e.type == EventType.MouseDown && over) {
				GUIUtility.hotOwner = GUIUtility.owner;
				GUIUtility.hotControl = id;
				GUIUtility.hotUsed = true;
			} else if (e.type == EventType.MouseUp && GUIUtility.hotControl == id && GUIUtility.hotOwner == GUIUtility.owner) {
				GUIUtility.hotControl = 0;
				GUIUtility.hotUsed = true;
				return over;
			}
			return false;
		}
	}
}
