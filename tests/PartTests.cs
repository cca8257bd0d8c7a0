/*
 * Exercises game classes directly inside the test process. Each test builds objects, draws them
 * through OnGUI callbacks run by Player.Frame, and checks the lines collected in Player.drawn. Tap
 * sends touches through Input.Feed, one frame per phase. The constructor gives every test an empty
 * scene and a fresh Application.persistentDataPath, so files one test writes do not reach the
 * next.
 */
using System;
using System.IO;
using System.Linq;
using NG;
using UnityEngine;
using Xunit;

// The parts no screen reaches, called the way their callers call them, on the engine stand-in in this process.
public class PartTests
{
	/// <summary>
	/// Static so the scene is registered once for the class, since xUnit builds a new instance for
	/// every test.
	/// </summary>
	static bool registered;

	// an empty scene and a new data folder
	public PartTests()
	{
		if (!registered) Player.RegisterScene("empty", () => { });
		registered = true;
		// Loading the empty scene before each test drops objects left by the previous test.
		Player.LoadLevel("empty");
		Application.persistentDataPath = Directory.CreateTempSubdirectory("parking").FullName;
	}

	class Gui : MonoBehaviour
	{
		public Action draw;
		/// <summary>
		/// Runs whatever drawing the test set, inside the GUI pass of each frame.
		/// </summary>
		void OnGUI() { draw(); }
	}

	static void OnGUI(Action draw) { new GameObject("GUI").AddComponent<Gui>().draw = draw; }

	static void Tap(float x, float y, Action after = null)
	{
		// Each phase gets its own frame, and after runs in both, so a test can call Update itself
		// and see both the press and the release.
		Input.Feed(TouchPhase.Began, x, y);
		Player.Frame();
		if (after != null) after();
		Input.Feed(TouchPhase.Ended, x, y);
		Player.Frame();
		if (after != null) after();
	}

	/// <summary>
	/// Loads by name as a Texture2D. Where no size is given, such textures are drawn at 64x64.
	/// </summary>
	static Texture Art(string name) { return (Texture)Resources.Load(name, typeof(Texture2D)); }

	[Fact]
	public void MinimapFollowsTheCarAndSwingbackObjectsRestart()
	{
		GameObject car = new GameObject("CliusCar");
		car.transform.rotation = Quaternion.Euler(0, 90, 0);
		Minimap map = new GameObject("Minimap").AddComponent<Minimap>();
		// The map rect is 200 square and the crop 400 square. The car's yaw of 90 degrees must
		// show as rot 90 on its icon, and moving the car must move the drawn map.
		map.rect = new Rect(0, 0, 200, 200);
		map.rtCrop = new Rect(0, 0, 400, 400);
		map.txBGMinimap = Art("Minimap/map");
		map.txAcc = Art("Minimap/car");
		OnGUI(() => map.GetElement().Draw());
		Player.Frame();
		string before = Player.drawn.First(l => l.StartsWith("texture Minimap/map"));
		Assert.EndsWith(" rot 90", Player.drawn.First(l => l.StartsWith("texture Minimap/car")));
		car.transform.position = new Vector3(100, 0, 100);
		Player.Frame();
		Assert.NotEqual(before, Player.drawn.First(l => l.StartsWith("texture Minimap/map")));

		GameObject swing = new GameObject("Swing");
		swing.transform.position = new Vector3(1, 2, 3);
		Animation animation = swing.AddComponent<Animation>();
		swing.AddComponent<ObjectBase>();
		// Go starts the animation. Restart must put the object back at the position it had when
		// added and stop the animation.
		foreach (ObjectBase o in swing.gameObject.GetComponentsInChildren<ObjectBase>()) o.Go();
		Assert.True(animation.isPlaying);
		swing.transform.position = new Vector3(9, 9, 9);
		swing.BroadcastMessage("Restart");
		Assert.Equal(3, swing.transform.position.z);
		Assert.False(animation.isPlaying);
	}

