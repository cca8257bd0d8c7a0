/*
 * Drives the game end to end: each test sends a command script to Play, which runs the game in a
 * separate process, then reads back the screens it dumped, the urls, sounds and ads it logged, and
 * the saved prefs. Tests that need the network build a Server with ConfigServer and Add. Tests
 * that need earlier progress seed a fresh data folder with Saved. Most scripts begin with the
 * shared prefixes ToThemes or ToStage1, and screens are indexed in the order the script asked for
 * them.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;
using static Start;

// One test a job of the start, run as a player would.
public class JobTests
{
	/// <summary>
	/// Passed as the --config url. Server matches requests by url ending, so this request is
	/// answered with the ini that ConfigServer registered under config.ini.
	/// </summary>
	const string Config = "http://config.example/config.ini";

	/// <summary>
	/// Serves a config ini and the tab-separated data text. The data text defaults to empty, so a
	/// test that passes only the ini still gets a 200 answer for the data text.
	/// </summary>
	static Server ConfigServer(string ini, string configData = "")
	{
		Server s = new Server();
		s.Add("config.ini", ini);
		s.Add("Android_Config.txt", configData);
		return s;
	}

	// a data folder with these PlayerPrefs saved
	public static string Saved(params object[] keyValues)
	{
		// Each call makes a new temp folder, so seeded runs share saved state only when a test
		// passes the same folder again.
		string dir = Directory.CreateTempSubdirectory("parking").FullName;
		List<string> lines = new List<string>();
		// Arguments are read two at a time as key then value, one tab-separated line each. For
		// example, Saved("Coin", 120, "Star", 4) writes the lines Coin\t120 and Star\t4. An odd
		// count of arguments throws on the missing value.
		for (int i = 0; i < keyValues.Length; i += 2) lines.Add(keyValues[i] + "\t" + keyValues[i + 1]);
		File.WriteAllLines(Path.Combine(dir, "PlayerPrefs.txt"), lines);
		return dir;
	}

	[Fact]
	public void StartOpensTheMainMenu()
	{
		using (Server s = ConfigServer("[Link]\nURL=http://link.example/\npath=http://link.example/button.png\n")) {
			s.Add("button.png", "png");
			Start run = Play("wait 1\nscreen\nwait 0.5\nscreen\n", s, Config);
			List<string> menu = run.Screen(0);
			foreach (string item in new[] { "texture mainBg", "texture Start/bttn-startN_", "button Main/bttn_garage_001", "button buttonOption",
					"texture creditButton", "button facebook", "button http://link.example/button.png", "label Ver.1.0.5" })
				Assert.True(Has(menu, item), item);
			// The start button's line differs between two screens taken half a second apart, which
			// shows the button changing over time.
			Assert.NotEqual(menu.First(l => l.Contains("bttn-startN")), run.Screen(1).First(l => l.Contains("bttn-startN")));
		}
	}

	[Fact]
	public void MainMenuLeadsToEachPage()
	{
		using (Server s = ConfigServer("[Link]\nURL=http://link.example/\npath=http://link.example/button.png\n")) {
			s.Add("button.png", "png");
			// Screens are taken after each page opens and after each return, so the expected
			// backgrounds alternate with the main menu. The final Escape from the main menu must
			// end the output with quit.
			Start run = Play("wait 1\ntap 640 590\nwait 0.2\nscreen\ntap 180 735\nwait 0.2\nscreen\ntap 347 612\nwait 0.2\nscreen\ntap 180 735\n"
				+ "tap 961 614\nwait 0.2\nscreen\ntap 818 647\ntap 1147 606\nwait 0.2\nscreen\ntap 180 735\nwait 0.2\nscreen\ntap 266 529\ntap 1184 527\nkey Escape\n", s, Config);
			string[] pages = { "texture Theme/newtheme_back_001", "texture mainBg", "texture Garage/garage_back_001", "texture optionBG", "texture CreditBG", "texture mainBg" };
			for (int i = 0; i < pages.Length; i++) Assert.True(Has(run.Screen(i), pages[i]), pages[i]);
			Assert.Contains("url: http://link.example/\n", run.output);
			Assert.Contains("url: https://www.facebook.com/examplegamepage", run.output);
			Assert.EndsWith("quit\n", run.output);
		}
	}

	[Fact]
	public void NewerVersionShowsTheUpdatePopup()
	{
		// A config version of 10006 shows the update popup and a version of 10005 does not.
		// Tapping the popup opens the Update URL, and the start button is then shown.
		using (Server s = ConfigServer("[System]\nversion=10006\n[Update]\nURL=http://update.example/app\n")) {
			Start ok = Play("wait 1\nscreen\ntap 640 470\nwait 0.2\nscreen\n", s, Config);
			Assert.True(Has(ok.Screen(0), "texture updatenow/UpdateBar_newversion_001"));
			Assert.Contains("url: http://update.example/app", ok.output);
			Assert.True(Has(ok.Screen(1), "texture Start/bttn-startN_"));
			// A second run on the same server closes the popup instead, so no url is opened.
			Start close = Play("wait 1\ntap 1010 310\nwait 0.2\nscreen\n", s, Config);
			Assert.False(Has(close.Screen(0), "texture updatenow/UpdateBar_newversion_001"));
			Assert.True(Has(close.Screen(0), "texture Start/bttn-startN_"));
			Assert.DoesNotContain("url:", close.output);
		}
		using (Server s = ConfigServer("[System]\nversion=10005\n"))
			Assert.False(Has(Play("wait 1\nscreen\n", s, Config).Screen(0), "texture updatenow/"));
	}

	[Fact]
	public void ThemeListOpensThemes()
	{
		using (Server s = ConfigServer("", "Theme2\t3\r\n")) {
			// The theme page totals come from this seed. Award 1 plus Award 2 gives 3 + 2 = 5
			// trophies, and 120 coins and 4 stars are shown as saved.
			string data = Saved("Coin", 120, "Star", 4, "ClearStage", 2, "Award 1", 3, "Award 2", 2, "Theme2", 1);
			// Theme2 is saved at 1 while the server data lists it at 3. The tap on the second
			// theme leads to the download confirmation rather than to its stages.
			Start run = Play("wait 1\ntap 897 459\n" + ToThemes + "screen\ntap 278 284\nwait 0.2\nscreen\ntap 180 735\nwait 0.2\ntap 519 284\nwait 0.2\nscreen\n"
				+ "tap 897 459\ntap 453 77\nwait 0.2\nscreen\ntap 180 735\nwait 0.2\ntap 180 735\nwait 0.2\nscreen\n", s, null, data);
			List<string> themes = run.Screen(0);
			Assert.Equal(7, Count(themes, "button Theme/ThemeIcon"));
			Assert.True(Has(themes, "texture ThemeCommingSoon"));
			foreach (string total in new[] { "label 5 ", "label 120 ", "label 4 " }) Assert.True(Has(themes, total), total);
			Assert.True(Has(run.Screen(1), "texture Stage/stage_new_background_002"));
			Assert.True(Has(run.Screen(2), "texture DownloadConfirmBG"));
			Assert.True(Has(run.Screen(3), "texture Garage/garage_back_001"));
			Assert.True(Has(run.Screen(4), "texture mainBg"));
		}
	}

	[Fact]
	public void StageListOpensClearedAndNextStages()
	{
		// With one stage cleared, two stage panels are open (the cleared one and the next) and the
		// other three are locked. The trophy, lap time bar and coin marks come from Award 1 = 2,
		// Lap Time 1 and Coin_1.
		string data = Saved("ClearStage", 1, "Lap Time 1", 1234, "Award 1", 2, "Coin_1", 1);
		Start run = Play(ToThemes + "tap 278 284\nwait 0.2\nscreen\ntap 180 735\nwait 0.2\ntap 519 284\nwait 0.2\nscreen\ntap 149 447\nwait 0.2\nscreen\n"
			+ "tap 488 563\nscreen\nwait 0.2\nscreen\n", null, null, data);
		List<string> list = run.Screen(0);
		Assert.Equal(2, Count(list, "button Stage/stage_pann_001"));
		Assert.Equal(3, Count(list, "texture Stage/lock_001"));
		foreach (string cleared in new[] { "texture Stage/trophy_02", "texture Stage/laptime_bar_001", "texture Stage/coin_1", "texture Stage/star_0", "texture StageLapTimeNumber1" })
			Assert.True(Has(list, cleared), cleared);
		Assert.True(Has(run.Screen(1), "label 6 ") && Has(run.Screen(1), "label 10 "));
		Assert.True(Has(run.Screen(2), "label 1 ") && !Has(run.Screen(2), "label 6 "));
		// The last tap opens the next stage: a loading screen first, then the countdown, and the
		// log names stage2.
		Assert.True(Has(run.Screen(3), "texture LoadingBG"));
		Assert.True(Has(run.Screen(4), "texture Count2"));
		Assert.Contains("LoadStage() : stage2", run.output);
	}

	[Fact]
	public void CreditsAndPurchasePageOpenTheirLinks()
	{
		using (Server s = ConfigServer("", "MovieURL01\thttp://movie.example/01\r\n")) {
			// The mode is switched by a sent message rather than a tap. The tap on the purchase
			// page opens the MovieURL01 link from the server data.
			Start run = Play(ToThemes + "send GameController SetMode PURCHASE_THEME\nwait 0.1\nscreen\ntap 535 382\ntap 180 735\nwait 0.1\nscreen\ntap 180 735\nwait 0.1\n"
				+ "tap 1147 606\nwait 0.1\nscreen\ntap 180 735\nwait 0.1\nscreen\n", s);
			Assert.True(Has(run.Screen(0), "texture PurchaseBG1"));
			Assert.Contains("url: http://movie.example/01\n", run.output);
			Assert.True(Has(run.Screen(1), "texture Theme/newtheme_back_001"));
			Assert.True(Has(run.Screen(2), "texture CreditBG"));
			Assert.True(Has(run.Screen(3), "texture mainBg"));
		}
	}

	[Fact]
	public void OptionsAreSavedOnOkAndKeptOnCancel()
	{
		// The first pass turns all four options to 2 and saves. The second pass changes BGM again
		// but leaves through the other button. Pref reads the last dump, so BGM still reads 2.
		Start run = Play("wait 1\ntap 961 614\ntap 908 236\ntap 908 336\ntap 908 436\ntap 908 536\ntap 558 647\nwait 0.1\nprefs\nscreen\n"
			+ "tap 961 614\ntap 738 336\ntap 818 647\nwait 0.1\nprefs\n");
		foreach (string option in new[] { "Option.Handler", "Option.BGM", "Option.Sound", "Option.Vibration" })
			Assert.Contains("pref " + option + " = 2\n", run.output);
		Assert.True(Has(run.Screen(0), "texture mainBg"));
		Assert.Equal(2, run.Pref("Option.BGM"));

		// Changing the first option from the pause menu during a stage moves the steering wheel's
		// drawn x from 50 to 944.
		Start game = Play(ToStage1 + "screen\ntap 1213 71\ntap 805 428\ntap 908 236\ntap 558 647\ntap 482 316\nwait 0.1\nscreen\n");
		Assert.True(Has(game.Screen(0), "texture Game/new_steeringwheel_001 50 "));
		Assert.True(Has(game.Screen(1), "texture Game/new_steeringwheel_001 944 "));
	}

	[Fact]
	public void GarageSellsCarsAndTheChosenCarIsDriven()
	{
		// The first purchase fails on a fresh folder and leaves two locks. After 250 coins are
		// added it succeeds, leaving 50 coins, setting BuyCar1 and selecting car 1.
		Start run = Play("wait 1\ntap 347 612\nwait 0.1\nscreen\ntap 526 204\ntap 913 603\nwait 0.1\nscreen\nprefs\ntap 180 735\n"
			+ "send \"CoinManager(Clone)\" AddCoin 250\ntap 347 612\ntap 526 204\ntap 913 603\nwait 0.1\nscreen\ntap 913 603\nwait 0.1\nprefs\n"
			+ "tap 640 590\nwait 0.5\ntap 278 284\nwait 0.5\ntap 309 321\nwait 4\nscreen\n");
		foreach (string car in new[] { "mini", "jeep", "pr911" }) Assert.True(Has(run.Screen(0), "texture Garage/car_" + car));
		Assert.Equal(2, Count(run.Screen(0), "texture Garage/lock_001"));
		Assert.True(Has(run.Screen(1), "texture Garage/bttn_buy_001"));
		Assert.Equal(2, Count(run.Screen(1), "texture Garage/lock_001"));
		Assert.Equal(1, Count(run.Screen(2), "texture Garage/lock_001"));
		Assert.Equal(1, run.Pref("BuyCar1"));
		Assert.Equal(50, run.Pref("Coin"));
		Assert.Equal(1, run.Pref("SelectedCar"));
		// The chosen car starts with five durability gauges, one more than the four seen in stage
		// tests that keep the default car.
		Assert.Equal(5, Count(run.Screen(3), "texture Game/durability_gauge0"));
	}

	[Fact]
	public void StageCountsDownThenPlays()
	{
		// Screens taken 0.2, 1.2 and 2.2 s after entering the stage show Count2, Count1 and
		// Count0. Then the 8-digit play timer shows, and its digits change over the next second.
		Start run = Play(ToThemes + "tap 278 284\nwait 0.5\ntap 309 321\nwait 0.2\nscreen\nwait 1\nscreen\nwait 1\nscreen\nwait 1.5\nscreen\nwait 1\nscreen\n");
		for (int i = 0; i < 3; i++) Assert.True(Has(run.Screen(i), "texture Count" + (2 - i)));
		Assert.Equal(8, Count(run.Screen(3), "texture PlayTimeNumber"));
		Assert.NotEqual(string.Join(",", run.Screen(3).Where(l => l.Contains("PlayTime"))), string.Join(",", run.Screen(4).Where(l => l.Contains("PlayTime"))));
		Assert.True(Has(run.Screen(3), "object CliusCar"));
		Assert.Contains("analytics: stage1 - PLAY", run.output);
	}

	[Fact]
	public void CarDrivesFromTheControls()
	{
		// Touches given a trailing id are separate fingers, so the steering drag at 193 470 stays
		// held while the accelerator is pressed.
		Start run = Play(ToStage1 + "screen\ndown 1127 526\nwait 2\nscreen\nup 1127 526\ndown 1000 650\nwait 2\nscreen\nup 1000 650\ndown 1127 700\nwait 1\nscreen\nup 1127 700\n"
			+ "down 193 470 1\nmove 350 607 1\ndown 1127 526\nwait 1\nscreen\nup 1127 526\nup 350 607 1\n"
			+ "send GameController TakeBooster\nwait 0.1\nscreen\ndown 1127 580\nmove 1127 480\nup 1127 480\nwait 0.1\nscreen\n"
			+ "down 640 500\nmove 740 500\nup 740 500\nwait 0.1\nscreen\n");
		// Field 4 of the car line is its z. The three drives read as more than 10 units gained
		// while accelerating, less than 10 more while braking, and a lower z when reversing.
		float z0 = Car(run.Screen(0), 4), z1 = Car(run.Screen(1), 4), z2 = Car(run.Screen(2), 4), z3 = Car(run.Screen(3), 4);
		Assert.True(z1 > z0 + 10, "accelerate");
		Assert.True(z2 - z1 < 10, "brake");
		Assert.True(z3 < z2, "back");
		Assert.Contains(" rot ", run.Screen(4).First(l => l.Contains("steeringwheel")));
		Assert.NotEqual("0", run.Screen(4).First(l => l.StartsWith("object CliusCar")).Split(' ').Last());
		Assert.True(Has(run.Screen(5), "label 1 11"));
		// The booster count drops from 1 to 0 after the vertical swipe, and the car logs the
		// booster use.
		Assert.Contains("log: car.Booster", run.output);
		Assert.True(Has(run.Screen(6), "label 0 11"));
		string camera = run.Screen(6).First(l => l.StartsWith("object Main Camera")), car = run.Screen(6).First(l => l.StartsWith("object CliusCar"));
		// A sideways drag in the middle of the screen turns the camera: its heading afterwards
		// differs from the car's heading before the drag.
		Assert.NotEqual(car.Split(' ').Last(), run.Screen(7).First(l => l.StartsWith("object Main Camera")).Split(' ').Last());
		// A canceled touch must release the accelerator as a lift does: over the next 2 s the car
		// gains less than 12 in z.
		Start canceled = Play(ToStage1 + "down 1127 526 1\nwait 0.5\ncancel 1127 526 1\nscreen\nwait 2\nscreen\n");
		Assert.True(Car(canceled.Screen(1), 4) - Car(canceled.Screen(0), 4) < 12, "a canceled touch lets go");
	}

	[Fact]
	public void PlayScreenShowsTheStage()
	{
		// One coin, one star and one booster are added by message, so the counters read 1/3 and
		// 1/1 and the booster label reads 1. The default car shows four gauges.
		Start run = Play(ToStage1 + "send \"CoinManager(Clone)\" AddCoin 1\nsend \"StarManager(Clone)\" Add 1\nsend GameController TakeBooster\nwait 0.1\nscreen\n");
		List<string> play = run.Screen(0);
		Assert.True(Has(play, "label 1 50 47"));
		Assert.Equal(8, Count(play, "texture PlayTimeNumber"));
		Assert.Equal(4, Count(play, "texture Game/durability_gauge0"));
		Assert.True(Has(play, "label 1/3 "));
		Assert.True(Has(play, "label 1/1 "));
		Assert.True(Has(play, "label 1 11"));
	}

	[Fact]
	public void PauseMenuStopsTimeAndLeads()
	{
		// The accelerator is held for a second before pausing so the car has moved off its start.
		Start run = Play(ToStage1 + "down 1127 526\nwait 1\nup 1127 526\ntap 1213 71\nwait 0.1\nscreen\nwait 1\nscreen\ntap 482 316\nwait 1\nscreen\ntap 1213 71\ntap 805 316\nwait 0.1\nscreen\n"
			+ "wait 4\ntap 1213 71\ntap 805 428\nwait 0.1\nscreen\ntap 558 647\nwait 0.1\nscreen\ntap 482 316\ntap 1213 71\ntap 482 428\nwait 0.5\nscreen\n");
		string Time(int i) { return string.Join(",", run.Screen(i).Where(l => l.Contains("PlayTime"))); }
		Assert.True(Has(run.Screen(0), "button Game/bttn_continue_001"));
		// The timer digits are equal across a second of pause, which shows time stops. After
		// continue they change again.
		Assert.Equal(Time(0), Time(1));
		Assert.NotEqual(Time(1), Time(2));
		Assert.True(Car(run.Screen(0), 4) > 1);
		Assert.True(Has(run.Screen(3), "texture Count2"));
		// Restarting from the pause menu puts the car back at the origin with heading 0 and
		// replays the countdown.
		Assert.True(Has(run.Screen(3), "object CliusCar 0.0 0.0 0.0 heading 0"));
		Assert.True(Has(run.Screen(4), "texture optionBG"));
		Assert.True(Has(run.Screen(5), "texture PlayTimeNumber"));
		Assert.True(Has(run.Screen(6), "texture Theme/newtheme_back_001"));
		// Leaving the stage through the pause menu must remove every object except the main
		// camera.
		Assert.False(run.Screen(6).Any(l => l.StartsWith("object ") && !l.StartsWith("object Main Camera")));
	}

	[Fact]
	public void CrashesTakeLifeUntilTheStageFails()
	{
		// Crashes are spaced out by waits. The first leaves three of four gauges, and the last
		// leads to the failed result with a retry button and an interstitial ad.
		Start run = Play(ToStage1 + "collide CliusCar Obstacle\nwait 0.1\nscreen\nwait 1\ncollide CliusCar Obstacle\nwait 1\ncollide CliusCar Obstacle\nwait 1\nscreen\n"
			+ "tap 640 617\nwait 0.1\nscreen\nwait 4\nscreen\n");
		Assert.Equal(3, Count(run.Screen(0), "texture Game/durability_gauge0"));
		Assert.Equal(2, run.output.Split("vibrate\n").Length - 1);
		Assert.True(Has(run.Screen(1), "texture ResultTitle0"));
		Assert.True(Has(run.Screen(1), "button ResultRetry"));
		Assert.Contains("ad: interstitial shown", run.output);
		// Retry restarts the countdown and refills the four gauges.
		Assert.True(Has(run.Screen(2), "texture Count2"));
		Assert.Equal(4, Count(run.Screen(3), "texture Game/durability_gauge0"));
	}

	[Fact]
	public void SoundsFollowTheSpeedAndTheOptions()
	{
		// BGM is saved as 2 before the run. Crash volume follows speed: the crash after 0.3 s of
		// acceleration must be quieter than the one after 2 s. After the pause-menu option
		// changes, the bgm starts and the last crash plays no sound.
		Start run = Play(ToStage1 + "down 1127 526\nwait 0.3\nup 1127 526\ncollide CliusCar Obstacle\nwait 1\ndown 1127 526\nwait 2\nup 1127 526\ncollide CliusCar Obstacle\nwait 1\n"
			+ "tap 1213 71\ntap 805 428\ntap 738 336\ntap 908 436\ntap 558 647\ntap 482 316\nwait 1\ncollide CliusCar Obstacle\nwait 0.1\n", null, null, Saved("Option.BGM", 2));
		// Button click sounds are dropped so only game sounds are compared. Each sound line ends
		// with its volume.
		string[] sounds = run.output.Split('\n').Where(l => l.StartsWith("sound: ") && !l.StartsWith("sound: Sounds/button")).ToArray();
		float Volume(int i) { return float.Parse(sounds[i].Split(' ').Last(), System.Globalization.CultureInfo.InvariantCulture); }
		Assert.Equal(new[] { "Sounds/crash", "Sounds/crash", "Sounds/bgm" }, sounds.Select(l => l.Split(' ')[1]));
		Assert.True(0 < Volume(0) && Volume(0) < Volume(1) && Volume(1) <= 1);
	}

	[Fact]
	public void ClearingSavesTheResultAndLeadsOn()
	{
		// Three coins and about two seconds of play give a gold result with a best lap. Lap Time 1
		// lands between 250 and 330, so the lap is stored in hundredths of a second. Coin_1
		// becomes 1 once all three coins are taken.
		Start run = Play(ToStage1 + "send \"CoinManager(Clone)\" AddCoin 3\nwait 2\nsend GameController ClearLevel\nwait 1\nscreen\nprefs\ntap 721 613\nwait 0.2\nscreen\n");
		List<string> result = run.Screen(0);
		Assert.True(Has(result, "texture ResultTitle3"));
		Assert.True(Has(result, "texture ResultBestLT"));
		Assert.True(Has(result, "texture Result/next_coin_gold_001"));
		Assert.Equal(3, run.Pref("Award 1"));
		Assert.InRange(run.Pref("Lap Time 1"), 250, 330);
		Assert.Equal(1, run.Pref("ClearStage"));
		Assert.Equal(1, run.Pref("Coin_1"));
		Assert.Contains("ad: interstitial shown", run.output);
		Assert.Contains("LoadStage() : stage2", run.output);
		Assert.True(Has(run.Screen(1), "texture Count2"));
	}

	[Fact]
	public void CoinsAndStarsAreCountedAndKept()
	{
		// Two of three coins and one star are taken. The totals are saved and Star_1 marks the
		// stage's star, but Coin_1 stays 0 because not every coin was taken. Retry resets the
		// counter to 0/3.
		Start run = Play(ToStage1 + "send \"CoinManager(Clone)\" AddCoin 2\nsend \"StarManager(Clone)\" Add 1\nsend GameController ClearLevel\nwait 0.1\nscreen\nprefs\n"
			+ "tap 558 613\nwait 4\nscreen\n");
		Assert.True(Has(run.Screen(0), "label 2/3 "));
		Assert.True(Has(run.Screen(0), "label 1/1 "));
		Assert.Equal(2, run.Pref("Coin"));
		Assert.Equal(1, run.Pref("Star"));
		Assert.Equal(1, run.Pref("Star_1"));
		Assert.Equal(0, run.Pref("Coin_1"));
		Assert.True(Has(run.Screen(1), "label 0/3 "));
		// A new run on the same data folder shows the 2 saved coins on the theme page.
		Start again = Play(ToThemes + "screen\n", null, null, run.data);
		Assert.True(Has(again.Screen(0), "label 2 "));
	}

	[Fact]
	public void NewerThemesAreDownloadedIntoTheDataFolder()
	{
		// Saved versions are compared with the listed ones. Theme2, Theme3 and Theme5 are behind,
		// so they get their bundles and their new versions 3, 6 and 2. Theme6 is behind but no
		// bundle is served for it, so its 404 leaves it at 1. Theme1 has no saved entry and is not
		// downloaded.
		using (Server s = ConfigServer("", "Theme1\t5\r\nTheme2\t3\r\nTheme3\t6\r\nTheme5\t2\r\nTheme6\t7\r\n")) {
			foreach (int n in new[] { 1, 3, 4, 5 }) s.Add("PC_CappuccinoTheme" + n + ".unity3d", "bundle " + n);
			// Theme2's bundle is 1 MiB, so its download spans several frames and the bar can be
			// measured twice.
			s.Add("PC_CappuccinoTheme2.unity3d", new string('2', 1 << 20));
			string data = Saved("Theme2", 1, "Theme3", 4, "Theme5", 1, "Theme6", 1);
			Start run = Play("wait 1\nscreen\ntap 743 459\nwait 0.0333\nscreen\nwait 0.0333\nscreen\nwait 0.5\nprefs\n"
				+ "send GameController StartThemeDownload PC_CappuccinoTheme4\nwait 0.5\nscreen\nprefs\n", s, null, data);
			Assert.True(Has(run.Screen(0), "texture DownloadConfirmBG"));
			// Field 4 of the DownloadBar line is its width.
			float Bar(int i) { return float.Parse(run.Screen(i).First(l => l.StartsWith("texture DownloadBar")).Split(' ')[4]); }
			Assert.True(Has(run.Screen(1), "texture DownloadPopup"));
			Assert.True(0 < Bar(1) && Bar(1) < Bar(2));
			Assert.Equal(1 << 20, new FileInfo(Path.Combine(data, "PC_CappuccinoTheme2.unity3d")).Length);
			foreach (int n in new[] { 3, 5 }) Assert.Equal("bundle " + n, File.ReadAllText(Path.Combine(data, "PC_CappuccinoTheme" + n + ".unity3d")));
			Assert.False(File.Exists(Path.Combine(data, "PC_CappuccinoTheme1.unity3d")));
			Assert.Contains("pref Theme2 = 3\npref Theme3 = 6\npref Theme5 = 2\npref Theme6 = 1\n", run.output);
			Assert.Equal("bundle 4", File.ReadAllText(Path.Combine(data, "PC_CappuccinoTheme4.unity3d")));
			Assert.Equal(1, run.Pref("Theme1"));
			// Once downloads end, no unnamed button covering the whole 1280x800 screen is left.
			Assert.False(Has(run.Screen(3), "button  0 0 1280 800"));
		}
	}

	[Fact]
	public void NoticeAndBannerShowFromTheServer()
	{
		using (Server s = ConfigServer("", "URL_BANNER\thttp://banner.example/\r\n")) {
			s.Add("Android_Notice.png", "notice");
			s.Add("Android_Banner.png", "banner");
			Start run = Play("wait 1\nscreen\ntap 640 590\nwait 0.5\ntap 278 284\nwait 0.5\ntap 309 321\nwait 0.5\nscreen\ntap 640 725\n", s);
			// The notice and banner images are fetched from a fixed host path ending in
			// Android_Notice.png and Android_Banner.png, which the server answers by url ending.
			// Tapping the banner opens URL_BANNER.
			Assert.True(Has(run.Screen(0), "texture http://www.gamestudio.example/RP3D/RP3DCappuccinoAndroid_Notice.png 30 470 600 300"));
			Assert.True(Has(run.Screen(1), "button http://www.gamestudio.example/RP3D/RP3DCappuccinoAndroid_Banner.png"));
			Assert.Contains("url: http://banner.example/\n", run.output);
		}
	}

	[Fact]
	public void IntroCameraHandsOverToTheCountdown()
	{
		// Playing the intro camera hides the countdown, and Count0 must show about a second later.
		Start run = Play(ToStage1 + "send \"Intro Camera\" Play\nwait 0.5\nscreen\nwait 0.5\nscreen\nwait 0.0333\nscreen\n");
		Assert.False(Has(run.Screen(0), "texture Count"));
		Assert.True(Has(run.Screen(1), "texture Count0") || Has(run.Screen(2), "texture Count0"));
	}
}
