/*
 * Central GUI controller for the scene. It tracks the current GUIMode and, in OnGUI, hands drawing
 * to GUIMenu, GUIGame, GUIOption or GUIGarage, then overlays loading, download and update popups.
 * Start finds sibling components, starts the remote config and banner downloads, picks the
 * starting mode and applies it through SetMode. SetMode also toggles ads, garage visibility and
 * analytics. Static fields survive scene reloads, so the config data download runs once per
 * process. Other components call back in, e.g. GUIOption sends GUIOption_Cancel, and Success or
 * Fail switch to result popups and stop the game.
 */
using UnityEngine;
using System.Collections;

public class MainGUI : MonoBehaviour {
	
	public GUIGame						guiGame;
	public AdMobManager					prefabAdMob;
	private int							newVersion;

	private const string URL_RESOURCE 	= "http://www.gamestudio.example/RP3D/RP3DCappuccino";
	private const string URL_CONFIG = "http://www.gamestudio.example/RP3D/Trigger/Android_Config.txt";
	
	private GUIMenu				menu;
	public GameController		game;
	public GUIStyle				gs;
	public string				textDebug;
	
	public int					remainTime;

	public enum GUIMode{
		MAIN_MENU,
		NORMAL,
		MENU,
		PLAY,
		POPUP_SUCCESS,
		POPUP_FAIL,
		READY,
		POPUP_TIMEOVER,
		CREDIT,
		OPTION,
		THEME,
		PURCHASE_THEME,
		QUIT,
		GARAGE,
	}

	/// <summary>
	/// Reads System/version from the downloaded Config. An empty value leaves newVersion at 0, and
	/// a non-numeric value makes int.Parse throw. A remote number above the built-in 10005 sets the
	/// static flag that makes ShowMainMenu show the update popup.
	/// </summary>
	public void Config_DownLoaded()
	{
		Config 	c = GetComponent<Config>();
		string v = c.GetValue("System", "version");
		
		if( 0 < v.Length ){
			Debug.Log( "nv        : " + v );
			newVersion = int.Parse(v);
		}
		print ("newVersion = " + newVersion + "\nversion = " + version) ;

		if( version < newVersion ){
			showUpdatePopup = true;
		}

	}

	public GUIMode 	guiMode = GUIMode.MENU;

	/// <summary>
	/// Mode used when a scene starts in MAIN_MENU. The first Start takes MAIN_MENU and then stores
	/// THEME, so later loads in the same process open the theme screen.
	/// </summary>
	private static GUIMode staticMode = GUIMode.MAIN_MENU;

	private int lifeCount = 5;
	private int countDown = 2;


	Texture 	txLoadingBG;
	Texture 	txTimeColon;

	Texture[]	txLoadingRing;

	Texture[]	txDownLoadTeture;
	Texture		txUpdateBG;
	Texture		txUpdateBtClose;
	Texture		txUpdateBtOK;

	Texture		txUpdatePopupSystem;
	Texture		txMainBg;
	Texture		txUpdatePopupMap;
	Texture		txDrag;

	private float 	ratioH;

	Touch 	touchHandler;
	
	long 	startTime;
	long 	oldTime; // device interval
	System.DateTime oldDate;
	int 	maxIndex = 2;
	Texture[]	txTimeList;

	int 	award;
	bool 	bNewRecord;

	private int loadingSpeed = 10;

	/// <summary>
	/// Static, so a dismissed update popup stays dismissed across scene reloads.
	/// </summary>
	static bool showUpdatePopup = false;
	int indexDownloadTexture = 0;
	private string configData = string.Empty;
	/// <summary>
	/// Numeric form compared with the remote version. sversion is the display string that
	/// GetVersion returns.
	/// </summary>
	private int version = 10005;
	private string sversion = "1.0.5";

	private string VERSION_STRING = "softwareVersion\">";

	private string[] downloadFilename = new string[]{
			"Android_Notice.png",
			"Android_Banner.png",
	};
	private string debugText = string.Empty;

	private bool showDrag = true;

	private bool 	showDownloadConfirm = false;

	private bool			showLoading = false;
	private int				loadingCount = 0;

	private bool			isDownloading = false;

