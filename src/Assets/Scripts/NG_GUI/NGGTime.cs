using UnityEngine;
using NG;

/**
 * MM:SS:CC drawn with the digit textures prefix0..prefix9 and the colon texture prefix10.
 * Draw's rect: the first digit's place, and the advance of a digit as its width.
 **/
public class NGGTime
{
	Texture[] textures = new Texture[11];
	NGSize digitSize;
	NGSize colonSize;
	Rect colonRect;	// offset of the colon in its place, and its advance as width
	bool ratio;

	public NGGTime(string prefix, NGSize digitSize, NGSize colonSize, Rect colonRect, bool ratio)
	{
		RP3D.LoadTextures(textures, 11, prefix);
		this.digitSize = digitSize;
		this.colonSize = colonSize;
		this.colonRect = colonRect;
		this.ratio = ratio;
	}

	public void Draw(NGGUI.LAYOUT layout, Rect rect, int centisecond)
	{
		int m = centisecond / 100 / 60;
		int s = centisecond / 100 % 60;
		int c = centisecond % 100;
		int[] digits = { m / 10 % 10, m % 10, 10, s / 10, s % 10, 10, c / 10, c % 10 };
		float r = ratio ? NGG.GetRatio() : 1;
		float x = rect.x;
		foreach(int d in digits) {
			if(d == 10) {
				NGG.DrawTexture(layout, new Rect(x + colonRect.x, rect.y + colonRect.y, colonSize.width, colonSize.height), textures[d], r);
				x += colonRect.width;
			}
			else {
				NGG.DrawTexture(layout, new Rect(x, rect.y, digitSize.width, digitSize.height), textures[d], r);
				x += rect.width;
			}
		}
	}
}
