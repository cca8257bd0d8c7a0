/*
 * Draws the in-game driving HUD, the pause menu and the result screen, and turns touch or mouse
 * input into driving messages. Unity calls Start, Update and the GUI-time draw methods on this
 * component. Each frame Update eases the steering wheel back to centre and moves earned coins into
 * the total on the result screen. ProcessInput or ProcessMouseInput sends each pointer event to
 * TouchBegan, TouchMoved or TouchEnded. Those match the pointer against the screen rectangles
 * built by UpdateRect and report to sibling components through SendMessage. Finger ids are kept in
 * fields so a later move or release reaches the control it started on.
 */
using UnityEngine;
using System.Collections;

public class GUIGame : MonoBehaviour
{
	/// <summary>
	/// Current gear, true for drive; GetGear reads it and ChangeGear sets it and reports it through
	/// SendMessage.
	/// </summary>
	private bool			gearD			= true;
	/// <summary>
	/// When false, ProcessInput and ProcessMouseInput ignore every event; set from outside through
	/// Enable.
	/// </summary>
	private bool			enable			= true;
	/// <summary>
	/// Coins moved per second from the stage coin count into the total during the result animation
	/// in Update.
	/// </summary>
	public const int	cps				= 5;
	
	private MainGUI				gui;
	
	public GUIStyle				gs;
	public GUIStyle				gsCoin;
	public GUIStyle				gsBoosterX;
	public GUIStyle				gsBoosterCount;
	public GUIStyle				gsLevel;
	public Font					font;
	
	private Texture				txTimeBG;
	private Texture				txLevel;
	private Texture[]			txTutorial;
	private Texture[]			txCountDown;
	
	public int					stage;
	
	private bool				showMenu = false;
	
	/// <summary>
	/// Radius of the steering wheel's hit circle in 800-pixel-high units; it is multiplied by
	/// ratioH before comparing with a pointer distance.
	/// </summary>
	private float				handlerLength	= 300;
	/// <summary>
	/// Wheel rotation in degrees; TouchMoved changes it, Update eases it back to zero once
	/// released, and ShowGame rotates the wheel texture by it.
	/// </summary>
	private float				angleHandler	= 0;
	/// <summary>
	/// Degrees per second the wheel returns toward zero. TouchMoved also uses it as the upper clamp
	/// bound, so the range is -360 to 360.
	/// </summary>
	private const float			speedHandler	= 360;
	/// <summary>
	/// True while a pointer holds the wheel; it stops Update from returning the wheel to centre.
	/// </summary>
	private bool				downHandler		= false;
	private bool				handlerLeft	= true;
	private Vector3 			oldMousePos;
	
	private const float			menuInterval	= 101;
	
	private NGGTime				nggTimePlay;
	private float				accMoveTime;
	
	private NGGTime				nggTimeResult;
	
	private Texture[]			txAward;
	private Texture[]			txTrophyBig;
	private Texture				txResultTimer;
	private Texture				txResultCoin;
	private Texture				txResultCoinOff;
	private Texture				txResultStarOff;
	private Texture				txResultStar;
	//BAr
	private Texture				txResultTotStarBar;
	private Texture				txResultTotCoinBar;
	private Texture				txResultStarBar;
	private Texture				txResultCoinBar;
	
	private Texture				txDrag;
	
	private bool showGameMessage = false;
	private float gameMessageTime = 0;
	
	private const int lifeInterval = 46;
	
	/// <summary>
	/// Screen height divided by the 800-pixel design height; at a 1600-pixel-high screen it is 2
	/// and every design size doubles.
	/// </summary>
	private float ratioH;
	
	private Rect	rtAcc = new Rect();
	private Rect	rtBack = new Rect();
	private Rect	rtAccCheck = new Rect();
	private Rect  	rtAccBooster	= new Rect();
	private Rect	rtBreak = new Rect();
	private Rect	rtBreakCheck = new Rect();
	private Rect	rtHandler = new Rect();
	private Rect	rtBtMenuOrigin = new Rect();
	private Rect	rtGearBG = new Rect();
	private Rect	rtGearDStick = new Rect();
	private Rect	rtGearRStick = new Rect();
	private Rect	rtGearStick = new Rect();
	private Rect	rtGearD = new Rect();
	private Rect	rtGearR = new Rect();
	private Rect	rtRotation = new Rect();
	
	private Texture	txIconBooster;
	private Texture txBoosterTipL;
	private Texture txBoosterTipR;
	private int 	boosterCount = 0;
	private float 	accStartY;
	
	private Sprite  spriteBooster;
	private Rect 	rtBooster;
	
	private bool showBoosterTip = false;
	private NG.NGGUI.LAYOUT layoutHandler = NG.NGGUI.LAYOUT.LayoutRB, layoutAcc = NG.NGGUI.LAYOUT.LayoutLB;
	