	/// <summary>
	/// Static guards, so the config file is downloaded once per process and its parsed data is
	/// shared by every MainGUI.
	/// </summary>
	private static bool 	downloadConfigData = false;
	private static ConfigDataManager 	cdm;

	public void ConfirmDownload()
	{
		menu.StartThemeListDownload();
	}
	
	public void ShowDownloadConfirm( bool show )
	{
		showDownloadConfirm = show;
	}

	public void DebugPrint( string text)
	{
	}

	public void ChangeCountDown( int count)
	{
		countDown = count;
	}
	
	/// <summary>
	/// Receives GUIOption's Cancel message. Stage 0 returns to the main menu; any other stage
	/// resumes play. guiMode is set directly, so SetMode's ad, garage and analytics handling does
	/// not run.
	/// </summary>
	public void GUIOption_Cancel()
	{
		print ( "game.GetCurrStage() = " + game.GetCurrStage());
		if( game.GetCurrStage() == 0 ){
			guiMode = GUIMode.MAIN_MENU;
		}else{
			guiMode = GUIMode.PLAY;
		}
	}
	
	public void ShowTheme()
	{
		menu.ShowTheme();
	}

	public void ShowGameMessage( float time )
	{
		if( guiGame ){
			guiGame.ShowGameMessage( time );
		}
	}

	/** 정보 다운로드: Download */
	public IEnumerator DownloadConfigData() {
		// On success the text goes to the shared cdm, and theme versions are checked against it.
		// On error nothing else changes.
		WWW www = new WWW(URL_CONFIG);
		debugText += "\nURL_CONFIG " + URL_CONFIG;
		yield return www;
		debugText += "\ndownlaoded";
		if (www.error != null) {
			Debug.Log("DownloadConfigData : error = " + www.error);
			debugText += "\n error : " + www.error;
		}else{
			configData = www.text;
			cdm.SetData( configData );
			CheckThemeVersion();
		}
	}

	public string GetConfigData( string key )
	{
		return cdm.GetData( key );
	}

	/** 이미지 다운로드: Download */
	public IEnumerator Download(int index) {
		if( maxIndex <= indexDownloadTexture){
			yield return null;
		}

		// The file name is appended to URL_RESOURCE as is. A failed download leaves the slot null,
		// and ShowMainMenu and ShowBanner then draw nothing for it.
		WWW www = new WWW(URL_RESOURCE + downloadFilename[ index ] );
		yield return www;
		print ("Download : " + downloadFilename[ index ]);
		if (www.error == null) {
			txDownLoadTeture[index] = www.texture;
		} else {
			print ("www.error : " + www.error);
		}
	}

	public void SetMode( GUIMode mode ){
		GUIGarage 	garage = GetComponent<GUIGarage>();
		// Without a GUIGarage component the call returns early and the mode stays unchanged.
		if( garage == null ){
			return;
		}
		// 이전 모드 리셋
		garage.ChangeBackMode( guiMode );
		
		GUIMode oldMode = guiMode;
		guiMode = mode;
		
		if( mode == GUIMode.GARAGE ){
			GameController gc = GetComponent<GameController>();
			garage.totTrophy = gc.GetTotalTrophy();
			garage.totCoin = PlayerPrefs.GetInt( "Coin" );
			garage.totStar = PlayerPrefs.GetInt( "Star" );
			garage.Show( );
		}else{
			garage.Hide( );
		}
		
		if( mode == GUIMode.THEME){
			// The purchased theme count from PlayerPrefs is raised to at least 2.
			menu.buyTheme = Mathf.Max( 2, PlayerPrefs.GetInt( "BuyTheme" ) );
		}

		// Ads are shown only on entering the MENU/THEME/GARAGE group and hidden only on leaving
		// it. Moving from MENU to THEME changes nothing.
		if( !IsShowAdMobMode( oldMode ) && IsShowAdMobMode( mode ) ){
			game.ShowAdMob(true);
		}else if( IsShowAdMobMode( oldMode ) && !IsShowAdMobMode( mode ) ){
			game.ShowAdMob(false);
		}

		if( mode == GUIMode.MAIN_MENU || mode == GUIMode.PLAY 
				|| mode == GUIMode.POPUP_SUCCESS || mode == GUIMode.POPUP_FAIL ){
			GoogleAnalytics.instance.LogScreen (""+Application.loadedLevelName+ " - " + mode );
		}
	}

