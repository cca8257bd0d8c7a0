/*
 * Checks the stage rules behind the job tests through full runs started by Play: trophy and record
 * thresholds, when a crash costs a life, what follows the fifth stage, and when the banner ad
 * appears.
 */
using System.Linq;
using Xunit;
using static Start;

// The rules the jobs rest on that a stage reaches, run from the start.
public class RuleTests
{
	[Fact]
	public void TrophyComesFromTheStageTableAndOnlyAFasterLapIsARecord()
	{
		// stage 1: gold under 10 s, silver under 11 s
		Start run = Play(ToStage1 + "wait 9.5\nsend GameController ClearLevel\nwait 0.1\nscreen\nprefs\n"
			+ "tap 558 613\nwait 4\nwait 11\nsend GameController ClearLevel\nwait 0.1\nscreen\nprefs\n"
			+ "tap 558 613\nwait 4\nwait 1\nsend GameController ClearLevel\nwait 0.1\nscreen\nprefs\n");
		// Splitting on the screen marker puts each prefs dump in the piece after its screen:
		// prefs[1] follows the first result and prefs[2] the second.
		string[] prefs = run.output.Split("\nscreen\n");
		Assert.True(Has(run.Screen(0), "texture ResultTitle2"));
		Assert.Contains("pref Award 1 = 2\n", prefs[1]);
		// Pref reads the last dump, which holds the third and fastest run's lap.
		int lap = run.Pref("Lap Time 1");
		Assert.True(Has(run.Screen(1), "texture ResultTitle1"));
		Assert.False(Has(run.Screen(1), "texture ResultBestLT"));
		Assert.Contains("pref Award 1 = 2\n", prefs[2]);
		Assert.True(Has(run.Screen(2), "texture ResultTitle3"));
		Assert.True(Has(run.Screen(2), "texture ResultBestLT"));
		Assert.Contains("pref Award 1 = 3\n", prefs[3]);
		Assert.True(lap < 200);
		// The first lap is over 1000 hundredths, so it earns silver. The slower second run keeps
		// Award 1 at 2 and sets no record, and the third run under 200 earns gold.
		Assert.True(int.Parse(prefs[1].Split("pref Lap Time 1 = ")[1].Split('\n')[0]) > 1000);
	}

	[Fact]
	public void CrashTakesNoLifeWhileRecoveringOrOnceTheStageIsOver()
	{
		// Two crashes in a row cost one gauge and one vibration. After ClearLevel, further crashes
		// do not fail the stage, so the result has no retry.
		Start run = Play(ToStage1 + "collide CliusCar Obstacle\ncollide CliusCar Obstacle\nwait 0.1\nscreen\n"
			+ "send GameController ClearLevel\ncollide CliusCar Obstacle\nwait 1\ncollide CliusCar Obstacle\nwait 1\ncollide CliusCar Obstacle\nwait 0.1\nscreen\n");
		Assert.Equal(3, Count(run.Screen(0), "texture Game/durability_gauge0"));
		Assert.Equal(1, run.output.Split("vibrate\n").Length - 1);
		Assert.True(Has(run.Screen(1), "texture ResultTitle"));
		Assert.False(Has(run.Screen(1), "button ResultRetry"));
	}

	[Fact]
	public void NextAfterTheFifthStageReturnsToTheMenu()
	{
		// With four stages cleared the fifth opens. Next after clearing it loads stage0 and lands
		// on the theme page.
		Start run = Play(ToThemes + "tap 278 284\nwait 0.5\ntap 816 563\nwait 4\nsend GameController ClearLevel\nwait 0.1\ntap 721 613\nwait 0.5\nscreen\n",
			null, null, JobTests.Saved("ClearStage", 4));
		Assert.Contains("LoadStage() : stage5", run.output);
		Assert.Contains("LoadStage() : stage0", run.output);
		Assert.True(Has(run.Screen(0), "texture Theme/newtheme_back_001"));
	}

	[Fact]
	public void BannerShowsInTheMenusFromTheThirdClearedStage()
	{
		// Two cleared stages show no banner. Three show it on the theme page and hide it on
		// leaving.
		Start two = Play(ToThemes, null, null, JobTests.Saved("ClearStage", 2));
		Assert.DoesNotContain("ad: banner", two.output);
		Start three = Play(ToThemes + "tap 180 735\nwait 0.1\n", null, null, JobTests.Saved("ClearStage", 3));
		Assert.Contains("ad: banner shown\nad: banner hidden", string.Join("\n", three.output.Split('\n').Where(l => l.StartsWith("ad: banner"))));
	}
}
