/*
 * Keeps static screen-fit state for a fixed design resolution. Init must run first: it sets one
 * uniform scale by fitting the screen's width or height, and builds the scale-only matrix mat.
 * InParent anchors a child rect inside a parent rect. ToReal multiplies by scale and ToAbsolute
 * divides by it, so each undoes the other. DFInput uses scale and posGUI to map touches to design
 * units.
 */
using UnityEngine;

public class DFGUI {
	public enum FixedType {
		Vertical,
		Horizontal
	};
	
	public enum LayOut
	{
		LeftTop,
		LeftCenter,
		LeftBottom,
		
		CenterTop,
		Center,
		CenterBottom,
		
		RightTop,
		RightCenter,
		RightBottom
	};

	public static Vector2 resolution = new Vector2(1136, 640);
	public static Rect rtResolution = new Rect(0, 0, 1136, 640);
	public static Vector2 ratioScreen = new Vector2(1, 1);
	public static Matrix4x4 mat;
	public static Vector3 posGUI = Vector3.zero;
	/// <summary>
	/// Stays 1 until Init runs, so conversions leave rects unchanged before then.
	/// </summary>
	public static Vector3 scale = new Vector3(1,1,1);

	/// <summary>
	/// The offset in rect.x and rect.y is measured inward from the anchored edge, or added to the
	/// centered position; the rect's size is kept. With rect (10,20,100,50) in parent
	/// (0,0,1136,640), RightBottom gives x 1136-100-10=1026 and y 640-50-20=570, and Center gives x
	/// (1136-100)*0.5+10=528.
	/// </summary>
	public static Rect InParent(LayOut layout, Rect rect, Rect rtParent)
	{
		Rect r = new Rect(0,0,rect.width, rect.height);
		if(layout == LayOut.LeftTop){
			r.x = rtParent.x + rect.x;
			r.y = rtParent.y + rect.y;
		}
		else if(layout == LayOut.LeftCenter){
			r.x = rtParent.x + rect.x;
			r.y = rtParent.y + (rtParent.height - rect.height) * 0.5f + rect.y;
		}
		else if(layout == LayOut.LeftBottom){
			r.x = rtParent.x + rect.x;
			r.y = rtParent.y + rtParent.height - rect.height - rect.y;
		}
		else if(layout == LayOut.RightTop){
			r.x = rtParent.x + rtParent.width - rect.width - rect.x;
			r.y = rtParent.y + rect.y;
		}
		else if(layout == LayOut.RightCenter){
			r.x = rtParent.x + rtParent.width - rect.width - rect.x;
			r.y = rtParent.y + (rtParent.height - rect.height) * 0.5f + rect.y;
		}
		else if(layout == LayOut.RightBottom){
			r.x = rtParent.x + rtParent.width - rect.width - rect.x;
			r.y = rtParent.y + rtParent.height - rect.height - rect.y;
		}
		
		else if(layout == LayOut.CenterTop){
			r.x = rtParent.x + (rtParent.width - rect.width) * 0.5f + rect.x;
			r.y = rtParent.y + rect.y;
		}
		else if(layout == LayOut.Center){
			r.x = rtParent.x + (rtParent.width - rect.width) * 0.5f + rect.x;
			r.y = rtParent.y + (rtParent.height - rect.height) * 0.5f + rect.y;
		}
		else if(layout == LayOut.CenterBottom){
			r.x = rtParent.x + (rtParent.width - rect.width) * 0.5f + rect.x;
			r.y = rtParent.y + rtParent.height - rect.height - rect.y;
		}
		
		return r;
	}
	
	public static Rect ToAbsolute(Rect rect)
	{
		return new Rect(rect.x / scale.x , rect.y / scale.y , rect.width / scale.x , rect.height / scale.y );
	}
	
	public static Rect ToReal(Rect rect)
	{
		return new Rect(rect.x * scale.x , rect.y * scale.y , rect.width * scale.x , rect.height * scale.y );
	}

	public static void Init(Vector2 resolution, FixedType type)
	{
		DFGUI.resolution = resolution;
		DFGUI.rtResolution = new Rect(0,0,resolution.x, resolution.y);
		
		// Horizontal fits the width: a 2272-pixel screen over 1136 gives scale 2 on both axes, so
		// the height may overflow or leave space; ratioScreen keeps the separate per-axis ratios.
		if(type == FixedType.Horizontal){
			scale.x = Screen.width / resolution.x;
			scale.y = scale.x;
			
			
			scale.z = 1;
			
			ratioScreen.x = (float)Screen.width / resolution.x;
			ratioScreen.y = (float)Screen.height / resolution.y;
		}
		else{
			scale.y = (float)Screen.height / resolution.y;
			scale.x = scale.y;
			scale.z = 1;
			
			ratioScreen.x = (float)Screen.width / resolution.x;
			ratioScreen.y = (float)Screen.height / resolution.y;
		}
		
		posGUI = Vector3.zero;
		
		mat = Matrix4x4.TRS( Vector3.zero, Quaternion.AngleAxis(0, new Vector3(1, 0, 0)), scale);
	}
	
	public static Rect RectAdd(Rect r, Rect add)
	{
		return new Rect(r.x + add.x, r.y + add.y, r.width+add.width, r.height+add.height);
	}
}