	private bool IsShowAdMobMode( GUIMode mode )
	{
		if( mode == GUIMode.MENU ){
			return true;
		}else if( mode == GUIMode.THEME ){
			return true;
		}else if( mode == GUIMode.GARAGE ){
			return true;
		}
		return false;
	}

	public void Restart(){
		guiMode = GUIMode.READY;
		Time.timeScale = 1;
		if( guiGame ){
			guiGame.Restart();
		}
	}

	public void ShowLoading(bool show)
	{
		// The animation counter restarts only on an off-to-on change, so repeated
		// ShowLoading(true) calls keep it running.
		if( !showLoading && show ){
			loadingCount = 0;
		}

		showLoading = show;
	}

	public GUIMode GetMode(){
		return guiMode;
	}
	
	public bool GetGear(){
		if( guiGame == null ) {
			Debug.LogError("guiGame is null.");
			return false;
		}
		return guiGame.GetGear();
	}

	public void BeganDownload()
	{
		isDownloading = true;
	}

	public void EndedDownload()
	{
		isDownloading = false;
	}

	public void DrawTime( int centisecond, Rect rect, NG.NGGUI.LAYOUT layout ){
		// Splits centiseconds into mm:ss:cc. For 12345: m = 123/60 = 2, s = 123%60 = 3, c = 45,
		// drawn as 02:03:45. Digits are rect.width wide, colons 30% of that, with 2 units between
		// slots. A minutes value of 110 or more makes m/10 exceed 10, and GetTimeTexture then
		// returns null.
		long m = centisecond/100/60;
		long s = centisecond/100%60;
		long c = centisecond%100; // 센티초
		
		int colonWidth = (int)(rect.width * 0.3f);
		float add = 0;
		if( layout == NG.NGGUI.LAYOUT.LayoutCC ){
			// With centre-centre layout each colon moves left by half the gap between digit and
			// colon widths.
			add = -rect.width/2 + colonWidth/2;
		}
		int colonSpace = 2;
		NGG.DrawTexture( layout, new Rect( rect.x, rect.y, rect.width, rect.height ), GetTimeTexture( m/10), ratioH );
		NGG.DrawTexture( layout, new Rect( rect.x + rect.width + colonSpace, rect.y, rect.width, rect.height ), GetTimeTexture( m%10 ), ratioH );
		
		NGG.DrawTexture( layout, new Rect( rect.x + rect.width * 2 + colonSpace * 2 + add, rect.y, colonWidth, rect.height ), txTimeColon, ratioH );

		NGG.DrawTexture( layout, new Rect( rect.x + rect.width * 2 + colonWidth + colonSpace * 3, rect.y, rect.width, rect.height ), GetTimeTexture( s/10), ratioH );
		NGG.DrawTexture( layout, new Rect( rect.x + rect.width * 3 + colonWidth + colonSpace * 4, rect.y, rect.width, rect.height ), GetTimeTexture( s%10), ratioH );

		NGG.DrawTexture( layout, new Rect( rect.x + rect.width * 4 + colonWidth + colonSpace * 5 + add, rect.y, colonWidth, rect.height ), txTimeColon, ratioH );

		NGG.DrawTexture( layout, new Rect( rect.x + rect.width * 4 + colonWidth * 2 + colonSpace * 6, rect.y, rect.width, rect.height ), GetTimeTexture( c/10), ratioH );
		NGG.DrawTexture( layout, new Rect( rect.x + rect.width * 5 + colonWidth * 2 + colonSpace * 7, rect.y, rect.width, rect.height ), GetTimeTexture( c%10), ratioH );
	}

	public void Success( int award, bool bNewRecord ){
		this.award = award;
		this.bNewRecord = bNewRecord;
		
		guiMode = GUIMode.POPUP_SUCCESS;
		game.Stop();
	}

	public void ChangeLife( int life )
	{
		lifeCount = life;
	}

	public void Fail(){
		guiMode = GUIMode.POPUP_FAIL;
		game.Stop();
	}

