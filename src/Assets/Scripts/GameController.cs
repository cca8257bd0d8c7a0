/*
 * Runs a stage-based driving game: it loads stage scenes, counts down, times each run, tracks
 * lives and boosters, grades a cleared run into a medal, and saves lap times, awards and progress
 * in PlayerPrefs. The current stage, car, score and driver mode are static, so the controller in a
 * newly loaded scene keeps using them. On a stage scene, Start restarts the car and goes through
 * FinishedIntroCamera and InitLevel. Update drives the countdown, the run timer and the crash
 * grace period. A run goes CountDown, StartGame, then ClearLevel, or Crash until no life is left,
 * and NextLevel or Retry starts the next run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameController : MonoBehaviour {

	enum Award {
		NONE,
		BRONZE,
		SILVER,
		GOLD
	};

	public enum GameState {
		PLAY,
		MENU,
		CLEAR,
	};

	/// <summary>
	/// Used only by the GetMaxStage overloads.
	/// </summary>
	const int maxStage = 35;
	/// <summary>
	/// Entry stage-1 gives InitLevel the starting life and gives ClearLevel the gold and silver
	/// limits in seconds. GetThemeSize takes 5 entries per theme, so 35 entries make 7 themes.
	/// </summary>
	public StageData[] stageDatas = new StageData[]
	{
		new StageData(10, 11, 3),
		new StageData(10.5f, 15, 3),
		new StageData(16, 19, 3),
		new StageData(35, 40, 3),
		new StageData(59, 70, 3),
		
		new StageData(44, 55, 3),
		new StageData(65, 74, 3),
		new StageData(65, 77, 3),
		new StageData(30, 33, 3),
		new StageData(44, 55, 3),		

 		new StageData(46, 50, 3),
		new StageData(81, 90, 3),
		new StageData(93, 105, 3),
		new StageData(50, 62, 3),
		new StageData(58, 65, 3),

		new StageData(101, 110, 3),
		new StageData(59, 70, 3),
		new StageData(52, 60, 3),
		new StageData(165, 182, 3),  //18 20
		new StageData(230, 250, 3),  //19 20
		
		new StageData(23, 25, 3), //20
		new StageData(58, 65, 3),
		new StageData(151, 156, 3),
		new StageData(83, 88, 3),
		new StageData(89, 95, 3),
		
		new StageData(101, 110, 3),
		new StageData(100, 105, 3),
		new StageData(27, 28, 3),
		new StageData(81, 95, 3),
		new StageData(195, 210, 3),
		
		new StageData(23, 25, 3), //30
		new StageData(58, 65, 3),
		new StageData(151, 156, 3),
		new StageData(83, 88, 3),
		new StageData(89, 95, 3),		
	
	};
	
	/// <summary>
	/// Seconds after a hit during which Crash ignores further hits.
	/// </summary>
	const float crashDelay = 0.5f;

	const string easyName = "";
	const int countDownTick = 1;
	string dataName = "";

	/// <summary>
	/// Camera distances passed to SmoothFollow.ChangeDistance; zoom-out is also applied when a
	/// level starts and when it is cleared, unless in driver mode.
	/// </summary>
	float distZoomIn = 15;
	float distZoomOut = 20;

	public AudioClip acBooster;
	AudioSource audioBooster;
	
	public CameraController introCamera;
	SmoothFollow sf;

	public GameObject[] stageObject;
	public GameObject[] swingbackObjects;
	public GameObject[] animatingObject;

	public int startStage;
	public int star;
	public int coin;
	
	public float gold;
	public float silver;
	private bool optionVibration = true;

	/// <summary>
	/// Stage 0 is the scene with no stage running; Start and GUIOption_OK branch on it.
	/// </summary>
	static int currStage = 0;
	static string lastStageName;
	
	private MainGUI gui;
	private GUIGame guiGame;
	/// <summary>
	/// LoadStage creates the car only once, and Start dereferences it on stage scenes without
	/// creating it, so LoadStage must have run before any stage scene starts.
	/// </summary>
	static Car car;
	GameObject clone;
	GameObject clone0;
	bool bDownAcc;
	bool bDownBack;
	bool bDownBreak;
	bool bDownHandler;
	bool bGearD = true;
	bool isLoading;
	float fAngleHandler;
	Award award;
	int currLevel = 1;
	int level;
	int totalLevel;
	int lifeCount;
	float crashTime;
	/// <summary>
	/// time counts seconds since the countdown began, for CountDown. gameTime counts whole
	/// milliseconds, and only while bTimeStop is false.
	/// </summary>
	float time;
	int gameTime;
	bool isCountDown;
	float readyTime;
	bool bTimeStop = true;
	int currStep;
	
	public static int score;
	static bool driverMode;

	ScoreData scoreData;
	public int clearStage;
	
	public bool GetDriverMode() {
		return driverMode;
	}
	
	public void SetDriverMode(bool on) {
		driverMode = on;		
	}
	
	/// <summary>
	/// Integer division, so 35 entries give 7, and a partial group of 5 would not count.
	/// </summary>
	public int GetThemeSize() {
		return stageDatas.Length/5;	
	}

	GameState state = GameState.PLAY;	

	int boosterCount;
	
	public EffectBooster eb;

	bool sound = false;

	// Use this for initialization
	void Start ()
	{		
		AdMobManager.Init();
		
		print("Application.loadedLevelName = "+Application.loadedLevel);
		scoreData = new ScoreData();
		
		// 화면 꺼짐 방지
		Screen.sleepTimeout = SleepTimeout.NeverSleep;
		
		gui = GetComponent(typeof(MainGUI)) as MainGUI;
		guiGame = GetComponent("GUIGame") as GUIGame;		
		sf = GameObject.Find("Main Camera").GetComponent(typeof(SmoothFollow)) as SmoothFollow;

		audioBooster = gameObject.AddComponent(typeof(AudioSource)) as AudioSource;
		audioBooster.clip = acBooster;
		
		//게임 시작하자 마자 set 0 을 하지 않는 이유 ( 로딩 되는 도중 바로 종료해도 에러가 없도록)
		clearStage = PlayerPrefs.GetInt("ClearStage");
		// PlayerPrefs returns 0 for a missing key, so on first launch stage 1 is stored as
		// reached.
		if(PlayerPrefs.GetInt("ClearStage") < 1) {
			clearStage = 1;
			PlayerPrefs.SetInt("ClearStage", clearStage);	
		}
		
		// With no stage running there is no car or level to set up.
		if(currStage == 0) return;

		// The camera must follow the current car before the level is reset.
		sf.target = car.transform;
		car.Restart();
		
		FinishedIntroCamera();		
		
		InitLevel();
		
		if(currStage == 0) return;
		
		optionVibration = MainGUI.Int2Bool(PlayerPrefs.GetInt("Option.Vibration"));
		bool bgm = MainGUI.Int2Bool(PlayerPrefs.GetInt("Option.BGM"));
		sound = MainGUI.Int2Bool(PlayerPrefs.GetInt("Option.Sound"));
		NoticeSoundBGM(bgm);
		NoticeSoundEnvironment(sound);
		
		// Passes this stage's coin and star targets, set in the inspector, to the item managers.
		Game.CoinManager.coinForClear = this.coin;
		Game.StarManager.starForClear = this.star;
		guiGame.stage = currStage;
		
	}
	
	// Update is called once per frame
	void Update ()
	{  
		time += Time.deltaTime;
		
		if(!bTimeStop) {
			// Truncates each frame's delta to whole milliseconds, so at 60 fps about 16 ms are
			// added per frame and the fraction is dropped.
			gameTime += (int)(Time.deltaTime*1000);
		}


		if(isCountDown) {
			CountDown();
		}
		
		// Runs the grace timer down to exactly 0, which lets Crash count hits again.
		if(crashTime > 0) {
			crashTime -= Time.deltaTime;
			if(crashTime <= 0) {
				crashTime = 0;
			}
		}
		
	}
	
	/// <summary>
	/// Sums the stored medal value (0 to 3) for stages 1 to ClearStage. For example, awards 3, 2
	/// and 0 on three cleared stages give 5.
	/// </summary>
	public int GetTotalTrophy() {
		int total = 0;
		clearStage = PlayerPrefs.GetInt("ClearStage");
		for(int i=0; i<clearStage; i++) {
			int indexStage = i+1;
			string key = "Award "+indexStage;
			
			int award = PlayerPrefs.GetInt(key);
			total += award;
		}
		return total;
	}
	
	
	/// <summary>
	/// With readyTime 0 and a tick of 1 s: up to 1 s shows 2, up to 2 s shows 1, up to 3 s shows 0,
	/// and after 3 s play starts once and the countdown stops.
	/// </summary>
	private void CountDown()
	{
		if(readyTime+countDownTick*3 < time) {
			gui.SetMode(MainGUI.GUIMode.PLAY);
			StartGame();
			isCountDown = false;
		}
		else if(readyTime+countDownTick*2 < time) {
			gui.ChangeCountDown(0);
		}
		else if(readyTime+countDownTick < time) {
			gui.ChangeCountDown(1);
		}
		else {
			gui.ChangeCountDown(2);
		}
	}
	
	/// <summary>
	/// Sends "Restart" to each non-null swingback object and all its children.
	/// </summary>
	void Swingback()
	{
		foreach(GameObject it in swingbackObjects) {
			if(it == null) {
				continue;
			}
			it.BroadcastMessage("Restart");
		}
	}
	
	/// <summary>
	/// Replaces the previous level copy. The template at the level index is deactivated and an
	/// active clone is made from it. Index 0, if present, is also re-cloned each time.
	/// </summary>
	void ResetStageObject(int level)
	{
		if(totalLevel < 0) return;

		Destroy(clone);
		if(level < stageObject.Length ) {
			stageObject[level].SetActive(false);
			clone = (GameObject)Instantiate(stageObject[level]);

			clone.SetActive(true);
		}
		
		// Index 0 is cloned again even when it is the level just cloned above.
		if(0 < stageObject.Length && stageObject[0] != null) {
			Destroy(clone0);
			clone0 = (GameObject)Instantiate(stageObject[0]);
	
			clone0.SetActive(true);			
		}
	}
	
	/// <summary>
	/// Needs currStage of 1 or more, because stageDatas is indexed by currStage-1, and a non-null
	/// car.
	/// </summary>
	void InitLevel()
	{		
		ResetStageObject(currLevel);
		
		bDownAcc = false;
		bDownBack = false;	
		bDownBreak = false;
		bDownHandler = false;
		fAngleHandler = 0;
		currStep = 0;
		
		StageData stageData = stageDatas[currStage-1];
		// The car's extra lives are added to the stage's base life.
		lifeCount = stageData.life+car.addLife;
		gui.ChangeLife(lifeCount);
		
		time = 0;
		gameTime = 0;
		
		bTimeStop = true;
		if(!driverMode)
			sf.ChangeDistance(distZoomOut);
	}

	/// <summary>
	/// Banner ad is shown during the countdown; StartGame hides it.
	/// </summary>
	void StartLevel()
	{		
		// ads	
		ShowAdMob(true);
		boosterCount = 0;
		
		// InitLevel zeroes time and readyTime is still 0, so the countdown restarts from its first
		// tick.
		isCountDown = true;
		InitLevel();
		
		Swingback();			
		
		state = GameState.PLAY;		
		gui.Restart();		
		
		
		foreach(GameObject it in animatingObject)  {
			it.animation.Play("idle");
		}
	}
	
	/// <summary>
	/// With use false the booster costs one pickup and needs a positive count. With use true the
	/// count is neither checked nor reduced.
	/// </summary>
	public void UseBooster(bool use = false)
	{
		print ("UseBooster");
		if(!use) {
			if(boosterCount <= 0) return;
		}
		
		// If the car rejects the boost, nothing is consumed and no sound plays.
		if(!car.Booster()) return;
		print("car.Booster");
		
		if(!use)
			boosterCount --;		
		
		guiGame.ChangeBoosterCount(boosterCount);
		print("guiGame.ChangeBoosterCount");
		if(sound) {
			audioBooster.Play();
			audioBooster.rolloffMode = AudioRolloffMode.Custom;		
		}
	}
	
	public void TakeBooster()
	{
		boosterCount ++;	
		guiGame.ChangeBoosterCount(boosterCount);
	}
	

	/// <summary>
	/// Runs once per run, because state leaves PLAY. The medal compares hundredths of a second:
	/// with gold 10 and silver 11, a 10.50 s run gives 1050, which is not under 1000 but is under
	/// 1100, so SILVER.
	/// </summary>
	public void ClearLevel()
	{		
		if(state != GameState.PLAY)
			return;
		if(currStage < 1) {
			 return;	
		}
			
			
		state = GameState.CLEAR;	
		
		ShowFullAd();
			
		Stop ();
		
		car.rigidbody.velocity = Vector3.zero;
		if(!driverMode)
			sf.ChangeDistance(distZoomOut);
		
		StageData stageData = stageDatas[currStage-1];	
		

		print("gameTime = "+gameTime+" gold = "+gold);
		// Equal to the limit falls to the lower medal, since the test is strictly less.
		if(GetGameTime() < (int)(stageData.gold*100)) { 
			award = Award.GOLD;
		}
		else if(GetGameTime() < (int)(stageData.silver*100)) { 
			award = Award.SILVER;
		}
		else {
			award = Award.BRONZE;
		}
			
		int savedLapTime = GetLapTime (currStage);
		bool newRecord = false;
		// A stored 0 means no record yet. Only a new record updates the menu, the stored award and
		// the score data.
		if(savedLapTime == 0 || GetGameTime() < savedLapTime) {
			newRecord = true;
			SetLapTime(currStage, GetGameTime());
			print ("Save "+currStage+": Lap time = "+savedLapTime+", gameTime = "+GetGameTime());
			
			GUIMenu guiMenu = GetComponent(typeof(GUIMenu)) as GUIMenu;
			if(guiMenu != null) {
				guiMenu.ChangeData(currStage, GetGameTime(), (int)award);
			}

		
			if(GetAward(currStage) < (int)award) {
				SetAward(currStage, (int)award);
				print("New award = "+award);
			}
			
			
			scoreData.medals = scoreData.stageNum = currStep;
			scoreData.lapTime = GetGameTime();
		}
			
		// ClearStage only grows; replaying an earlier stage leaves it as it is.
		if(PlayerPrefs.GetInt("ClearStage") < currStage) {
			print("Save ClearStage "+currStage);
			PlayerPrefs.SetInt("ClearStage", currStage);	
			clearStage = currStage;
		}

		ChangeResultData();

		foreach(GameObject it in swingbackObjects) {
			if(it == null) {
				continue;
			}
			it.BroadcastMessage("ClearStage");
		}
				
		print ("lapTime = "+savedLapTime+" award = "+award);
				
		gui.Success((int)award, newRecord);

		CalcLevel();
	}
		
	/// <summary>
	/// A stage's coin or star flag is set once the count collected in the stage reaches the
	/// inspector target. A target of 0 always counts as met.
	/// </summary>
	private void ChangeResultData()
	{
		bool firstCoin = false;
		bool firstStar = false;
		if(coin <= Game.CoinManager.coinInStage) {
			firstCoin = true;
			PlayerPrefs.SetInt("Coin_"+currStage, 1);
			
		}
		if(star <= Game.StarManager.starInStage) {
			firstStar = true;
			PlayerPrefs.SetInt("Star_"+currStage, 1);
			
		}

		guiGame.ChangeResult(firstCoin, firstStar, Game.CoinManager.coin, Game.CoinManager.coinInStage, coin, 
			Game.StarManager.star, Game.StarManager.starInStage, star);
		
	}
	
	/// <summary>
	/// One level per three trophies, rounded down: 10 trophies give level 3.
	/// </summary>
	public void CalcLevel()
	{	
		int totalTrophy = GetTotalTrophy ();
		
		level = totalTrophy /3;
	}

	/// <summary>
	/// Past totalLevel the next stage is loaded; otherwise the level restarts with the next stage
	/// object.
	/// </summary>
	public void NextLevel()
	{	
		currLevel ++;
		if(totalLevel < currLevel) {
			NextStage();
		}
		else {
			print ("NextLevel");
			StartLevel();
		}
		
	}

	/// <summary>
	/// Unfreezes the timer, calls Go on every ObjectBase under each non-null swingback object, and
	/// plays each animating object's "go" clip.
	/// </summary>
	public void StartGame()
	{
		bTimeStop = false;
		foreach(GameObject it in swingbackObjects) {
			if(it == null) {
				continue;
			}
			ObjectBase[] objs = it.gameObject.GetComponentsInChildren<ObjectBase>();	
			foreach(ObjectBase it2 in objs) {
				it2.Go();	
			}
		}
		
		foreach(GameObject it in animatingObject) {
			it.animation.Play("go");
		}
		
		ShowAdMob(false);
	}
	
	public void ShowFullAd() {
		AdMobManager.RequestInterstitial();
		StartCoroutine(DisplayFullAd(0.5f));
		
	}
	/// <summary>
	/// If the interstitial is not ready, it retries every 0.2 s while the game is not in PLAY, and
	/// gives up once play resumes.
	/// </summary>
	IEnumerator DisplayFullAd(float delay) {
		yield return new WaitForSeconds(delay);
		
		if (AdMobManager.isInterstitialReady()) {
			AdMobManager.DisplayInterstitial();
		}
		else if(state != GameState.PLAY) {
			StartCoroutine(DisplayFullAd(0.2f));
		}
		
	}
	
	/// <summary>
	/// No banner changes until at least 3 stages are reached.
	/// </summary>
	public void ShowAdMob(bool show = true) {
		
		if(clearStage < 3) {
			return;
		}
		
		if(show) {
			AdMobManager.Show();
		}
		else {
			AdMobManager.Hide();
		}
	}

	/// <summary>
	/// Returns -1 once out of lives. It returns the count unchanged outside PLAY or during the
	/// grace period. With 3 lives and damage 1, a hit leaves 2, vibrates if enabled and starts a
	/// 0.5 s grace period; a hit reaching 0 fails the run only if the GUI is in PLAY mode.
	/// </summary>
	public int Crash(int demage) 
	{
		if(lifeCount <= 0) return -1;			
		if(state != GameState.PLAY) return lifeCount;			
		if(crashTime > 0) return lifeCount;
		
		lifeCount -= demage;
		
		gui.ChangeLife(lifeCount);

		if(lifeCount <= 0) {
			if(gui.GetMode() == MainGUI.GUIMode.PLAY) {
				gui.Fail();
				ChangeResultData();
				state = GameState.MENU;
				
				ShowFullAd();
			}

		}
		else {
			if(optionVibration) {
				Handheld.Vibrate();
			}
			crashTime = crashDelay;
		}
		
		return lifeCount;
	}
	
	/// <summary>
	/// Milliseconds to hundredths of a second: 12345 ms gives 1234.
	/// </summary>
	public int GetGameTime() { return gameTime/10; }
	public void ZoomIn()
	{		
		if(sf) {
			sf.ChangeDistance(distZoomIn);
		}
	}
	
	public void ZoomOut() {
		
		if(sf) {
			sf.ChangeDistance(distZoomOut);
		}
	}
	
	public int GetCurrStage() { return currStage; }
	public float GetTime() { return time; }
	public int GetMaxStage() { return maxStage; }
	/// <summary>
	/// Themes hold 10 stages until the total is passed: theme 3 gives 10, and theme 4 gives 40-35 =
	/// 5.
	/// </summary>
	public int GetMaxStage(int theme) 
	{ 
		if(theme*10 <= maxStage) {
			return 10;
		}
		else {		
			return theme*10-maxStage;
		}
	}
	/// <summary>
	/// Driver mode adds a "Driver_" prefix, so its lap times and awards are stored apart from
	/// normal mode.
	/// </summary>
	public int GetLapTime(int stage) 
	{ 
		string key = dataName+"Lap Time "+stage;
		if(driverMode)
			key = "Driver_"+key;
		return PlayerPrefs.GetInt(key);
	}
	
	public int GetAward(int stage) 
	{
		string key = dataName+"Award "+stage;
		if(driverMode)
			key = "Driver_"+key;
		return PlayerPrefs.GetInt(key);
	}
	
	public void SetAward(int stage, int award)
	{
		string key = dataName+"Award "+stage;	
		
		if(driverMode)
			key = "Driver_"+key;
		
		PlayerPrefs.SetInt(key, award);	
	}
	
	public void SetLapTime(int stage, int lapTime) 
	{ 
		string key = dataName+"Lap Time "+currStage;
		if(driverMode)
			key = "Driver_"+key;
		
		PlayerPrefs.SetInt(key, lapTime);
		
	}

	public bool GetSound() {
		return sound;   // sound 는 효과음 
	}
	
	public bool IsDownAcc() { return bDownAcc; }
	public bool IsDownBack(){ return bDownBack;  }
	public bool IsDownBreak() { return bDownBreak; }
	public bool IsDownHandler() { return bDownHandler;  }
	public float GetAngleHandler() { return fAngleHandler; }
	public bool GetGearD() { return bGearD; }
	
	public void RevertPark()
	{
		gui.ShowGameMessage(1.0f);	

	}
	
	public void GUIOption_ChangedVibration(bool vibration)
	{
		print ("GUIOption_ChangedVibration "+vibration);
		optionVibration = vibration;
		PlayerPrefs.SetInt("Option.Vibration", MainGUI.Bool2Int(vibration));
	}
	
	public void GUIOption_ChangedBGM(bool on)
	{
		print ("GUIOption_ChangedBGM "+on);
		PlayerPrefs.SetInt("Option.BGM", MainGUI.Bool2Int(on));
		
		NoticeSoundBGM(on);
		
	}
	
	public void GUIOption_ChangedSound(bool on)
	{
		print ("GUIOption_ChangedSound "+on);
		PlayerPrefs.SetInt("Option.Sound", MainGUI.Bool2Int(on));
		
		NoticeSoundEnvironment(on);
		
	}
	
	void NoticeSoundBGM(bool on)
	{
		GameObject[] objs = GameObject.FindGameObjectsWithTag("sound");
		
		foreach(GameObject it in objs) {
			SoundBGM sound = it.GetComponent<SoundBGM>();
			if(sound != null) {
				sound.Enable(on);
			}
		}
	}
	
	/// <summary>
	/// Also updates the effects flag read by UseBooster and GetSound. Each "sound"-tagged object is
	/// tried as SoundEnvironment first, then SoundEnvirenment2.
	/// </summary>
	void NoticeSoundEnvironment(bool on)
	{
		sound = on;
		
		GameObject[] objs = GameObject.FindGameObjectsWithTag("sound");
		
		foreach(GameObject it in objs) {
			Sound sound = it.GetComponent<SoundEnvironment>() as Sound;
			
			if(sound != null) {
				sound.Enable(on);
			}
			else {
				sound = it.GetComponent<SoundEnvirenment2>() as Sound;
				if(sound != null) {
					sound.Enable(on);
				}
			}
		}

	}
	
	public void GUIOption_ChangedHandler(bool handler)
	{
		print ("GUIOption_ChangedHandler "+handler);
		PlayerPrefs.SetInt("Option.Handler", MainGUI.Bool2Int(handler));
		
	}
	

	/// <summary>
	/// Returns to the main menu when no stage is running; otherwise resumes play and refreshes the
	/// game GUI layout.
	/// </summary>
	public void GUIOption_OK() 
	{
		if(currStage == 0) {
			gui.SetMode(MainGUI.GUIMode.MAIN_MENU);
		}
		else {
			gui.SetMode(MainGUI.GUIMode.PLAY);
			guiGame.UpdateRect();		
		}
	}
		
	public void MsgDrag(Vector2 position)
	{
		sf.Drag(position);
	}
	
	public void SetDownAcc(bool down) { bDownAcc = down; }
	public void SetDownBack(bool down){  bDownBack = down;  }
	public void SetDownBreak(bool down) { bDownBreak = down; }
	public void SetDownHandler(bool down) { bDownHandler = down;  }
	public void SetAngleHandler(float angle) { fAngleHandler = angle; }
	/// <summary>
	/// Only in driver mode does the camera direction follow the gear.
	/// </summary>
	public void SetGearD(bool b) { 
		bGearD = b;
		if(driverMode) {
			if(bGearD) {
				sf.ChangeDirection(true);
			}
			else {
				sf.ChangeDirection(false);
			}
		}
	}

	public void SkipIntroCamera()
	{
		if(introCamera == null) return;
			
		introCamera.Disable();
		FinishedIntroCamera();
	}
	
	/// <summary>
	/// Enables the main camera, switches the GUI to READY and restarts the countdown from zero.
	/// </summary>
	public void FinishedIntroCamera()
	{
		GameObject mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
		mainCamera.camera.enabled = true;
		
 		gui.SetMode(MainGUI.GUIMode.READY);
		isCountDown = true;
		readyTime = 0;
		time = 0;
	} 
	
	public int Stop()
	{
		bTimeStop = true;
		SetDownAcc(false);
		SetDownBack(false);
		SetDownBreak(false);
		SetDownHandler(false);
		
		return 0;
	}
	
	public bool IsGameStop() { return bTimeStop; }
	
	/// <summary>
	/// A stage that ends a group of five returns to stage 0 instead of continuing: 5 becomes 6, 6 %
	/// 5 == 1, so stage 0 loads.
	/// </summary>
	private void NextStage()
	{
		currLevel = 1;
		currStage ++;
		
		if(currStage % 5 == 1) {
			currStage = 0;
		}
		
		LoadStage(currStage);
	}
	
	/// <summary>
	/// -1 is treated as stage 0 and also destroys the object named "CliusCar".
	/// </summary>
	public void LoadStage(int stage) 
	{
		if(car == null) {
			CarCreator creator = GetComponent(typeof(CarCreator)) as CarCreator;
			car = creator.instance();
		}
		
		car.Restart();
		
		car.rigidbody.useGravity = false;
		
		if(stage == -1) {
			stage = 0;
			GameObject cliusCar = GameObject.Find("CliusCar");
			Destroy(cliusCar);
		}
		
		currStage = stage;
		
		// currStage is already set, so a call made while loading changes the stage number but
		// starts no second load.
		if(isLoading) return;	
		
		StartCoroutine(LoadStage_(stage));
		isLoading = true;
	}
	/// <summary>
	/// Loads the scene named "stage" plus the number, showing the loading overlay while it loads
	/// asynchronously.
	/// </summary>
	IEnumerator LoadStage_(int stage)
	{
		string stageName = "stage"+stage;
		print ("LoadStage() : "+stageName);		
		gui.ShowLoading(true);
		
		yield return Application.LoadLevelAsync(stageName);		
	}
	
	/// <summary>
	/// Clears the stage's coin and star counts so ChangeResultData judges the retry alone.
	/// </summary>
	public void Retry()
	{
		Game.CoinManager.ResetCoinInStage();
		Game.StarManager.SetStarInStage(0);
		
		StartLevel();
		car.Restart();			
		
	}
}


/// <summary>
/// Keeps rows in the order added; GetRankData returns the list itself, so callers share it.
/// </summary>
public class RankManager
{
	List<RankData> rankDatas;
	
	public RankManager()
	{
		rankDatas = new List<RankData>();
		
	}
	
	public void Add(RankData data)
	{
		rankDatas.Add(data);	
	}
	
	public List<RankData> GetRankData()
	{
		return rankDatas;	
	}
}

public class RankData
{
	public int rank;
	public string id;
	public int medals;
	public int totalLapTime;
	
	public RankData(int r, string i, int m, int t)
	{
		rank = r;
		id = i;
		medals = m;
		totalLapTime = t;
	}
	
	public override string ToString()
	{
		return "rank : "+rank+", id : "+id+", medals : "+medals+", TotalLapTime : "+totalLapTime;	
	}
}
