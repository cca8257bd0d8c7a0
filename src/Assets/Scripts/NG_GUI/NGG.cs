using UnityEngine;
using NG;

/**
 * NG immediate-mode helpers: rects placed on the screen by a layout anchor.
 * The ...Ratio forms scale the design rect (1280x800) by the ratio kept by SetRatio.
 **/
public class NGG
{
	/// <summary>
	/// The ratio is 1 until SetRatio is called.
	/// </summary>
	static float ratio = 1;

	public static void SetRatio(float r) { ratio = r; }
	public static float GetRatio() { return ratio; }

	public static Rect Layout(NGGUI.LAYOUT layout, Rect rect)
	{
		// Rects are anchored within the whole screen, with the top-left as origin.
		return NGGUI.Layout(NGGUI.LAYOUT.LayoutLT, new Rect(0, 0, Screen.width, Screen.height), layout, rect);
	}

	public static Rect RectByScale(float x, float y, float width, float height, float scale)
	{
		// For example, (91, 443, 123, 166) at 0.75 gives (68.25, 332.25, 92.25, 124.5).
		return new Rect(x * scale, y * scale, width * scale, height * scale);
	}

	public static Rect RectAdd(Rect r, Rect add)
	{
		// Sizes are added too, so an offset with zero size moves a rect without resizing it.
		return new Rect(r.x + add.x, r.y + add.y, r.width + add.width, r.height + add.height);
	}

	// a left-top rect of a design width as a CT rect
	public static Rect RectCTFromLT(float x, float y, float width, float height, float designWidth)
	{
		// For example, x 327 and width 309 on a 1280 design give 327 + 154.5 - 640 = -158.5.
		return new Rect(x + width / 2 - designWidth / 2, y, width, height);
	}

	// scaled by r and placed; a width or height of 0 takes the texture's size
	static Rect Place(NGGUI.LAYOUT layout, Rect rect, Texture texture, float r)
	{
		// If either side is zero, both are taken from the texture. A null texture leaves the zero
		// size.
		if((rect.width == 0 || rect.height == 0) && texture != null) {
			rect.width = texture.width;
			rect.height = texture.height;
		}
		return Layout(layout, RectByScale(rect.x, rect.y, rect.width, rect.height, r));
	}

	public static void DrawTexture(NGGUI.LAYOUT layout, Rect rect, Texture texture, float r = 1, bool showLog = false)
	{
		if(texture == null) return;
		Rect rt = Place(layout, rect, texture, r);
		if(showLog) Debug.Log("DrawTexture " + texture.name + " " + rt);
		GUI.DrawTexture(rt, texture);
	}

	public static void DrawTextureRatio(NGGUI.LAYOUT layout, Rect rect, Texture texture, bool showLog = false)
	{
		DrawTexture(layout, rect, texture, ratio, showLog);
	}

	public static bool Button(NGGUI.LAYOUT layout, Rect rect, Texture texture, float r = 1)
	{
		// GUIStyle.none draws only the texture. With a null texture the button is invisible but
		// still responds to clicks.
		return GUI.Button(Place(layout, rect, texture, r), texture, GUIStyle.none);
	}

	public static bool ButtonRatio(NGGUI.LAYOUT layout, Rect rect, Texture texture, bool showLog = false)
	{
		if(showLog) Debug.Log("ButtonRatio " + Place(layout, rect, texture, ratio));
		return Button(layout, rect, texture, ratio);
	}

	public static void Label(NGGUI.LAYOUT layout, Rect rect, string text, GUIStyle gs)
	{
		GUI.Label(Layout(layout, rect), text, gs);
	}

	public static void LabelRatio(NGGUI.LAYOUT layout, Rect rect, string text, GUIStyle gs)
	{
		GUI.Label(Layout(layout, RectByScale(rect.x, rect.y, rect.width, rect.height, ratio)), text, gs);
	}

	// the text over its shadow of that colour
	public static void LabelRatio(NGGUI.LAYOUT layout, Rect rect, string text, GUIStyle gs, Color shadowColor)
	{
		// A copy of the style is used, so the caller's style keeps its colour. The shadow goes
		// down first, 2 design pixels down and right, and the text is drawn over it.
		GUIStyle shadow = new GUIStyle(gs);
		shadow.normal.textColor = shadowColor;
		LabelRatio(layout, RectAdd(rect, new Rect(2, 2, 0, 0)), text, shadow);
		LabelRatio(layout, rect, text, gs);
	}

	public static void LabelRatio(NGGUI.LAYOUT layout, Rect rect, string text, Font font, int size, Color color, Color shadowColor)
	{
		GUIStyle gs = new GUIStyle();
		gs.font = font;
		// The size is scaled and truncated: 48 at ratio 0.75 gives 36.
		gs.fontSize = (int)(size * ratio);
		gs.normal.textColor = color;
		LabelRatio(layout, rect, text, gs, shadowColor);
	}
}