	public void LoadTextures( Texture[] textures, int count, string name ){
		RP3D.LoadTextures(textures, count,  name );
	}

	private void CheckThemeVersion() {
		// Themes 1 to the theme count are checked under the key "Theme"+index. A theme is queued
		// only when a local version above 0 is stored and the config holds a larger one. Local 3
		// with config 4 is queued; local 0 is skipped. An empty config value counts as 0. One
		// queued theme is enough to show the download confirmation.
		int maxTheme = game.GetThemeSize();
		bool newDownload = false;
		for( int i = 0 ; i < maxTheme ; i ++ ){
			int index = i+1;
			string key = "Theme" + index;

			string configValue = cdm.GetData( key );

			int cv = PlayerPrefs.GetInt( key );
			int nv = 0;
			if( 0 < configValue.Length ){
				nv = int.Parse( configValue );
			}

			if( 0 < cv && cv < nv ){
				menu.AddDownloadTheme( index, false );
				newDownload = true;
			}
		}
		if( newDownload ){
			ShowDownloadConfirm( true );
		}
	}


	void Start () {
		// Sibling components are looked up by name. If menu is null, Start skips the config data
		// download.
		game = GetComponent( "GameController" ) as GameController;
		guiGame = GetComponent( "GUIGame" ) as GUIGame;
		menu = GetComponent( "GUIMenu" ) as GUIMenu;

		Config 	c = GetComponent<Config>();
		StartCoroutine(c.Download());

		print ("Divice ID = " + SystemInfo.deviceUniqueIdentifier);

		Time.timeScale = 1f;
		
		LoadResource();
		for( int i = 0 ; i < downloadFilename.Length ; i ++ ){
			StartCoroutine(Download(i));
		}
		
		ratioH = Screen.height/800f;
		NGG.SetRatio( ratioH );
		
		
		// Only a scene whose guiMode starts as MAIN_MENU takes the static mode.
		if( guiMode == GUIMode.MAIN_MENU ){
			guiMode = staticMode;
			staticMode = GUIMode.THEME;
		}
		debugText += "\n Start" ;


		// cdm must exist before DownloadConfigData starts, because that coroutine writes into it.
		if( cdm == null ) cdm = new ConfigDataManager();

		if( menu != null && !downloadConfigData ){
			debugText += "\nstart downloadConfigData" ;
			StartCoroutine(DownloadConfigData());
			downloadConfigData = true;
		}
		// Applies the chosen mode through SetMode so ads, garage and analytics match it from the
		// start.
		SetMode( guiMode );
	}
	
	void LoadResource(){
		// Load Icon
		txLoadingBG		= Resources.Load("LoadingBG", typeof(Texture2D)) as Texture2D;
		txTimeColon 	= Resources.Load("col", typeof(Texture2D)) as Texture2D;

		txUpdatePopupMap = Resources.Load("updatenow/UpdateBar_newstage_001", typeof(Texture2D)) as Texture2D;
		txUpdateBG = Resources.Load("updatenow/Update_blackback_001", typeof(Texture2D)) as Texture2D;
		txUpdateBtClose = Resources.Load("updatenow/UpdateBttn_X_001", typeof(Texture2D)) as Texture2D;
		txUpdateBtOK = Resources.Load("updatenow/UpdateBttn_OK_001", typeof(Texture2D)) as Texture2D;
		txUpdatePopupSystem = Resources.Load("updatenow/UpdateBar_newversion_001", typeof(Texture2D)) as Texture2D;

		txMainBg = Resources.Load("mainBg", typeof(Texture2D)) as Texture2D;

		txDrag = Resources.Load("Game/cameraRotation", typeof(Texture2D)) as Texture2D;


		txLoadingRing = new Texture[8];
		LoadTextures( txLoadingRing, 8, "LoadingIcon");
		
		// Eleven number textures; GetTimeTexture accepts indices 0 to 10.
		txTimeList = new Texture[11];
		LoadTextures( txTimeList, 11, "num");
		
		txDownLoadTeture = new Texture[ maxIndex ];
		for( int i = 0 ; i < maxIndex ; i ++ ){
			txDownLoadTeture[i] = null;
		}		
	}
	
