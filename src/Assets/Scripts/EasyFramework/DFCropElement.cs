/*
 * Offsets the texture by rtCrop from the resolved draw rect, intersects the two, and draws only
 * the overlap with texture coordinates shrunk to match.
 */
using UnityEngine;

/**
 * texture 를 자기 rect 안의 rtCrop 위치에 그리고, rect 밖은 잘라낸다.
 * */
public class DFCropElement : DFElement {
	private Rect rtCrop;

	public DFCropElement(DFGUI.LayOut layout, Rect rect, Rect rtCrop, Texture texture)
	: base(layout, rect, texture)
	{
		this.rtCrop = rtCrop;
	}

	public void ChangeCropRect(Rect rtCrop)
	{
		this.rtCrop = rtCrop;
	}

	protected override void DrawMe()
	{
		if(texture == null){
			return;
		}
		Rect r = new Rect(rtDraw.x + rtCrop.x, rtDraw.y + rtCrop.y, rtCrop.width, rtCrop.height);
		float x1 = Mathf.Max(r.x, rtDraw.x);
		float y1 = Mathf.Max(r.y, rtDraw.y);
		float x2 = Mathf.Min(r.x + r.width, rtDraw.x + rtDraw.width);
		float y2 = Mathf.Min(r.y + r.height, rtDraw.y + rtDraw.height);
		if(x2 <= x1 || y2 <= y1){
			return;
		}
		// 보이는 부분의 texture 좌표 (아래에서 위로)
		Rect uv = new Rect((x1 - r.x) / r.width, (r.y + r.height - y2) / r.height, (x2 - x1) / r.width, (y2 - y1) / r.height);
		GUI.DrawTextureWithTexCoords(new Rect(x1, y1, x2 - x1, y2 - y1), texture, uv);
	}
}