	[Fact]
	public void NGElementsDrawAndTakeClicks()
	{
		int clicked = 0;
		// Layout on the 1280-wide screen: the centred 400-wide panel sits at x 440, and children
		// are offset from it. The button lands at 450,110. The edit is anchored bottom-left with
		// zero size, so it takes the 64x64 texture size at y 100 + 300 - 10 - 64 = 326.
		NGElement panel = new NGElement(NGGUI.LAYOUT.LayoutCT, new Rect(0, 100, 400, 300), "NG/panel");
		panel.Add(new NGButton(NGGUI.LAYOUT.LayoutLT, new Rect(10, 10, 100, 50), "NG/button", e => clicked++));
		NGEdit edit = (NGEdit)panel.Add(new NGEdit(NGGUI.LAYOUT.LayoutLB, new Rect(10, 10, 0, 0), "NG/edit", "abc", new GUIStyle(), null, true));
		OnGUI(() => panel.Draw());
		// The point 500,130 lies inside the button's area of 450..550 by 110..160.
		Tap(500, 130);
		Assert.Equal(1, clicked);
		Assert.Contains("texture NG/panel 440 100 400 300", Player.drawn);
		Assert.Contains("texture NG/button 450 110 100 50", Player.drawn);
		Assert.Contains("texture NG/edit 450 326 64 64", Player.drawn);
		// The edit draws its text as *** while GetText still returns abc.
		Assert.Contains("label *** 470 340 64 64", Player.drawn);
		Assert.Equal("abc", edit.GetText());
	}

	[Fact]
	public void DFElementsDrawAndToggle()
	{
		int toggled = 0;
		// The root covers 1136x640. The label is drawn twice: 2 pixels down and right, then in
		// place. The right-anchored text sits at 1136 - 100 - 10 = 1026.
		DFElement root = new DFElement(DFGUI.LayOut.LeftTop, new Rect(0, 0, 1136, 640));
		root.Add(new DFLabel(DFGUI.LayOut.LeftTop, new Rect(10, 10, 100, 20), "score", 20, Color.white, Color.black));
		root.Add(new DFText(DFGUI.LayOut.RightTop, new Rect(10, 10, 100, 20), "text"));
		root.Add(new DFSprite(DFGUI.LayOut.LeftBottom, new Rect(0, 0, 32, 32), "DF/sprite_{0:00}", 4));
		// Nine colours make nine unnamed textures forming a 1-pixel frame around the centred
		// 100x100 box at 518,270. For example, the top-right pixel is at 617,270 and the 98-wide
		// bottom edge is at 519,369.
		root.Add(new DFStretchImage(DFGUI.LayOut.Center, new Rect(0, 0, 100, 100), Enumerable.Repeat(Color.white, 9).ToArray()));
		DFToggleButton toggle = (DFToggleButton)root.Add(new DFToggleButton(DFGUI.LayOut.CenterBottom, new Rect(0, 0, 100, 40), "DF/on", "DF/off", e => toggled++));
		OnGUI(() => { root.Draw(); root.Update(); });
		Player.Frame();
		Assert.Contains("label score 12 12 100 20", Player.drawn);
		Assert.Contains("label score 10 10 100 20", Player.drawn);
		Assert.Contains("label text 1026 10 100 20", Player.drawn);
		// Of the four frames built from the name pattern, only one is drawn per frame.
		Assert.Single(Player.drawn, l => l.StartsWith("texture DF/sprite_0"));
		Assert.Equal(9, Player.drawn.Count(l => l.StartsWith("texture  ")));
		Assert.Contains("texture  617 270 1 1", Player.drawn);
		Assert.Contains("texture  519 369 98 1", Player.drawn);
		// The point 568,620 is inside the centred bottom button at 518..618 by 600..640. The click
		// turns the button off, and it then draws its off texture.
		Tap(568, 620);
		Assert.Equal(1, toggled);
		Assert.False(toggle.enabled);
		Assert.Contains("texture DF/off 518 600 100 40", Player.drawn);
	}