	Texture GetTimeTexture(long t){
		Texture tx = null;
		if( 0 <= t && t <= 10 ){
			tx = txTimeList[t];
		}else{
			print ("t = " + t);
		}
		
		return tx;
	}

	//오브젝트 갱신
	void Update () {
		ratioH = Screen.height/800f;
		
		if( game == null ){
			return;
		}

		// && binds tighter than ||, so input is processed in PLAY only while the game is not
		// stopped, but in NORMAL even when it is.
		if( !game.IsGameStop() && guiMode == GUIMode.PLAY ||  ( guiMode == GUIMode.NORMAL ) ){
			if( guiGame ){
				guiGame.ProcessInput();
			}
		}
	}
	  
	void OnGUI () {
		// Escape quits and sets QUIT, so later OnGUI calls draw nothing.
		if (Input.GetKey(KeyCode.Escape)) {
			Application.Quit();
			guiMode = GUIMode.QUIT;
			return;
		}

		if( guiMode == GUIMode.QUIT ){
			return;
		}

		if( isDownloading || showLoading ){
			// While downloading or loading, a full-screen button without a texture is drawn before
			// any other UI.
			NGG.Button( NG.NGGUI.LAYOUT.LayoutLT, new Rect( 0, 0, Screen.width, Screen.height ), null );
		}

		if( guiMode == GUIMode.MAIN_MENU ){
			ShowMainMenu();
		}else if( guiMode == GUIMode.NORMAL ){
		}else if( guiMode == GUIMode.MENU ){
			menu.ShowStage();
		}else if( guiMode == GUIMode.READY ){
			if( guiGame == null ) {
				Debug.LogError("guiGame is null");
			}else{
				guiGame.DrawReady( countDown );

				ShowBanner();
			}
		}else if( guiMode == GUIMode.CREDIT ){
			if( menu.ShowCredit() ){
				guiMode = GUIMode.MAIN_MENU;
			}
		}else if( guiMode == GUIMode.OPTION ){
			GUIOption opt = (GUIOption)GetComponent( typeof(GUIOption) );
			if( opt ){
				opt.Draw();
			}
		}else if( guiMode == GUIMode.THEME ){
			ShowTheme();
		}else if( guiMode == GUIMode.PURCHASE_THEME ){
			menu.ShowPurchaseTheme();
		}else if( guiMode == GUIMode.GARAGE ){
			DFGUI.Init( new Vector2( 1280, 800), DFGUI.FixedType.Vertical );
			GUIGarage 	garage = GetComponent<GUIGarage>();
			GUI.matrix = DFGUI.mat;
			garage.Draw();
		}else{
			ShowGame();
		}

		if( isDownloading ){
			menu.ShowDownloadPopup();
		}

		if( showLoading ){

			// Each of the 8 ring frames lasts loadingSpeed OnGUI calls: loadingCount 35 gives part
			// 35 and index 3. OnGUI can run several times per frame, so the count advances per
			// call, not per frame.
			int part = loadingCount % (loadingSpeed * 8);
			int index = (part / loadingSpeed);

			Rect 		lrect = NGG.Layout( NG.NGGUI.LAYOUT.LayoutCC, NGG.RectByScale(0, 0, 451, 102, ratioH ) );
			Rect 		irect = NGG.Layout( NG.NGGUI.LAYOUT.LayoutLT, NGG.RectByScale(52, 23, 56, 56, ratioH ) );
			NGG.DrawTexture( NG.NGGUI.LAYOUT.LayoutLT, lrect, txLoadingBG );
			NGG.DrawTexture( NG.NGGUI.LAYOUT.LayoutLT, NGG.RectAdd( irect, new Rect( lrect.x, lrect.y, 0, 0 ) ), txLoadingRing[ index ] );

			loadingCount ++;
		}
		else if( showDownloadConfirm && menu != null ){
			menu.ShowDownloadConfirm();
		}

		GUI.Label( new Rect( 10, Screen.height- 240, Screen.width, Screen.height ), textDebug );
	}

	private void ShowMainMenu()
	{
		// The main menu is not drawn while the update popup is pending.
		if( !showUpdatePopup ){
			menu.ShowMainMenu();
		}
		if( txDownLoadTeture[0] ){
			NGG.DrawTexture( NG.NGGUI.LAYOUT.LayoutLB, new Rect( 30, 30, 600, 300 ), txDownLoadTeture[0], ratioH );
		}

		if( version < newVersion && showUpdatePopup ){
			ShowUpdatePopup();
		}
	}
	
