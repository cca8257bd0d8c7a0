/*
 * Label element that draws text with an optional drop shadow: a copy of the main style in bgColor
 * is drawn first, shifted by shadowSize, and the main text is drawn over it.
 */
using UnityEngine;

/**
 * 라벨 처리 Element 
 *
 */
public class DFLabel : DFElement 
{
    private int shadowSize = 2;
	private string text = null;
	private GUIStyle gs = null;
	private GUIStyle gsShadow = null;
	
	public DFLabel(DFGUI.LayOut layout, Rect rect, string text, int fontSize, Color color, Color bgColor, Font font = null, int shadowSize = 2) 
	: base(layout, rect)
	{
		this.text = text;
		gs = new GUIStyle();
		gs.fontSize = fontSize;
        gs.font = font;

        this.shadowSize = shadowSize;
		
		gs.normal.textColor = color;
		
		// Copying gs keeps the shadow's font and size equal to the main text's.
		gsShadow = new GUIStyle(gs);
		gsShadow.normal.textColor = bgColor;
	}
	
	/// <summary>
	/// This form leaves gsShadow null, so no shadow is drawn.
	/// </summary>
	public DFLabel(DFGUI.LayOut layout, Rect rect, string text)
	: base(layout, rect)
	{
		this.text = text;
		gs = new GUIStyle();
	}
	
	public void ChangeText(string text)
	{
		this.text = text;
	}
	
	protected override void DrawMe()
	{
		if(show == false){
			return;
		}
		
		if(gsShadow != null){
			GUI.Label(DFGUI.RectAdd(GetDrawRect(), new Rect(shadowSize, shadowSize, 0, 0)), text, gsShadow);
		}
		GUI.Label(GetDrawRect(), text, gs);
		
		if(showDebug){
			Debug.Log("DrawMe : GetDrawRect() = " + GetDrawRect().ToString());
			Debug.Log("DrawMe : rect = " + rect.ToString());
		}
	}
	
	void Update()
	{
	}
	
}
