/*
 * Button that flips enabled on each click and, while disabled, draws disableTexture if one was
 * given. UpdateMe clicks when a press that began inside the draw rect ends there and phase is
 * Click.
 */
using UnityEngine;

/**
 * 선택, 비 선택 을 가지는 Element.
 **/ 
public class DFToggleButton : DFButton
{
	public bool enabled = true;
	private Texture disableTexture = null;
	
	/// <summary>
	/// No disabled texture is set here, so this form always draws the normal texture.
	/// </summary>
	public DFToggleButton(DFGUI.LayOut layout, Rect rect, string imageName, delClicked function = null, DFButton.Phase phase = DFButton.Phase.Click) 
	: base(layout, rect, imageName, function, phase)
	{
		this.phase = phase;
	}
	
	public DFToggleButton(DFGUI.LayOut layout, Rect rect, Texture texture, Texture disableTexture, delClicked function = null, DFButton.Phase phase = DFButton.Phase.Click) 
	: base(layout, rect, texture, function, phase)
	{
		this.phase = phase;
		this.disableTexture = disableTexture;
	}
		
	public DFToggleButton(DFGUI.LayOut layout, Rect rect, string imageName, string disableImageName, delClicked function = null, DFButton.Phase phase = DFButton.Phase.Click) 
	: base(layout, rect, imageName, function, phase)
	{
		this.phase = phase;
		this.disableTexture = (Texture2D)Resources.Load(disableImageName);
	}
		
	#region implemented abstract members of DFElement
		
	protected override void DrawMe ()
	{
		if(show == false){
			return;
		}
		
		// Unity's object test treats a missing disableTexture as false.
		if(enabled == false && disableTexture){
			GUI.DrawTexture(GetDrawRect(), disableTexture);
		}
		else{
			GUI.DrawTexture(GetDrawRect(), texture);
		}
	}
		
		/**
         * mouse 와  button의 충돌체크. mouse phase 를 결정한다.
         * */ 
    protected override bool UpdateMe()
	{
		for(int i=0;i<DFInput.GetCount ();i++){
			DFTouch touch = DFInput.GetTouch(i);
			
			if(rtDraw.Contains(touch.position)){
			
				if(touch.phase == DFTouch.TouchPhase.Began)
				{
					bMouseDown = true;
				}
				
				// Unlike DFImage, this returns true only when a touch ends inside, and bMouseDown
				// clears even when phase is not Click.
				if(touch.phase == DFTouch.TouchPhase.Ended){
					if(phase == Phase.Click){
						if(bMouseDown){
							Clicked();
						}			
					}
					
					bMouseDown = false;
					return true;
				}
				
			}
			
		}
		return false;
	}
	
		#endregion
	
	protected override void Clicked ()
	{
		// Flipped before base.Clicked, so enabled already holds the new state when it runs.
		enabled = !enabled;
		base.Clicked ();
	}
	
}
