using System.IO;
using Xunit;

/// <summary>The Battle scene through the host, started at an enemy as the stage select starts it (Battle N).</summary>
public class BattleTests
{
	[Fact]
	public void HeroStandingBesideTheLasersBeatsEnemy1AndTheStageClearGoesBackToTitleThroughAnAd()
	{
		string dir = HostRun.NewDataDir();
		string output = HostRun.Play("Battle 1", "wait 50\nshow\ntap OKButton\nwait 1\ntap CancelButton\nwait 3\ntap OKButton\nwait 8", dir);
		Assert.Contains("text MessageText: Lukare is defeated!", output);
		Assert.Contains("text ClearTurn: Clear turn 2", output);
		Assert.Contains("text BestTurn: Best turn 2", output);
		Assert.Equal(3, output.Split(new[] { "sound star_get" }, System.StringSplitOptions.None).Length - 1);
		string png = Path.Combine(dir, "cache", "screenshot.png");
		Assert.Contains("share I beat Lukare in 2 turns! Best damage ", output);
		Assert.Contains(" |  | " + png, output);
		Assert.True(File.Exists(png));
		Assert.Matches("ad interstitial [^\n]*\nscene Title", output.Replace("\r", ""));

		Assert.Contains("text StarNum: 3", HostRun.Play("Battle 1", "wait 1\nshow", dir));
	}

	[Fact]
	public void HeroInALaserLineDiesAndTheRewardAdRevivesHimWithARetryCounted()
	{
		string dir = HostRun.NewDataDir();
		string output = HostRun.Play("Battle 1", "wait 3\ndrag 0 -16\nwait 8\nshow\ntap RevivalButton\nwait 3\nshow\nwait 30\ntap RetryButton\nwait 5", dir);
		string[] parts = output.Split(new[] { "ad reward " }, System.StringSplitOptions.None);
		Assert.Equal(2, parts.Length);
		Assert.Contains("text HPText: HP: 0", parts[0]);
		Assert.Contains("text GameOverText: Game over", parts[0]);
		Assert.Contains("sound gameover", parts[0]);
		Assert.Contains("text HPText: HP: 1", parts[1]);
		Assert.Contains("sound Turn_player", parts[1]);
		Assert.Contains("sound gameover", parts[1]);
		Assert.Contains("scene Battle", parts[1]);

		Assert.Contains("text TotalRetry: 2", HostRun.Play("Title", "wait 4\ntap ProfileButton\nwait 1\nshow", dir));
	}

	[Fact]
	public void TutorialTeachesThenTheBossLeavesTheHeroWithOneHPAndTheStaffRollEndsInTheStageClear()
	{
		string dir = HostRun.NewDataDir();
		string output = HostRun.Play("Battle 0", "wait 4\ntap NextButton\nwait 1\ndrag 48 0\nwait 2\ntap NextButton\nwait 8\nshow\ntap NextButton\nwait 15"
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

		Assert.DoesNotContain("scene Battle", HostRun.Play("Title", "wait 4\ntap StartButton\nwait 5", dir));
	}

	[Fact]
	public void LastBattleRunsToTheRollWhoseTapOpensTheReviewDialog()
	{
		string output = HostRun.Play("Battle 6", "wait 160\nshow\ndrag 0 0 0.1\nwait 3\nshow\ntap ReviewButton\ntap ShareButton\ntap CancelButton\nwait 3");
		string[] parts = output.Split(new[] { "text DevText: The end" }, System.StringSplitOptions.None);
		Assert.Equal(3, parts.Length);
		Assert.Contains("sound ending", parts[0]);
		Assert.DoesNotContain("ReviewText", parts[1]);
		Assert.Contains("text ReviewText: Thank you for playing! Would you write a review?", parts[2]);
		Assert.Contains("url https://play.google.com/store/apps/details?id=com.example.game", parts[2]);
		Assert.Contains("share I fought up to Delm with a 1 HP hero!", parts[2]);
		Assert.Contains("scene Title", parts[2]);
		Assert.DoesNotContain("ad interstitial", parts[2]);
	}
}
