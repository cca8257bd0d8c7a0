using UnityEngine;

public class RP3D {

	// t[i] = the texture named by format with i
	public static void LoadTextures( Texture[] t, string format, int count )
	{
		for( int i = 0 ; i < count ; i ++ ){
			t[i] = Resources.Load( string.Format( format, i ), typeof(Texture2D) ) as Texture;
		}
	}

	// t[i] = the texture name + i
	public static void LoadTextures( Texture[] t, int count, string name )
	{
		for( int i = 0 ; i < count ; i ++ ){
			t[i] = Resources.Load( name + i, typeof(Texture2D) ) as Texture;
		}
	}
}
