/*
 * Frame animation that loads count textures from a name format and shows frame floor(playTime *
 * fps) mod count. Update advances time only while shown, and Show(false) rewinds it to zero. count
 * must be positive, since Update takes a modulo by it.
 */
using UnityEngine;

public class Sprite {
	protected int 			countImage;
	protected Rect 			rect;

	protected Texture[] 	txImages;
	
	protected float			fps;
	
	protected int			currIndex;
	
	protected bool			show;

	protected float			playTime;

	public Sprite( string format, int count, Rect rect, float fps = 20f )
	{
		countImage	= count;
		this.rect	= rect;
		this.fps 	= fps;
		
		txImages = new Texture[count];
		RP3D.LoadTextures( txImages, format, count );
	}
	
	public void Show( bool show )
	{
		this.show = show;
		if( !show ){
			playTime = 0;
		}
	}
	
	/// <summary>
	/// Draw this instance.
	/// </summary>
	public void Draw()
	{
		if( !show ){
			return;
		}
		GUI.DrawTexture( rect , CurrImage() );
	}
	/// <summary>
	/// Draw the specified rt.
	/// </summary>
	public void Draw( Rect rt )
	{
		if( !show ){
			return;
		}
		GUI.DrawTexture( rt , CurrImage() );
	}
	
	public void Update( float dt ){
		if( !show ){
			return;
		}
		playTime += dt;
		// With fps 20, playTime 0.37 and 5 images: 7.4 truncates to 7, and 7%5 gives frame 2.
		currIndex = (int)(playTime * fps)%countImage;
	}

	protected Texture CurrImage(){
		return txImages[currIndex];
	}
}