	private void ShowGame()
	{
		if( guiGame == null ){
			return;
		}

		int time = game.GetGameTime();
		
		guiGame.ShowGame( time, lifeCount );
		
		if( guiMode == GUIMode.POPUP_SUCCESS ){
			guiGame.ShowSuccess( time, award, bNewRecord );
		}else if( guiMode == GUIMode.POPUP_FAIL ||  guiMode == GUIMode.POPUP_TIMEOVER){
			guiGame.ShowSuccess( time, 0, false );
		}
	}
   
	private void ShowUpdatePopup()
	{
		NGG.DrawTexture( NG.NGGUI.LAYOUT.LayoutCT, new Rect( 0, 0, 1280, 800 ), txMainBg, ratioH );


		GUI.DrawTexture( 
				new Rect( 0, 0, Screen.width, Screen.height ), 
				txUpdateBG, ScaleMode.StretchToFill );

		Texture tx = txUpdatePopupSystem;

		Config 	c = GetComponent<Config>();
		// The new-stage image replaces the new-version image when the config value Update/stage is
		// "1".
		if( c.GetValue("Update", "stage" ) =="1" ){
			tx = txUpdatePopupMap;
		}

		NGG.DrawTextureRatio( NG.NGGUI.LAYOUT.LayoutCC, new Rect( 0, 0, 815, 254 ), tx  );  

		NGG.DrawTextureRatio( NG.NGGUI.LAYOUT.LayoutCC, new Rect( 0, 70, 202, 68 ), txUpdateBtOK  );  
		// The OK image is drawn first, and an untextured button over the same rect handles the
		// click, opening the Update/URL value.
		if( NGG.ButtonRatio( NG.NGGUI.LAYOUT.LayoutCC, new Rect( 0, 70, 202, 68 ),  null ) ){
			showUpdatePopup = false;
			Application.OpenURL( c.GetValue("Update", "URL" ) );
			print("url = " + c.GetValue("Update", "URL" ) );
		}
		if( NGG.ButtonRatio( NG.NGGUI.LAYOUT.LayoutCC, new Rect( 370, -90, 46, 47 ), txUpdateBtClose  ) ){
			showUpdatePopup = false;
			SetMode( GUIMode.MAIN_MENU );
		}
	}
   
	private void ShowBanner()
	{
		// Slot 1 holds the downloaded banner. It is clickable only once loaded and opens
		// URL_BANNER from the config data.
		if( txDownLoadTeture[1] && NGG.Button( NG.NGGUI.LAYOUT.LayoutCB, new Rect( 0, 0, 1000, 150 ), txDownLoadTeture[1], ratioH )    ){
			Application.OpenURL( GetConfigData("URL_BANNER") );
		}
	}
	   
	private void ChangeCamera(){
		camera.enabled = true;
	}
	
	private Rect Layout( NG.NGGUI.LAYOUT layoutType, Rect rect ){
		// Converts Rect to NGRect and back around NGGUI.Layout, using the current screen size.
		NG.NGRect nrect = NG.NGGUI.Layout( layoutType, new NG.NGRect( rect.x, rect.y, rect.width, rect.height ), new NG.NGSize( Screen.width, Screen.height ) );
		return new Rect( nrect.x, nrect.y, nrect.width, nrect.height );
	}
	
	IEnumerator GoMenu(){
		yield return Application.LoadLevelAsync("select_level");	
	}
	
	IEnumerator WaitAndStart( float waitTime ){
		yield return null;
	}
	

	/// <summary>
	/// PlayerPrefs encoding where 2 means false and any other value means true, including the 0
	/// returned for a missing key. Bool2Int writes 1 or 2.
	/// </summary>
	public static bool Int2Bool( int i ){
		if( i == 2 ){
			return false;
		}
		return true;
	}

	public static int Bool2Int( bool b ){
		if( b ){
			return 1;
		}
		return 2;
	}

	public string GetVersion()
	{
		return sversion;
	}
}
