/*
 * Image element drawn as a nine-part frame: one-pixel corners, one-pixel edges stretched along
 * each side, and a center filling the rest. Textures come in row order from top-left (0) to
 * bottom-right (8), with 4 as the center. With fewer than nine, an error is logged and nothing is
 * drawn.
 */
using UnityEngine;

public class DFStretchImage : DFImage{
	private Texture[] textures;
	
	public DFStretchImage(DFGUI.LayOut layout, Rect rect, Texture[] textures, delClicked function = null) 
	: base(layout, rect, string.Empty, function)
	{
		if(textures.Length < 9){
			Debug.LogError("Must need 9 textures.");
			return;
		}
		this.textures = textures;
		
	}
	
	public DFStretchImage(DFGUI.LayOut layout, Rect rect, Color[] colors, delClicked function = null) 
	: base(layout, rect, string.Empty, function)
	{
		if(colors.Length < 9){
			Debug.LogError("Must need 9 colors.");
			return;
		}
		textures = new Texture[9];
		for(int i=0;i<9;i++)
		{
			// Each color becomes a 1x1 texture; Apply uploads the set pixel so that it can be
			// drawn.
			textures[i] = new Texture2D(1,1);
			((Texture2D)textures[i]).SetPixel(0,0,colors[i]);
			((Texture2D)textures[i]).Apply();
		}
		
	}

	#region implemented abstract members of DFElement
	protected override void DrawMe ()
	{
		if(show == false){
			return;
		}
		
		if(textures != null && 9 <= textures.Length){
			Rect r = GetDrawRect();
			
			GUI.DrawTexture(new Rect(r.x, r.y, 1, 1), textures[0]);
			// For r (10,10,50,20), the top edge spans x 11 to 59 and the center is (11,11,48,18).
			GUI.DrawTexture(new Rect(r.x+1, r.y, r.width-2,1), textures[1]);
			GUI.DrawTexture(new Rect(r.x+r.width-1, r.y, 1, 1), textures[2]);
			GUI.DrawTexture(new Rect(r.x, r.y+1, 1, r.height-2), textures[3]);
			GUI.DrawTexture(new Rect(r.x+1, r.y+1, r.width-2, r.height-2), textures[4]);
			GUI.DrawTexture(new Rect(r.x+r.width-1, r.y+1, 1, r.height-2), textures[5]);
			GUI.DrawTexture(new Rect(r.x, r.y+r.height-1, 1, 1), textures[6]);
			GUI.DrawTexture(new Rect(r.x+1, r.y+r.height-1, r.width-2, 1), textures[7]);
			GUI.DrawTexture(new Rect(r.x+r.width-1, r.y+r.height-1, 1, 1), textures[8]);
			
			if(showDebug){
				Debug.Log("DrawMe : GetDrawRect() = " + GetDrawRect().ToString());
				Debug.Log("DrawMe : rect = " + rect.ToString());
			}
		}
	}
	#endregion
	
}
