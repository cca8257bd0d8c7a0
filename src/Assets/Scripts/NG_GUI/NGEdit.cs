/*
 * Text field element. It draws an optional background texture, runs its callback when that texture
 * is clicked, and then draws its text, shown as one asterisk per character when pw is set.
 */
using UnityEngine;
using NG;

public class NGEdit : NGElement {

	public delegate void delegateResult(NGElement element);
	
	public delegateResult function;
	
	string text;
	
	GUIStyle gs;
	
	bool pw;
	
	public NGEdit(NGGUI.LAYOUT layout, Rect rect, string textureName, string text, GUIStyle gs, delegateResult function = null, bool pw = false, bool debug = false) : base(layout, rect, textureName, debug)
	{
		this.function = function;
		
		this.text = text;
		
		this.gs = gs;
		
		this.pw = pw;
	}
	
	public void ChangeText(string text)
	{
		this.text = text;
	}
	
	public string GetText()
	{
		return text;
	}
	
	public override void DrawMe(bool showLog = false)
	{
		if(show == false) return;
		
		if(texture != null) {
			NGG.DrawTextureRatio (NGGUI.LAYOUT.LayoutLT, GetPosition(), texture);
			if(NGG.ButtonRatio(NGGUI.LAYOUT.LayoutLT, GetPosition(), null))
			{
				if(function != null)
					function(this);
			}
		}
		
		GUIStyle gs2 = new GUIStyle(gs);
		float ratio = NGG.GetRatio();
		// Font size and label offset scale with the GUI ratio: size 20 at ratio 1.5 becomes 30,
		// and the text sits 30 and 21 units in from the top-left.
		gs2.fontSize = (int)(gs.fontSize*ratio);
		
		string temp = text;
		
		if(pw) {
			temp = string.Empty;
			for(int i=0; i<text.Length; i++) {
				temp += "*";
			}
		}
		
		NGG.LabelRatio(NGGUI.LAYOUT.LayoutLT, new Rect(GetPosition().x+20*ratio, GetPosition().y+14*ratio, GetPosition().width, GetPosition().height), temp, gs2);
	}
}
