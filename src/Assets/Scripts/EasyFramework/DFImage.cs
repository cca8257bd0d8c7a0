/*
 * Image element that fires its click callback when a touch begins and later ends inside its draw
 * rect; UpdateMe reports whether any touch lies over it.
 */
using UnityEngine;

/**
 * 이미지를 클릭했을때 이벤트 컨트롤 하는 Element. 
 * */ 
public class DFImage : DFElement{
	protected bool bMouseDown = false;
	
	public DFImage(DFGUI.LayOut layout, Rect rect, Color color, delClicked function = null) 
	: base(layout, rect, color, function)
	{
	}
	
	public DFImage(DFGUI.LayOut layout, Rect rect, Texture texture, delClicked function = null) 
	: base(layout, rect, texture, function)
	{
	}
	
	public DFImage(DFGUI.LayOut layout, Rect rect, string imageName, delClicked function = null) 
	: base(layout, rect, imageName, function)
	{
	}
	
	/**
     * mouse 와  image의 충돌체크. mouse phase 를 결정한다.
     * */ 
    protected override bool UpdateMe()
	{
		for(int i=0;i<DFInput.GetCount ();i++){
			DFTouch touch = DFInput.GetTouch(i);
			// Stops at the first touch inside rtDraw, so later touches are not checked.
			if(rtDraw.Contains(touch.position)){
			
				if(touch.phase == DFTouch.TouchPhase.Began)
				{
					bMouseDown = true;
				}
				
				// An Ended with no Began inside before it does not click.
				if(bMouseDown == true && touch.phase == DFTouch.TouchPhase.Ended){
					bMouseDown = false;
					
					if(function != null){
						Clicked();
					}
				}
				return true;
			}
			
		}
		return false;
	}
}
