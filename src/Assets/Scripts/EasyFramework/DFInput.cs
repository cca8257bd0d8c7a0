/*
 * Wraps Unity touches as DFTouch values in design units with a top-left origin, matching the draw
 * rects that elements test.
 */
using UnityEngine;



public class DFTouch
{
	public enum TouchPhase
	{
	    Began,
	    Ended,
	    Moved,
	    Stationary,
	};
	
	public int id =0;
	public Vector2 position;
	public TouchPhase phase = TouchPhase.Stationary;
	
	public DFTouch(Vector2 position, TouchPhase phase, int id = 0)
	{
		this.position = position;
		this.phase = phase;
		this.id = id;
	}
	
}

/**
 * mouse mobile 입력처리 ( iphone input event 모습 )
 * */
public class DFInput {

	public static int GetCount()
	{
		return Input.touchCount;
	}
	public static DFTouch GetTouch(int index)
	{
		if(Input.touchCount <= index){
			index = 0;
		}
		
		DFTouch.TouchPhase phase;
		Touch touch = Input.GetTouch(index);
		// Unity phases other than Ended, Began and Moved, including Canceled, become Stationary.
		if(touch.phase == TouchPhase.Ended) 
		{
			phase = DFTouch.TouchPhase.Ended;
		}
		else if(touch.phase == TouchPhase.Began) 	
		{
			phase = DFTouch.TouchPhase.Began;
		}
		else if(touch.phase == TouchPhase.Moved)	
		{
			phase = DFTouch.TouchPhase.Moved;
		}
		else{
			phase = DFTouch.TouchPhase.Stationary;
		}
		
		Vector2 position = Vector2.zero;
		position.x = (touch.position.x - DFGUI.posGUI.x)/ DFGUI.scale.x;
		// Unity's touch y grows upward from the bottom, so it is flipped, then offset by posGUI
		// and divided by scale: with screen height 1280 and scale 2, touch (200,1000) gives
		// (100,140).
		position.y = (Screen.height - touch.position.y - DFGUI.posGUI.y)/ DFGUI.scale.y;
		
		return new DFTouch(position, phase, touch.fingerId);

	}
}
