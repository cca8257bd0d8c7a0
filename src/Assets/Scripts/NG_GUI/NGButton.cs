/*
 * Clickable image element. DrawMe draws the normal or disabled texture at the element's laid-out
 * position, and runs the callback when a click hits rtArea, which is the element's rect unless a
 * separate hit area is given.
 */
using UnityEngine;
using NG;


public class NGButton : NGElement {

	public delegate void delegateResult(NGElement element);
	
	public delegateResult function;
	public Rect rtArea;
	
	protected Texture textureDisable;
	
	
	protected bool enable = true;

	public NGButton()
	{
	}

	public NGButton(NGGUI.LAYOUT layout, Rect rect, string textureName, delegateResult function, bool debug = false) : base(layout, rect, textureName, debug)
	{
		this.function = function;
		rtArea = this.rect;
	}
	
	public NGButton(NGGUI.LAYOUT layout, Rect rect, string textureName, string textureDisableName, delegateResult function, bool debug = false) : base(layout, rect, textureName, debug)
	{
		this.function = function;
		rtArea = this.rect;
		
		// The disabled texture is loaded only by this constructor; the others leave it unset.
		textureDisable = (Texture2D)Resources.Load(textureDisableName, typeof(Texture2D));
	}
	
	public NGButton(NGGUI.LAYOUT layout, Rect rect, Rect rtArea, string textureName, delegateResult function) : base(layout, rect, textureName)
	{
		
		this.function = function;
		this.rtArea = rtArea;

	}
	
	
	
	public void Enable(bool enable) { this.enable = enable; }
	
	/// <summary>
	/// While disabled, the disabled texture is drawn and clicks are still tested, but the enable
	/// check in the condition keeps the callback from running.
	/// </summary>
	public override void DrawMe(bool showLog = false)
	{
		if(show == false) return;

		if(showLog) {
			Debug.Log ("rect = "+this.rect);
			Debug.Log ("rtArea = "+this.rtArea);
		}
			
		if(enable) {		
			
			NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutLT, GetPosition(), texture);
			
			if(NGG.ButtonRatio(NGGUI.LAYOUT.LayoutLT, GetPosition(rtArea), null) && function != null && enable)
			{
				function(this);
			}
		}
		else {
			NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutLT, GetPosition(), textureDisable);
			
			if(NGG.ButtonRatio(NGGUI.LAYOUT.LayoutLT, GetPosition(rtArea), null) && function != null && enable)
			{
				function(this);
			}
		}
	}

	
}
