/*
 * Options screen with four on/off settings: vibration, sound, BGM and handler. Start reads them
 * from PlayerPrefs into committed fields and copies them into pending new* fields. Draw runs from
 * the owner's OnGUI and edits only the pending values through DrawRadioButton. OK sends one
 * SendMessage per changed setting and then "GUIOption_OK". Cancel only sends "GUIOption_Cancel".
 * SendMessage reaches components on this same GameObject.
 */
using UnityEngine;

public class GUIOption : MonoBehaviour
{
	private Texture txBG;
	private Texture txBGMEnable;
	private Texture txBGMOffEnable;
	private Texture txBGMDisable;
	private Texture txBGMOffDisable;
	private Texture txHandlerEnable;
	private Texture txHandlerOffEnable;
	private Texture txHandlerDisable;
	private Texture txHandlerOffDisable;
	private Texture txOK;
	private Texture txCancel;
	private Texture txFrame;

	/// <summary>
	/// Screen height divided by the 800-pixel design height, so 1600 px gives 2.0. Every NGG draw
	/// call scales by it.
	/// </summary>
	private float ratioH;

	/// <summary>
	/// Committed values, as loaded or as confirmed with OK. They are compared with the pending new*
	/// fields to decide which change messages to send.
	/// </summary>
	private bool vibration = true;
	private bool sound = true;
	private bool bgm = true;
	private bool handler = true;

	/// <summary>
	/// Pending values edited by the radio buttons. They are committed only when OK is pressed.
	/// </summary>
	private bool newVibration = true;
	private bool newSound = true;
	private bool newBGM = true;
	private bool newHandler = true;

	/// <summary>
	/// Draws the icon at rect with the given layout, then two 178x69 buttons, always with LayoutCT.
	/// The buttons sit 85 units left and right of rect.x (half the width minus 4) and 12 units
	/// lower. When on is true the left button shows its enabled image and the right one its
	/// disabled image; when false the pairing flips. Returns true or false when the matching button
	/// is clicked, otherwise the incoming value.
	/// </summary>
	private bool DrawRadioButton( Texture txIcon, Texture txOnEnable, Texture txOnDisable, Texture txOffEnable, Texture txOffDisable, NG.NGGUI.LAYOUT layout, Rect rect, bool on )
	{
		bool state = on;

		Texture txButtonOn = txOnEnable;
		Texture txButtonOff = txOffDisable;

		if( on == false ){
			txButtonOn = txOnDisable;
			txButtonOff = txOffEnable;

		}

		Rect brect = new Rect( rect.x, rect.y, 178, 69 );


		NGG.DrawTexture( layout, rect, txIcon, ratioH );

		if( NGG.Button( NG.NGGUI.LAYOUT.LayoutCT, NGG.RectAdd( brect, new Rect( -brect.width/2 + 4 , 12, 0, 0 ) ) , txButtonOn, ratioH ) ){
			state = true;
		}
		if( NGG.Button( NG.NGGUI.LAYOUT.LayoutCT, NGG.RectAdd( brect, new Rect( brect.width/2 - 4, 12, 0, 0 ) ) , txButtonOff, ratioH ) ){
			state = false;
		}

		return state;
	}

