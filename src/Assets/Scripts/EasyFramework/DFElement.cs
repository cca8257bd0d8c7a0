/*
 * Each frame Draw resolves rtDraw from layout, rect and the parent's rtDraw (the screen resolution
 * at the root), then draws itself under an optional rotation and recurses; Update offers input to
 * children before the element's own UpdateMe and stops at the first true. Subclasses supply DrawMe
 * and UpdateMe and call Clicked to fire the delegate given at construction.
 */
using UnityEngine;
using System.Collections.Generic;

/**
 * DF GUI tree 의 기본 Element. 부모 안에서 layout 으로 위치를 정하고, 자식을 추가된 순서로 그린다.
 * 터치는 위에 그려진 자식(마지막에 추가된)부터 받는다.
 * */
public class DFElement {
	public delegate void delClicked(DFElement element);

	protected DFGUI.LayOut			layout;
	public Rect						rect;
	protected Rect					rtDraw;
	protected Texture				texture;
	protected delClicked			function;
	protected bool					show = true;
	public bool						showDebug = false;
	protected float					angle = 0;
	protected DFElement				parent;
	protected List<DFElement>		childs = new List<DFElement>();

	public DFElement(DFGUI.LayOut layout, Rect rect)
	{
		this.layout = layout;
		this.rect = rect;
	}

	/// <summary>
	/// An empty name loads nothing, leaving the element invisible.
	/// </summary>
	public DFElement(DFGUI.LayOut layout, Rect rect, string imageName, delClicked function = null)
	: this(layout, rect, imageName.Length == 0 ? null : (Texture)Resources.Load(imageName, typeof(Texture2D)), function)
	{
	}

	public DFElement(DFGUI.LayOut layout, Rect rect, Texture texture, delClicked function = null)
	: this(layout, rect)
	{
		this.texture = texture;
		this.function = function;
	}

	public DFElement(DFGUI.LayOut layout, Rect rect, Color color, delClicked function = null)
	: this(layout, rect)
	{
		Texture2D t = new Texture2D(1, 1);
		t.SetPixel(0, 0, color);
		t.Apply();
		texture = t;
		this.function = function;
	}

	public DFElement Add(DFElement element)
	{
		childs.Add(element);
		element.parent = this;
		return element;
	}

	public virtual void Show(bool show = true)
	{
		this.show = show;
	}

	public void SetAngle(float angle)
	{
		this.angle = angle;
	}

	public Rect GetDrawRect()
	{
		return rtDraw;
	}

	public void Draw()
	{
		Rect r = rect;
		// A zero width or height takes the texture's size: rect 10,10,0,0 with a 64x32 texture
		// lays out as 64x32.
		if((r.width == 0 || r.height == 0) && texture != null){
			r.width = texture.width;
			r.height = texture.height;
		}
		// rtDraw updates before the show check, so a hidden element's rect stays current, but its
		// children are skipped and keep stale rects.
		rtDraw = DFGUI.InParent(layout, r, parent == null ? DFGUI.rtResolution : parent.rtDraw);
		if(show == false){
			return;
		}

		// Restoring GUI.matrix confines the rotation to DrawMe; children are drawn unrotated.
		Matrix4x4 mat = GUI.matrix;
		if(angle != 0){
			GUIUtility.RotateAroundPivot(angle, new Vector2(rtDraw.x + rtDraw.width / 2, rtDraw.y + rtDraw.height / 2));
		}
		DrawMe();
		GUI.matrix = mat;

		foreach(DFElement child in childs){
			child.Draw();
		}
	}

	// 터치를 받은 Element 가 있으면 true
	public bool Update()
	{
		if(show == false){
			return false;
		}
		for(int i = childs.Count - 1; 0 <= i; i--){
			if(childs[i].Update()){
				return true;
			}
		}
		return UpdateMe();
	}

	protected virtual void DrawMe()
	{
		if(texture != null){
			GUI.DrawTexture(rtDraw, texture);
		}
	}

	protected virtual bool UpdateMe()
	{
		return false;
	}

	protected virtual void Clicked()
	{
		if(function != null){
			function(this);
		}
	}
}