	/// <summary>
	/// Stores the result values that ShowSuccess draws. totalCoin is saved without the stage coins,
	/// so Update can add them back one by one. For example, totals of 50 with 10 stage coins start
	/// the screen at 40 and 10 and end at 50 and 0.
	/// </summary>
	public	void  ChangeResult(bool bCoin, bool bStar, int totalCoin, int coin, int coinForClear, int totalStar, int star, int starForClear)
	{
		this.bCoin	= bCoin;
		this.bStar = bStar;
		this.totalCoin	= totalCoin-coin;
		this.totalStar	= totalStar;
		this.coin		= coin;
		this.star		= star;
		this.coinForClear	= coinForClear;
		this.starForClear	= starForClear;
	}
	
	/// <summary>
	/// Shows or hides the booster animation only when the count crosses between zero and a positive
	/// value. Repeated positive counts just update the number.
	/// </summary>
	public	void  ChangeBoosterCount(int count)
	{
		if (boosterCount == 0 && count > 0)
		{
			spriteBooster.Show(true);
		}
		else if (boosterCount > 0 && count <= 0)
		{
			spriteBooster.Show(false);
		}
		boosterCount= count;
	}
	
	private Texture				txAcc;
	private Texture				txBack;
	private Texture				txBreak;
	private Texture				txLifeBG;
	private Texture				txCoinBG;
	private Texture				txCoinIcon;
	private Texture				txStarIcon;
	private Texture[]			txLife;
	private Texture				txHandle;
	private Texture				txResume;
	private Texture				txbtMenu;
	private Texture				txRestart;
	private Texture				txGoMenu;
	private Texture				txOption;
	private Texture				txGameMessageParking;
	private Texture				txResultBG;
	private Texture				txFailedRetry;
	private Texture				txNewRecord;
	private Texture				txSuccessNext;
	
	private bool bCoin;
	private bool bStar;
	private int totalCoin = 0;
	private int totalStar = 0;
	private int coin = 0;
	private int star = 0;
	private int coinForClear = 0;
	private int starForClear = 0;
	float fAddCoin = 0;
	
	AudioSource asCoin;
	public AudioClip acCoin;
	