	/// <summary>
	/// Draw the GUI specified in code
	/// </summary>
	public void Draw()
	{
		NGG.DrawTexture( NG.NGGUI.LAYOUT.LayoutLT, new Rect( 0, 0, 1280, 800), txBG, ratioH );


		// Rows are 100 units apart, starting at y 190. Sound and vibration reuse the BGM button
		// images.
		newHandler = DrawRadioButton( txFrame, txHandlerOffEnable, txHandlerOffDisable, txHandlerEnable, txHandlerDisable, NG.NGGUI.LAYOUT.LayoutCT, new Rect( 183, 190, 371, 89), newHandler );
		newBGM = DrawRadioButton( txFrame, txBGMEnable, txBGMDisable, txBGMOffEnable, txBGMOffDisable, NG.NGGUI.LAYOUT.LayoutCT, new Rect( 183, 290, 371, 89), newBGM );
		newSound = DrawRadioButton( txFrame, txBGMEnable, txBGMDisable, txBGMOffEnable, txBGMOffDisable, NG.NGGUI.LAYOUT.LayoutCT, new Rect( 183, 390, 371, 89), newSound );
		newVibration = DrawRadioButton( txFrame, txBGMEnable, txBGMDisable, txBGMOffEnable, txBGMOffDisable, NG.NGGUI.LAYOUT.LayoutCT, new Rect( 183, 490, 371, 89), newVibration );

		if( NGG.Button( NG.NGGUI.LAYOUT.LayoutLB, new Rect( 435, 105, 247, 96 ), txOK,  ratioH )){
			// Each setting is sent and committed only when it differs, so OK with nothing changed
			// sends just GUIOption_OK.
			if( newVibration != vibration ){
				SendMessage( "GUIOption_ChangedVibration", newVibration );		
				vibration = newVibration;
			}
			
			if( newBGM != bgm ){
				print("GUIOption_ChangedBGM newBGM = " + newBGM );
				print("GUIOption_ChangedBGM bgm = " + bgm );
				SendMessage( "GUIOption_ChangedBGM", newBGM );		
				bgm = newBGM;
			}

			if( newSound != sound ){
				SendMessage( "GUIOption_ChangedSound", newSound );		
				sound = newSound;
			}
			if( newHandler != handler ){
				SendMessage( "GUIOption_ChangedHandler", newHandler );		
				handler = newHandler;
			}
			vibration = newVibration;
			sound = newSound;
			handler = newHandler;
			
			SendMessage( "GUIOption_OK");
			
		}
		if( NGG.Button( NG.NGGUI.LAYOUT.LayoutLB, new Rect( 695, 105, 247, 96 ), txCancel, ratioH )){
			SendMessage( "GUIOption_Cancel");		
		}
	}

	
	void Start()
	{
		ratioH = Screen.height/800f;

		// Load Icon
		txBG				= Resources.Load("optionBG", typeof(Texture2D)) as Texture2D;
		
		txBGMEnable			= Resources.Load("optionBgmOnEnable", typeof(Texture2D)) as Texture2D;
		txBGMOffEnable		= Resources.Load("optionBgmOffEnable", typeof(Texture2D)) as Texture2D;

		txBGMDisable		= Resources.Load("optionBgmOnDisable", typeof(Texture2D)) as Texture2D;
		txBGMOffDisable		= Resources.Load("optionBgmOffDisable", typeof(Texture2D)) as Texture2D;

		txHandlerEnable		= Resources.Load("optionRightEnable", typeof(Texture2D)) as Texture2D;
		txHandlerOffEnable	= Resources.Load("optionLeftEnable", typeof(Texture2D)) as Texture2D;

		txHandlerDisable	= Resources.Load("optionRightDisable", typeof(Texture2D)) as Texture2D;
		txHandlerOffDisable	= Resources.Load("optionLeftDisable", typeof(Texture2D)) as Texture2D;

		txFrame				= Resources.Load("optionFrame", typeof(Texture2D)) as Texture2D;

		txOK				= Resources.Load("buttonOk", typeof(Texture2D)) as Texture2D;
		txCancel			= Resources.Load("buttonCancel", typeof(Texture2D)) as Texture2D;

		// Bool2Int stores 1 for on and 2 for off. A missing key comes back from GetInt as 0, which
		// Int2Bool treats as on.
		vibration = MainGUI.Int2Bool(PlayerPrefs.GetInt( "Option.Vibration"));
		bgm = MainGUI.Int2Bool(PlayerPrefs.GetInt( "Option.BGM"));
		sound = MainGUI.Int2Bool(PlayerPrefs.GetInt( "Option.Sound"));		
		handler = MainGUI.Int2Bool(PlayerPrefs.GetInt( "Option.Handler"));

		// Pending values start equal to committed ones, so OK sends no change messages unless
		// something is toggled.
		newVibration = vibration;
		newBGM = bgm;
		newSound = sound;
		newHandler = handler;
	}
	
	void Update()
	{
		ratioH = Screen.height/800f;	
	}
}
