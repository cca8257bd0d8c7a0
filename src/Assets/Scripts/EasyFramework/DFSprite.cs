/*
 * Animated element that loads count textures from Resources by formatting each index into format,
 * then draws one frame per GUI pass, chosen from real time.
 */
using UnityEngine;

/**
 * 아래와 같이 여러개의 주사용에따라 보이는 이미지가 다른 경우 처리. 바닥을 긁는 이펙트라든지.. 
 * 개별 파일로. 
 * */ 
public class DFSprite : DFElement{
	
	public delegate void delegateResult(DFElement element);
	
	protected int countImage = 0;
	protected Texture[]				textures;
	protected float					fps;				// 회전 속도.
	protected int					currIndex;			// 현재 장면.
	protected float					playTime;			// 누적 시간.
	
	public DFSprite(DFGUI.LayOut layout, Rect rect, string format, int count, float fps = 20, delClicked function = null) 
	: base(layout, rect, string.Empty, function)
	{
		countImage = count;
		this.function = function;
		this.fps = fps;
		textures = new Texture[count];
		for(int i=0;i<count;i++){
			
			textures [i] = (Texture2D)Resources.Load(string.Format (format, i));
		}
	}
	
		
	public override void Show (bool show = true)
	{
		this.show = show;
		if(!show)
		{
			this.playTime = 0;
		}
	}
	
	protected override void DrawMe ()
	{
		Debug.Log("DrawMe ======================== ");
		if(show == false){
			return;
		}
		
		// The frame comes from time since startup, not from when the sprite was shown, so sprites
		// with equal fps stay in step: at 1.23 s and fps 20 with 10 frames, 24 % 10 gives frame 4.
		currIndex = (int)(Time.realtimeSinceStartup * fps) % countImage; 
		
		Debug.Log("currIndex = " + currIndex);
		Debug.Log ("textures[currIndex] = " + textures [currIndex]);
		if(textures [currIndex] != null){
			GUI.DrawTexture(GetDrawRect(), textures [currIndex]);
		}
	}
	
}