	[Fact]
	public void HelpersDoTheirSums()
	{
		// GetShuffle returns every value from 3 to 7 once, in some order.
		Assert.Equal(new[] { 3, 4, 5, 6, 7 }, DFMath.GetShuffle(3, 7).OrderBy(i => i));
		// The expected value is the standard MD5 digest of abc in lower-case hex.
		Assert.Equal("900150983cd24fb0d6963f7d28e17f72", DFSecurity.MD5Hash("abc"));
		RankManager ranks = new RankManager();
		ranks.Add(new RankData(1, "me", 3, 1234));
		Assert.Equal("rank : 1, id : me, medals : 3, TotalLapTime : 1234", ranks.GetRankData().Single().ToString());
		Assert.Equal("(10, 11, 3)", new GameController().stageDatas[0].ToString());
		Assert.False(MainGUI.Int2Bool(MainGUI.Bool2Int(false)));
		Assert.True(MainGUI.Int2Bool(0) && MainGUI.Int2Bool(MainGUI.Bool2Int(true)));

		MainGUI gui = new GameObject("GUI").AddComponent<MainGUI>();
		// LoadResource is not public, so it is invoked through reflection before the time is
		// drawn.
		typeof(MainGUI).GetMethod("LoadResource", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).Invoke(gui, null);
		// The value 6543 is drawn as the digit pairs 01, 05 and 43 with two separators, so it is
		// read as hundredths: 65.43 s is 1 minute, 5 seconds and 43 hundredths.
		OnGUI(() => gui.DrawTime(6543, new Rect(0, 0, 20, 30), NGGUI.LAYOUT.LayoutLT));
		Player.Frame();
		Assert.Equal("num0 num1 col num0 num5 col num4 num3", string.Join(" ", Player.drawn.Select(l => l.Split(' ')[1])));
	}

	[Fact]
	public void NGGPlacesRectsByAnchor()
	{
		// Against a 1280x800 screen, the rect 10,20,100,50 places as follows. Centre x is (1280 -
		// 100) / 2 + 10 = 600 and right x is 1280 - 100 - 10 = 1170. Middle y is (800 - 50) / 2 +
		// 20 = 395 and bottom y is 800 - 50 - 20 = 730.
		Rect r = new Rect(10, 20, 100, 50);
		string At(NGGUI.LAYOUT l) { Rect p = NGG.Layout(l, r); return p.x + "," + p.y; }
		Assert.Equal("10,20", At(NGGUI.LAYOUT.LayoutLT));
		Assert.Equal("600,20", At(NGGUI.LAYOUT.LayoutCT));
		Assert.Equal("1170,20", At(NGGUI.LAYOUT.LayoutRT));
		Assert.Equal("600,395", At(NGGUI.LAYOUT.LayoutCC));
		Assert.Equal("10,730", At(NGGUI.LAYOUT.LayoutLB));
		Assert.Equal("600,730", At(NGGUI.LAYOUT.LayoutCB));
		Assert.Equal("1170,730", At(NGGUI.LAYOUT.LayoutRB));
		OnGUI(() => {
			// A zero rect takes the texture's 64x64 size, so bottom-right gives 1216,736. A ratio
			// of 0.5 halves the 100,100 offset to 50,50 and the size to 32. The ratio is set back
			// to 1 because SetRatio is static and holds across calls.
			NGG.DrawTexture(NGGUI.LAYOUT.LayoutRB, new Rect(0, 0, 0, 0), Art("zero"));
			NGG.SetRatio(0.5f);
			NGG.DrawTextureRatio(NGGUI.LAYOUT.LayoutLT, new Rect(100, 100, 200, 0), Art("half"));
			NGG.SetRatio(1);
		});
		Player.Frame();
		Assert.Equal(new[] { "texture zero 1216 736 64 64", "texture half 50 50 32 32" }, Player.drawn);
	}

