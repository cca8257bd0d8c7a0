/*
 * Text element that builds a fresh GUIStyle from fontSize and color on each draw and draws nothing
 * while text is null. The plain constructor keeps the defaults of size 10 and white.
 */
using UnityEngine;

/**
 * 텍스트 Element 
 * */ 
public class DFText : DFElement{
	private int fontSize = 10;
	private string text = null;
	private Color color = Color.white;


	public DFText(DFGUI.LayOut layout, Rect rect, string text, delClicked function = null) 
	: base(layout, rect, string.Empty, function)
	{
		this.text = text;
	}
	
	public DFText(DFGUI.LayOut layout, Rect rect, string text, int fontSize, Color color, delClicked function = null) 
	: base(layout, rect, string.Empty, function)
	{
		this.text = text;
		this.fontSize = fontSize;
		this.color = color;
	}
	
	/// <summary>
	/// Takes effect at the next draw, since DrawMe reads text on each pass.
	/// </summary>
	public void ChangeText(string text)
	{
		this.text = text;
	}
	
	#region implemented abstract members of DFElement
	protected override void DrawMe ()
	{
		if(show == false){
			return;
		}
		
		if(text != null){
			GUIStyle gs = new GUIStyle();
			gs.fontSize = fontSize;
			gs.normal.textColor = color;
			
			GUI.Label(GetDrawRect(), text, gs);
			
			if(showDebug){
				Debug.Log("DFText::DrawMe : GetDrawRect() = " + GetDrawRect().ToString());
				Debug.Log("DFText::DrawMe : rect = " + rect.ToString());
			}
		}
	}
	#endregion
	
	
		
}
