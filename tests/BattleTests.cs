/*
 * Plays the path from the Title to the Battle through host scripts run against a save directory,
 * and asserts on the text, sound, ad, share, url and scene lines of the output. SavedDataDir seeds
 * a directory from a callback on the save objects, and ToBattle and Enemy1Reached build the shared
 * script prefix and the save. Most tests then run the Title again on the same directory, so their
 * checks also cover what the battle wrote there.
 */
using System.IO;
using Xunit;

/// <summary>
/// The Battle scene through the host, reached as a user reaches it: the Title's Start and the stage
/// select's panel for the enemy (Engine: the starting saves are written in process, see TitleTests).
/// </summary>
[Collection("Engine")]
public class BattleTests
{
	/// <summary>From the Title to the battle with the enemy whose panel is the N-th of the stage select.</summary>
	static string ToBattle(int panel) { return "wait 2\ntap StartButton\nwait 3\ntap EnemyPanel(Clone)#" + panel + "\nwait 2\n"; }

	/// <summary>The tutorial beaten in one turn: enemy 1 is reached.</summary>
	static string Enemy1Reached()
	{
		// Marks the tutorial finished, records a defeat for entry 0 and unlocks entries 0 and 1.
		return EngineCollection.SavedDataDir(save =>
		{
			save.main.SetFinishedTutorial();
			save.rush.SetDefeatTurn(0, 1, true);
			for (int i = 0; i <= 1; i++) save.rush.SetUnlocked(i, true);
		});
	}

	[Fact]
	public void HeroStandingBesideTheLasersBeatsEnemy1AndTheStageClearGoesBackToTitleThroughAnAd()
	{
		string dir = Enemy1Reached();
		// ToBattle(2) taps the second panel clone. The 50 s wait lets the fight run before the
		// dialogs are tapped through.
		string output = HostRun.Play("Title", ToBattle(2) + "wait 50\nshow\ntap OKButton\nwait 1\ntap CancelButton\nwait 3\ntap OKButton\nwait 3\ntap OKButton\nwait 8", dir);
		Assert.Contains("text MessageText: Lukare is defeated!", output);
		Assert.Contains("text ClearTurn: Clear turn 2", output);
		Assert.Contains("text BestTurn: Best turn 2", output);
		// Splitting on the marker gives one more part than it has occurrences: three star sounds
		// give four parts, and 4 - 1 = 3.
		Assert.Equal(3, output.Split(new[] { "sound star_get" }, System.StringSplitOptions.None).Length - 1);
		string png = Path.Combine(dir, "cache", "screenshot.png");
		Assert.Contains("share I beat Lukare in 2 turns! Best damage ", output);
		Assert.Contains(" |  | " + png, output);
		Assert.True(File.Exists(png));
		// Carriage returns are removed so that the regex's \n matches on any line ending, which
		// requires the scene change to come on the line right after the interstitial.
		Assert.Matches("ad interstitial [^\n]*\nscene Title", output.Replace("\r", ""));

		// A second run on the same directory shows that the stars were saved.
		Assert.Contains("text StarNum: 6", HostRun.Play("Title", "wait 2\ntap StartButton\nwait 3\nshow", dir));
		string profile = HostRun.Play("Title", "wait 4\ntap ProfileButton\nwait 1\nshow", dir);
		Assert.Contains("text TotalTurn: 2", profile);
		Assert.Matches("text TotalDamage: [1-9]", profile);
	}