	[Fact]
	public void DFTouchGoesToTheTopmostShownElement()
	{
		string clicked = "";
		DFElement root = new DFElement(DFGUI.LayOut.LeftTop, new Rect(0, 0, 1136, 640));
		// Both buttons cover 75,75. The one added later gets the touch, and Update returns true
		// when an element took it.
		DFElement under = root.Add(new DFButton(DFGUI.LayOut.LeftTop, new Rect(0, 0, 100, 100), "DF/a", e => clicked += "a", DFButton.Phase.Click));
		DFElement over = root.Add(new DFButton(DFGUI.LayOut.LeftTop, new Rect(50, 50, 100, 100), "DF/b", e => clicked += "b", DFButton.Phase.Click));
		root.Draw();
		bool taken = false;
		Tap(75, 75, () => taken = root.Update());
		Assert.Equal("b", clicked);
		Assert.True(taken);
		// A hidden element passes the touch to what lies beneath. A point only the hidden element
		// covers is not taken, and a hidden root takes nothing.
		over.Show(false);
		Tap(75, 75, () => root.Update());
		Assert.Equal("ba", clicked);
		Tap(125, 125, () => taken = root.Update());
		Assert.False(taken);
		root.Show(false);
		Tap(25, 25, () => taken = root.Update());
		Assert.Equal("ba", clicked);
		Assert.False(taken);
	}

	[Fact]
	public void ConfigDataAndConfigReadTheirTexts()
	{
		ConfigDataManager cdm = new ConfigDataManager();
		// Lines are split on CRLF and fields on a tab. The last line needs no line end, and an
		// unknown key gives an empty string.
		cdm.SetData("Theme1\t2\r\nURL_BANNER\thttp://banner.example/\r\nLast\tend");
		Assert.Equal("2", cdm.GetData("Theme1"));
		Assert.Equal("http://banner.example/", cdm.GetData("URL_BANNER"));
		Assert.Equal("end", cdm.GetData("Last"));
		Assert.Equal("", cdm.GetData("Theme9"));

		string ini = Path.Combine(Application.persistentDataPath, "config.ini");
		// Spaces around = are trimmed and a later = stays in the value. A missing key or section
		// reads as empty.
		File.WriteAllText(ini, "[System]\r\nversion = 10006\r\n[Link]\r\nURL=http://link.example/?a=b\r\n");
		Config config = new GameObject("Config").AddComponent<Config>();
		config.url = "file://" + ini;
		// Download runs as a coroutine, and one frame is enough to read a file url.
		config.StartCoroutine(config.Download());
		Player.Frame();
		Assert.Equal("10006", config.GetValue("System", "version"));
		Assert.Equal("http://link.example/?a=b", config.GetValue("Link", "URL"));
		Assert.Equal("", config.GetValue("System", "URL"));
		Assert.Equal("", config.GetValue("Update", "version"));
	}

	[Fact]
	public void CoinsStarsAndTrophiesAreCountedFromThePrefs()
	{
		CoinManager coins = new GameObject("Coins").AddComponent<CoinManager>();
		coins.Init();
		coins.AddCoin(100);
		// A spend larger than the balance fails and keeps the balance. Then 100 - 60 leaves 40 in
		// the Coin pref.
		Assert.False(coins.UseCoin(200));
		Assert.True(coins.UseCoin(60));
		Assert.Equal(40, PlayerPrefs.GetInt("Coin"));
		StarManager stars = new GameObject("Stars").AddComponent<StarManager>();
		stars.Add(1);
		Assert.False(stars.Use(2));
		Assert.True(stars.Use(1));
		Assert.Equal(0, PlayerPrefs.GetInt("Star"));

		// ClearStage 3 counts only the awards of stages 1 to 3: 3 + 1 + 3 = 7, and Award 4 is left
		// out.
		PlayerPrefs.SetInt("ClearStage", 3);
		for (int stage = 1; stage <= 4; stage++) PlayerPrefs.SetInt("Award " + stage, stage == 2 ? 1 : 3);
		Assert.Equal(7, new GameObject("GameController").AddComponent<GameController>().GetTotalTrophy());
	}
}