	/// <summary>
	/// Draws one countdown image at the screen centre. index selects among the three textures
	/// loaded in Start.
	/// </summary>
	public void  DrawReady(int index)
	{
		if (txCountDown.Length < index)
		{
			Debug.LogError("DrawReady : Not valid value. index = " + index);
		}
		NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCC , new Rect(0, -64, 195, 210), txCountDown[index] ) ;
	}
	
	/// <summary>
	/// Result screen. An award of 0 is a failure and offers only Retry. Awards 1 to 3 draw a
	/// combined next image with two invisible buttons over it: the left one sends Retry and the
	/// right one sends NextLevel.
	/// </summary>
	public void  ShowSuccess(int time, int award, bool bNewRecord)
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), txResultBG);
		
		DrawAward(award, bNewRecord);
		
		NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCT, new Rect(-67, 458, 33, 38), txResultTimer, ratioH, false);
		nggTimeResult.Draw(NG.NGGUI.LAYOUT.LayoutCT, new Rect(-37, 462, 28, 33), time);
		
		//Draw current coin and star
		if (bCoin)
		{
			NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCT, new Rect(-380, 276, 0, 0), txResultCoin, false);
		}
		else
		{
			NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(-380, 276, 0, 0), txResultCoinOff, false);
		}
		if (bStar)
		{
			NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(376, 258, 0, 0), txResultStar, false);
		}
		else
		{
			NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(376, 258, 0, 0), txResultStarOff, false);
		}
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(-387, 474, 0, 0), txResultCoinBar, false);
		// coin falls and totalCoin rises while Update runs the coin transfer, so these two labels
		// count toward each other.
		NGG.LabelRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(-454,476,0,0) , string.Format("{0}/{1}", coin, coinForClear), font, 48, Color.white, Color.black);
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(-354,538,0,0) , txResultTotCoinBar, false);
		NGG.LabelRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(-372,540,0,0) , totalCoin + string.Empty, font, 44, Color.white, Color.black);
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(383,474,0,0) , txResultStarBar, false);
		NGG.LabelRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(346,476,0,0) , string.Format("{0}/{1}", star, starForClear), font, 48, Color.white, Color.black);
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(349,538,0,0) , txResultTotStarBar, false);
		NGG.LabelRatio(NG.NGGUI.LAYOUT.LayoutCT , new Rect(271,540,0,0) , totalStar + string.Empty, font, 44, Color.white, Color.black);

		// Failure screen stops here, so only the retry button is active.
		if (award == 0)
		{
			//Retry
			if (NGG.Button(NG.NGGUI.LAYOUT.LayoutCT, new Rect(0, 575, 283, 84), txFailedRetry, ratioH))
				SendMessage("Retry");			
			return;
		}
		
		//Draw Success
		NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCT , new Rect(0, 575, 324, 77), txSuccessNext, ratioH, false);
		//Retry
		if (NGG.Button(NG.NGGUI.LAYOUT.LayoutCT, new Rect(-82, 575, 165, 77), null, ratioH))
			SendMessage("Retry");
			
		//Next
		if (NGG.Button(NG.NGGUI.LAYOUT.LayoutCT, new Rect(81, 575, 159, 77), null, ratioH))
			SendMessage("NextLevel");
	}
	
	/// <summary>
	/// award selects both the title image, each with its own rectangle, and the trophy image.
	/// Values outside 0 to 3 draw neither.
	/// </summary>
	private void DrawAward(int award, bool bNewRecord)
	{
		if (award == 1)	NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCT, new Rect(0, 126, 321, 95), txAward[award], ratioH, false);
		else if (award == 2)	NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCT, new Rect(7, 144, 445, 97), txAward[award] , ratioH, false );
		else if (award == 3)	NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCT, new Rect(0, 126, 399, 110), txAward[award] , ratioH, false );
		else if (award == 0)	NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCT, new Rect(0, 126, 293, 84), txAward[award] , ratioH, false );
		
		if (0 <= award && award < 4)
			NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCT, new Rect(0, 214, 297, 353), txTrophyBig[award] , ratioH, false );
			
		if (bNewRecord) NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCT, new Rect(1, 500, 256, 64), txNewRecord, ratioH, false);
	}
	
	void Start ()
	{
		// MainGUI must sit on the same GameObject; it provides the mode checks and the indexed
		// texture loading used below.
		gui = GetComponent(typeof(MainGUI)) as MainGUI;
		
		ratioH = Screen.height / 800f;
		
		nggTimeResult = new NGGTime("ResultLTNum", new NG.NGSize(18,33), new NG.NGSize(6, 23), new Rect(-6,8,14, 23), true);
		
		nggTimePlay = new NGGTime("PlayTimeNumber", new NG.NGSize(30, 47), new NG.NGSize(11, 33), new Rect(-2, 10, 19, 33), true);
		
		// Rectangles are built before the booster sprite below, because the sprite is created with
		// rtAccBooster.
		UpdateRect();
		
		// The tip shows until HideBoosterTip stores 1 under this key; after that it stays off in
		// later sessions.
		showBoosterTip = (1 != PlayerPrefs.GetInt("ShowBoosterTip"));
		Debug.Log("showBoosterTip " + showBoosterTip);
		
		// A separate audio source plays the coin tick during the result animation.
		asCoin = (AudioSource) gameObject.AddComponent(typeof(AudioSource));
		
		asCoin.clip = acCoin;
		
		txbtMenu = Resources.Load("PlayBtMenu", typeof(Texture2D)) as Texture2D;
		txResume = Resources.Load("Game/bttn_continue_001", typeof(Texture2D)) as Texture2D;
		txGoMenu = Resources.Load("Game/bttn_theme_001", typeof(Texture2D)) as Texture2D;
		txRestart = Resources.Load("Game/bttn_restart_001", typeof(Texture2D)) as Texture2D;
		txOption = Resources.Load("Game/bttn_option_001", typeof(Texture2D)) as Texture2D;
		
		
		txLevel	= Resources.Load("Game/stage_bar_001", typeof(Texture2D)) as Texture2D;
		txTimeBG = Resources.Load("Game/time_bar_001", typeof(Texture2D)) as Texture2D;	
		
		txIconBooster = Resources.Load("Game/booster_bar_001", typeof(Texture2D)) as Texture2D;
		txBoosterTipR = Resources.Load("Game/slide_balloon_R_001", typeof(Texture2D)) as Texture2D;
		txBoosterTipL = Resources.Load("Game/slide_balloon_L_001", typeof(Texture2D)) as Texture2D;
		spriteBooster = new Sprite("Game/bttnsliding_new/bttn-sliding_New001_000{0:00}", 40, rtAccBooster, 20);
				
		txAcc	= Resources.Load("Game/bttn_forward_001", typeof(Texture2D)) as Texture2D;
		txBack	= Resources.Load("Game/bttn_backward_001", typeof(Texture2D)) as Texture2D;
		txBreak = Resources.Load("PlayBreak", typeof(Texture2D)) as Texture2D;
		
		txHandle = Resources.Load("Game/new_steeringwheel_001", typeof(Texture2D)) as Texture2D;	
		txLifeBG = Resources.Load("Game/Durability_bar_001", typeof(Texture2D)) as Texture2D;	
		txCoinBG = Resources.Load("Game/starcoin_bar_001", typeof(Texture2D)) as Texture2D;
		txStarIcon = Resources.Load("Game/star_001", typeof(Texture2D)) as Texture2D;
		txCoinIcon = Resources.Load("Game/coin_001", typeof(Texture2D)) as Texture2D;
		txResultBG	= Resources.Load("ResultBG", typeof(Texture2D)) as Texture2D;
		txFailedRetry = Resources.Load("ResultRetry", typeof(Texture2D)) as Texture2D;		
		txNewRecord = Resources.Load("ResultBestLT", typeof(Texture2D)) as Texture2D;
		txSuccessNext = Resources.Load("ResultSuccessNext", typeof(Texture2D)) as Texture2D;
		
		txResultTimer = Resources.Load("ResultTimer", typeof(Texture2D)) as Texture2D;
		
		txResultCoin = Resources.Load("Result/next_coin_gold_001", typeof(Texture2D)) as Texture2D;
		txResultCoinOff = Resources.Load("Result/next_coin_grey_001", typeof(Texture2D)) as Texture2D;
		txResultStar = Resources.Load("Result/next_Star_gold_001", typeof(Texture2D)) as Texture2D;
		txResultStarOff = Resources.Load("Result/next_Star_grey_001", typeof(Texture2D)) as Texture2D;
		txResultTotStarBar = Resources.Load("Result/total_star_numBar_001", typeof(Texture2D)) as Texture2D;
		txResultTotCoinBar = Resources.Load("Result/total_coin_numBar_001", typeof(Texture2D)) as Texture2D;
		txResultStarBar = Resources.Load("Result/star_numBar_001", typeof(Texture2D)) as Texture2D;
		txResultCoinBar = Resources.Load("Result/coin_numBar_001", typeof(Texture2D)) as Texture2D;
		
		txDrag	= Resources.Load("Game/cameraRotation", typeof(Texture2D)) as Texture2D;		
		
		// Index 0 is the empty durability bar and 1 to 4 are the segments drawn over it by
		// ShowGame.
		txLife = new Texture[5];
		gui.LoadTextures(txLife, 5, "Game/durability_gauge0");
		
		txTrophyBig = new Texture[4];
		gui.LoadTextures(txTrophyBig, 4, "ResultAward");
		
		txAward = new Texture[4];
		gui.LoadTextures(txAward, 4, "ResultTitle");
		
		txCountDown = new Texture[3];
		gui.LoadTextures(txCountDown, 3, "Count");
		
		txGameMessageParking		= Resources.Load("warnningParking",typeof(Texture2D)) as Texture2D;
		
		txTutorial = new Texture[6];
		gui.LoadTextures(txTutorial , 6, "tutorial");
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Recomputed every frame so the layout follows a change in screen height.
		ratioH = Screen.height / 800f;
		
		if (showGameMessage)
		{
			gameMessageTime -= Time.deltaTime;
			if (gameMessageTime < 0) showGameMessage = false;
		}
		
		// Once released, the wheel turns back toward zero at speedHandler degrees per second and
		// snaps to zero if a step would cross it. For example, at 10 degrees and deltaTime 0.05
		// the step gives -8, the sign flips, and the angle becomes 0.
		if (!downHandler && angleHandler != 0)
		{
			float calc = angleHandler - Mathf.Sign(angleHandler)*speedHandler*Time.deltaTime;
			if (Mathf.Sign(angleHandler) != Mathf.Sign(calc))
				angleHandler = 0;
			else
				angleHandler = calc;
			SendMessage("SetAngleHandler", angleHandler);
		}
		
		spriteBooster.Update(Time.deltaTime);
		
		// Coin transfer for the result screen. Fractional coins build up in fAddCoin and only
		// whole coins move. At 60 frames per second each frame adds about 0.083, so one coin moves
		// about every 12 frames, and the tick plays only on frames that moved one.
		if (0 < coin)
		{
			fAddCoin += (cps * Time.deltaTime);
			var temp = (int)fAddCoin;
			fAddCoin -= temp;
			coin -= temp;
			totalCoin += temp;
			if( 0 < temp)
				asCoin.Play();
		}
	}
	
	/// <summary>
	/// Shows the parking warning for time seconds; Update counts it down and ShowGame draws it
	/// while it lasts.
	/// </summary>
	public	void  ShowGameMessage(float time)
	{
		gameMessageTime = time;
		showGameMessage = true;
	}
	
	public	void  Enable(bool enable)
	{
		this.enable = enable;
	}
	
	//Game.
	public void			ShowGame(int time, int lifeCount)
	{
		//Draw Stage
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutLT , new Rect(20, 27, 0, 0), txLevel , false );
		// One-digit stage numbers are drawn 15 units further right than longer ones.
		int x = 15;
		if (stage < 10) x = 30;
		NGG.LabelRatio(NG.NGGUI.LAYOUT.LayoutLT , new Rect(20+x,47,0,0) , stage + string.Empty, gsLevel, Color.black);
		
		//Draw Time
		Rect rtTime = new Rect(120, 27, 0, 0);
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutLT, rtTime, txTimeBG, false);
		nggTimePlay.Draw(NG.NGGUI.LAYOUT.LayoutLT, new Rect(140, 40, 37, 47), time);
		
		//LifeBar 
		Rect rtLife = new Rect(377, 27, 0, 0);
		// Draws the empty bar, then lifeCount segments from index 1 side by side, each placed
		// after the summed widths of those before it. txLife has five entries, so lifeCount is
		// expected to be 0 to 4.
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutLT , rtLife, txLife[0], false);
		int temp = 0;
		int i = 1;
		for (; i <= lifeCount; i++)
		{
			NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutLT , NGG.RectAdd(rtLife, new Rect(70+temp, 11, 0, 0)), txLife[i], false);
			temp += txLife[i].width;
		}
		
		//Draw CoinPlate
		Rect rtCoinBG = new Rect(120, 30, 0, 0);
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutRT, rtCoinBG, txCoinBG, false);
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutRT , NGG.RectAdd(rtCoinBG, new Rect(277-txCoinIcon.width, 07, 0, 0)), txCoinIcon, false);
		NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutRT , NGG.RectAdd(rtCoinBG, new Rect(121-txStarIcon.width, 03, 0, 0)), txStarIcon, false);
		
		int ic  = Game.CoinManager.coinInStage;
		int icc = Game.CoinManager.coinForClear;
		int ist = Game.StarManager.starInStage;
		int isc = Game.StarManager.starForClear;
		
		NGG.LabelRatio(NG.NGGUI.LAYOUT.LayoutRT, NGG.RectAdd(rtCoinBG, new Rect(277-txCoinIcon.width,12,0,0)), 
			string.Format("{0}/{1}", ic, icc), gsCoin, Color.black);
		NGG.LabelRatio(NG.NGGUI.LAYOUT.LayoutRT, NGG.RectAdd(rtCoinBG, new Rect(121-txStarIcon.width,12,0,0)), 
			string.Format("{0}/{1}", ist, isc), gsCoin, Color.black);
		
		//Draw Booster Icon
		var layout = (handlerLeft) ? NG.NGGUI.LAYOUT.LayoutRB : NG.NGGUI.LAYOUT.LayoutLB;
		NGG.DrawTextureRatio(layout, rtBooster, txIconBooster, false); 
		
		// While the tip shows, a coroutine is started that hides it after five seconds.
		if (showBoosterTip && 0 < boosterCount)
		{
			if (handlerLeft)
				NGG.DrawTextureRatio(layout, new Rect(215,375,155,98), txBoosterTipR, false);
			else
				NGG.DrawTextureRatio(layout, new Rect(215,375,0,0), txBoosterTipL, false);
			StartCoroutine(HideBoosterTip());
		}
		// Label offsets differ per side because the icon is anchored to a different screen corner.
		var x1 = (handlerLeft) ? 65 : 80;
		var x2 = (handlerLeft) ? 42 : 100;
		NGG.LabelRatio(layout, NGG.RectAdd(rtBooster, new Rect(x1, 17, 0, 0)), "x" , gsBoosterX, Color.black);
		NGG.LabelRatio(layout, NGG.RectAdd(rtBooster, new Rect(x2, 06, 0, 0)), boosterCount+string.Empty, gsBoosterCount, Color.black);
		
     	Vector2 point = new Vector2(rtHandler.x + rtHandler.width/2, rtHandler.y + rtHandler.height/2);
     	// Rotates the GUI matrix around the wheel centre for the wheel alone. The opposite
     	// rotation afterwards keeps the pedals and the rest from being drawn rotated.
     	GUIUtility.RotateAroundPivot(angleHandler, point);
		GUI.DrawTexture(rtHandler, txHandle);
		GUIUtility.RotateAroundPivot(-angleHandler, point);
		GUI.DrawTexture(rtAcc, txAcc);
		GUI.DrawTexture(rtBack, txBack);
		GUI.DrawTexture(rtBreak, txBreak);
				
		if (0 < boosterCount)
			spriteBooster.Draw(rtAccBooster);
		
		// Opening the menu pauses the game by setting timeScale to 0, and Resume in DrawMenu sets
		// it back to 1. On the success popup the menu button is drawn but cannot be pressed.
		if (showMenu)
		{
	        DrawMenu();
		}
		else if ( gui.GetMode() == MainGUI.GUIMode.POPUP_SUCCESS )
		{
			NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutRT , rtBtMenuOrigin, txbtMenu, ratioH, false );
		}
		else if( NGG.Button(NG.NGGUI.LAYOUT.LayoutRT , rtBtMenuOrigin, txbtMenu, ratioH))
		{
			showMenu = true;
			Time.timeScale = 0;
		}
		
		if (showGameMessage)
		{
	        NGG.DrawTexture(NG.NGGUI.LAYOUT.LayoutCC , new Rect(0,-152,224,235), txGameMessageParking, ratioH, false );
		}
		
		var gc  = GetComponent<GameController>();
		// The drag hint shows on stage 1 until TouchEnded finishes a camera pan.
		if( gc.GetCurrStage() == 1 && showDrag )
		{
			NGG.DrawTextureRatio(NG.NGGUI.LAYOUT.LayoutCC , new Rect(0, 0, 256, 256), txDrag, false );
		}
	}
	
	/// <summary>
	/// Finger ids of the pointers holding each control; -1 means none. Mouse presses also store -1,
	/// because TouchBegan is called without an id.
	/// </summary>
	private int accID = -1;
	private int backID = -1;
	private int breakID = -1;
	private int handlerID = -1;
	private int panID = -1;
	private bool showDrag = true;
	
	/// <summary>
	/// Builds the hit and draw rectangles from the Option.Handler preference, scaled by ratioH.
	/// With the wheel on the left, the wheel uses the left-top layout and the pedals the right-top
	/// layout; otherwise they swap. Call it again after the option or the screen size changes.
	/// </summary>
	public	void  UpdateRect()
	{
		handlerLeft = MainGUI.Int2Bool(PlayerPrefs.GetInt("Option.Handler"));
		layoutHandler = NG.NGGUI.LAYOUT.LayoutRT;
		layoutAcc = NG.NGGUI.LAYOUT.LayoutLT;
		var x = 1059;
		if (handlerLeft)
		{
			layoutHandler = NG.NGGUI.LAYOUT.LayoutLT;
			layoutAcc = NG.NGGUI.LAYOUT.LayoutRT;
			x = 1061;
		}
		var bgAcc = NGG.Layout(layoutAcc, NGG.RectByScale(40,10,260,328,ratioH));
		var stickDAcc = NGG.RectByScale(123,0,123,166,ratioH);
		var stickRAcc = NGG.RectByScale(123,185,123,143,ratioH);
		var lnRtAcc = NGG.RectByScale(140,0,160,217,ratioH);
		var lnStickAcc = NGG.RectByScale(0,155,105,79,ratioH);

		var bgBreak = NGG.RectByScale(-10,0,125,217,ratioH);
		var lvRtBreak = NGG.RectByScale(130, -60, 112, 226, ratioH);
		
		rtAcc = NGG.Layout(layoutAcc, NGG.RectByScale(91, 443, 123, 166, ratioH));
		rtAccCheck = rtAcc;
		rtBack = NGG.Layout(layoutAcc, NGG.RectByScale(91, 628, 123, 143, ratioH));
		// The offset differs by side: 1157-1059 gives 98 with the wheel right, and 1157-1061 gives
		// 96 with it left.
		rtAccBooster = NGG.Layout(layoutAcc, NGG.RectByScale(1157-x, 383, 112, 226, ratioH));
		
		rtHandler = NGG.Layout(layoutHandler, NGG.RectByScale(50,464,286,286, ratioH));
		
		rtRotation = NGG.Layout (NG.NGGUI.LAYOUT.LayoutCT, NGG.RectByScale( 0 , 300 , 200 , 400 , ratioH ) );
		
		
		rtBreak = NGG.Layout(layoutAcc, NGG.RectByScale(226, 607, 105,79, ratioH));
		// The brake's touch area is larger than its drawn rectangle: 120 by 200 from y 557,
		// against 105 by 79 from y 607.
		rtBreakCheck = NGG.Layout(layoutAcc, NGG.RectByScale(226, 557, 120, 200, ratioH));
		
		// The menu button and booster icon rectangles stay unscaled here; the draw calls that use
		// them take ratioH or their own ratio.
		rtBtMenuOrigin = new Rect(20, 24, 93, 95);
		
		rtBooster = new Rect(80,  330, 0,0);
	}
	
	public	bool  GetGear()
	{
		return gearD;
	}
	
	/// <summary>
	/// Touch y counts up from the bottom while GUI rectangles count down from the top, so y is
	/// flipped before hit testing. Ended and Canceled are both treated as a release.
	/// </summary>
	public void  ProcessInput ()
	{
		if (Input.touchCount <= 0)
			return;
		if (!enable) return;
		
		for (int i = 0; i < Input.touchCount; i++)
		{
			var touch = Input.GetTouch(i);
			var pos = new Vector2(touch.position.x, Screen.height - touch.position.y);
			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				TouchEnded(pos, touch.fingerId);
			}
			else if (touch.phase == TouchPhase.Began)
			{
				TouchBegan(pos, touch.fingerId);
			}
			else if (touch.phase == TouchPhase.Moved)
			{
				TouchMoved(pos, touch.fingerId);
			}
		}
	}
	
	/// <summary>
	/// Mouse input uses id -2 on move and release, which makes TouchMoved and TouchEnded match
	/// controls by position instead of by a stored finger id.
	/// </summary>
	public	void  ProcessMouseInput ()
	{
		if (!Event.current.isMouse) return;
		if (!enable) return;
		var pos = Event.current.mousePosition;
		
		if (Event.current.type == EventType.MouseDown)
		{
			TouchBegan(pos);
		}
		else if (Event.current.type == EventType.MouseDrag)
		{
			TouchMoved(pos, -2);
		}
		else if (Event.current.type == EventType.MouseUp)
		{
			TouchEnded(pos, -2);
		}
	}
	
	
	/// <summary>
	/// Hides the tip after five seconds and stores 1 under ShowBoosterTip so Start keeps it hidden
	/// from then on.
	/// </summary>
	private IEnumerator HideBoosterTip()
	{
		yield return new WaitForSeconds(5);
		
		showBoosterTip = false;
		PlayerPrefs.SetInt("ShowBoosterTip", 1);
	}
	
	private void  UseBooster(bool use = false)
	{
		var gc	=  GetComponent<GameController>();
		gc.UseBooster(use);
	}
	
	/// <summary>
	/// Only the first matching control takes the press, checked in this order: accelerator, back
	/// pedal, brake, wheel circle, then the camera drag zone. The press position on the accelerator
	/// is kept to detect a swipe up on release.
	/// </summary>
	void TouchBegan (Vector2 position, int id = -1)
	{
		
		var cam	= (SmoothFollow) GameObject.Find("Main Camera").GetComponent(typeof(SmoothFollow));
		
		if (rtAccCheck.Contains(position))
		{
			SendMessage("SetDownAcc", true);
			accID = id;
			accStartY = position.y;
		}
		else if (rtBack.Contains(position))
		{
			SendMessage("SetDownBack", true);
			backID = id;
		}
		else if (rtBreakCheck.Contains(position))
		{
			SendMessage("SetDownBreak", true);
			breakID = id;
		}
		else if (CalcDistFromHandler(position) < handlerLength*ratioH)
		{
			oldMousePos = new Vector3(position.x, position.y, 0);
			SendMessage("SetDownHandler", true);
			downHandler = true;
			handlerID = id;
		}
		else if (rtRotation.Contains(position) && cam)
		{
			cam.DragStart(position);
			panID = id;
		}
	}
	/// <summary>
	/// Straight-line distance from the pointer to the wheel centre, which is compared with
	/// handlerLength times ratioH.
	/// </summary>
	private float CalcDistFromHandler(Vector2 position)
	{
		var center = new Vector2(rtHandler.x + rtHandler.width/2, rtHandler.y + rtHandler.height/2);
		var calc	= position - center;
		var dist	= Mathf.Abs(calc.magnitude);
		return dist;
	}
	/// <summary>
	/// Selects the drawn stick rectangle for the chosen gear, stores the gear and reports it with
	/// SetGearD.
	/// </summary>
	private void  ChangeGear(bool bGearD)
	{
		if (bGearD)
			rtGearStick = rtGearDStick;
		else
			rtGearStick = rtGearRStick;
		gearD = bGearD;
		SendMessage("SetGearD", bGearD);
	}
	
	/// <summary>
	/// Turning the wheel adds the angle between the previous and current pointer directions seen
	/// from the wheel centre. Acos of the dot product gives the size and the cross product's z
	/// gives the sign. For example, a move from directly right (1,0) to directly below (0,1) gives
	/// cross z -1 and acos 0 equal to pi/2, so about +90 degrees.
	/// </summary>
	void TouchMoved (Vector2 position, int id = -2)
	{
		
		var cam	= (SmoothFollow) GameObject.Find("Main Camera").GetComponent(typeof(SmoothFollow));
		if (id == handlerID || ((id == -2) && CalcDistFromHandler(position) < handlerLength*ratioH))
		{
			var center = new Vector3(rtHandler.x + rtHandler.width/2, rtHandler.y + rtHandler.height/2, 0);
			var oldPos = oldMousePos - center;
			var newPos = new Vector3(position.x, position.y) - center;
			
			oldPos.Normalize();
			newPos.Normalize();

			var axis = Vector3.Cross(newPos, oldPos);
			var dot  = Vector3.Dot(oldPos, newPos);
			var rad  = Mathf.Acos(dot)*Mathf.Sign(-axis.z);
			// Acos gives NaN when the dot product drifts past 1 from rounding or when a direction
			// has zero length, so that step counts as no rotation.
			if (float.IsNaN(rad)) rad = 0;
			// Converts radians to degrees, using 3.14 for pi.
			angleHandler += rad * 180/ 3.14f;
			
			
			angleHandler = Mathf.Min(Mathf.Max(angleHandler, -360), speedHandler);
			SendMessage("SetAngleHandler", angleHandler);
				
			oldMousePos = position;
		}
		else if (id == panID || ((id == -2) && rtRotation.Contains(position)))
		{
			if (cam)
			{
				SendMessage("MsgDrag", position);
				
			}
		}
		else if (id == accID || ((id == -2) && rtAcc.Contains(position)))
		{
			// Time of the last accelerator movement, which TouchEnded uses to tell a quick swipe
			// from a slow drag.
			accMoveTime = Time.fixedTime;
		}
	}
	
	void TouchEnded (Vector2 position, int id = -2)
	{
		
		var cam	= (SmoothFollow) GameObject.Find("Main Camera").GetComponent(typeof(SmoothFollow));
		// In NORMAL mode any release asks GameController to skip the intro camera.
		if (gui.GetMode() == MainGUI.GUIMode.NORMAL)
		{
			var gc	=  GetComponent(typeof(GameController)) as GameController;
			gc.SkipIntroCamera();
		}
		
		if (id == accID || ((id == -2) && rtAccCheck.Contains(position)))
		{		
			SendMessage("SetDownAcc", false);
			accID = -1;
			// A release counts as a booster swipe if it comes within 0.1 seconds of the last
			// accelerator move and at least 70 design units above the press. For example, with
			// ratioH 1, a press at y 500 and a release at y 420 qualifies, because 420 is below
			// 430.
			if (Time.fixedTime - accMoveTime < 0.1f && position.y < accStartY - 70*ratioH)
			{
				UseBooster();
			}
		}
		else if (id == breakID || ((id == -2) && rtBreakCheck.Contains(position)))
		{		
			SendMessage("SetDownBreak", false);
			breakID = -1;
		}
		else if (id == handlerID || ((id == -2) && CalcDistFromHandler(position) < handlerLength*ratioH))
		{		
			SendMessage("SetDownHandler", false);
			handlerID = -1;
			downHandler = false;
		}
		else if (id == panID || ((id == -2) && rtRotation.Contains(position)))
		{	
			if (cam)
			{
				cam.DragEnd();
				showDrag = false;
			}
			
			panID = -1;
		}
		
		// The back pedal is checked separately from the chain above, so it is released whatever
		// else matched.
		if (id == backID || ((id == -2) && rtBack.Contains(position)))
		{
			SendMessage("SetDownBack", false);
			backID = -1;
		}
	}
	
	/// <summary>
	/// Pause menu drawn over a full-screen background. Resume restores timeScale; Restart, stage
	/// selection and Options are passed to other components through SendMessage.
	/// </summary>
	void	DrawMenu()
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), txResultBG);
		
		if (NGG.ButtonRatio  (NG.NGGUI.LAYOUT.LayoutCT, NGG.RectCTFromLT(327,284,309,0,1280), txResume, false))
		{
			showMenu = false;
			Time.timeScale = 1;
		}
		
		if (NGG.ButtonRatio  (NG.NGGUI.LAYOUT.LayoutCT, NGG.RectCTFromLT(650,284,309,0,1280), txRestart, false))
			SendMessage("Retry");
		
		if (NGG.ButtonRatio  (NG.NGGUI.LAYOUT.LayoutCT, NGG.RectCTFromLT(327,396,309,0,1280), txGoMenu, false))
			SendMessage("LoadStage", -1);
		
		if (NGG.ButtonRatio  (NG.NGGUI.LAYOUT.LayoutCT, NGG.RectCTFromLT(650,396,309,0,1280), txOption, false))
			SendMessage("SetMode", MainGUI.GUIMode.OPTION);
	}
	
	/// <summary>
	/// Clears the menu, wheel angle and booster count, and puts the gear back into drive for a new
	/// attempt.
	/// </summary>
	public void Restart()
	{
		showMenu = false;
		angleHandler = 0;
		boosterCount = 0;
		
		ChangeGear(true);
	}
	/// <summary>
	/// Drops every held control so a touch that is still down is no longer matched by its finger
	/// id, and lets the wheel return to centre.
	/// </summary>
	public void Stop()
	{
		accID = -1;
		backID = -1;
		breakID = -1;
		handlerID = -1;
		downHandler = false;
	}
}