	[Fact]
	public void HeroInALaserLineDiesAndTheRewardAdRevivesHimWithARetryCounted()
	{
		string dir = Enemy1Reached();
		string output = HostRun.Play("Title", ToBattle(2) + "wait 3\ndrag 0 -16\nwait 8\nshow\ntap RevivalButton\nwait 3\nshow\nwait 30\ntap RetryButton\nwait 5", dir);
		// Exactly two parts means the reward ad appeared once, so parts[0] is before the revival
		// and parts[1] after it.
		string[] parts = output.Split(new[] { "ad reward " }, System.StringSplitOptions.None);
		Assert.Equal(2, parts.Length);
		Assert.Contains("text HPText: HP: 0", parts[0]);
		Assert.Contains("text GameOverText: Game over", parts[0]);
		Assert.Contains("sound gameover", parts[0]);
		Assert.Contains("text HPText: HP: 1", parts[1]);
		Assert.Contains("sound Turn_player", parts[1]);
		Assert.Contains("sound gameover", parts[1]);
		Assert.Contains("scene Battle", parts[1]);

		// The retry taps are counted in the saved profile, which is read in a fresh Title run.
		Assert.Contains("text TotalRetry: 2", HostRun.Play("Title", "wait 4\ntap ProfileButton\nwait 1\nshow", dir));
	}

	[Fact]
	public void TutorialTeachesThenTheBossLeavesTheHeroWithOneHPAndTheStaffRollEndsInTheStageClear()
	{
		// A fresh directory has no saves, so the tutorial is played from its start.
		string dir = HostRun.NewDataDir();
		string output = HostRun.Play("Title", "wait 2\ntap StartButton\nwait 2\nwait 4\ntap NextButton\nwait 1\ndrag 48 0\nwait 2\ntap NextButton\nwait 8\nshow\ntap NextButton\nwait 15"
			+ "\ntap NextButton\nwait 16\nshow\ntap NextButton\nwait 3\ntap NextButton\nwait 30\nshow", dir);
		Assert.Contains("text MessageText: On the hero's turn your power becomes damage", output);
		Assert.Contains("text HPText: HP: 999", output);
		Assert.Contains("sound Down_enemy", output);
		Assert.Contains("sound battle4", output);
		Assert.Contains("text MessageText: The hero has fallen...", output);
		Assert.Contains("text HPText: HP: 1", output);
		Assert.Contains("sound OP", output);
		Assert.Contains("text MainDialog/EnemyName: Scarecrow", output);
		Assert.Contains("text ClearTurn: Clear turn 1", output);

		// Starting again on the same saves no longer reaches the Battle scene within this script.
		Assert.DoesNotContain("scene Battle", HostRun.Play("Title", "wait 4\ntap StartButton\nwait 5", dir));
	}

	[Fact]
	public void LastBattleRunsToTheRollWhoseTapOpensTheReviewDialog()
	{
		// Six defeat records (0 to 5) and seven unlocks (0 to 6) open the seventh panel that
		// ToBattle(7) taps.
		string dir = EngineCollection.SavedDataDir(save =>
		{
			save.main.SetFinishedTutorial();
			save.main.SetBoolean("is_show_ending_dialog", true);
			for (int i = 0; i <= 5; i++) save.rush.SetDefeatTurn(i, 1, true);
			for (int i = 0; i <= 6; i++) save.rush.SetUnlocked(i, true);
		});
		string output = HostRun.Play("Title", ToBattle(7) + "wait 160\nshow\ndrag 0 0 0.1\nwait 3\nshow\ntap ReviewButton\ntap ShareButton\ntap CancelButton\nwait 3", dir);
		// Three parts means the end text appears exactly twice. The review text is absent between
		// the two appearances and present after the second.
		string[] parts = output.Split(new[] { "text DevText: The end" }, System.StringSplitOptions.None);
		Assert.Equal(3, parts.Length);
		Assert.Contains("sound ending", parts[0]);
		Assert.DoesNotContain("ReviewText", parts[1]);
		Assert.Contains("text ReviewText: Thank you for playing! Would you write a review?", parts[2]);
		Assert.Contains("url https://play.google.com/store/apps/details?id=com.example.game", parts[2]);
		Assert.Contains("share I fought up to Delm with a 1 HP hero!", parts[2]);
		Assert.Contains("scene Title", parts[2]);
		// Leaving through the review dialog returns to the Title without an interstitial.
		Assert.DoesNotContain("ad interstitial", parts[2]);
	}
}
