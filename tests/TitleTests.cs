/*
 * Plays the Title scene in the host with typed taps, waits, settings and shows, then checks the
 * printed output. Some tests start from an empty data folder, and those that need the tutorial
 * done start from TutorialFinished's save. The settings and unlock tests run the host twice on one
 * folder to see what the first run saved.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>
/// The Title scene's jobs, driven through the host as a user types them; in the Engine collection
/// because the save they start from is written in process by the game's own SaveData.
/// </summary>
[Collection("Engine")]
public class TitleTests
{
	/// <summary>
	/// A new data folder whose save has the tutorial finished (enemy 0 unlocked and the flag set, as
	/// the first Start and the tutorial battle leave it).
	/// </summary>
	internal static string TutorialFinished()
	{
		// SavedDataDir writes this through SaveData and copies the file into a new folder, leaving
		// the in-process save deleted.
		return EngineCollection.SavedDataDir(save =>
		{
			save.rush.SetUnlocked(0, true);
			save.main.SetFinishedTutorial();
		});
	}

	[Fact]
	public void TitlePlaysItsMusicAndTheFirstStartOpensTheTutorialBattle()
	{
		string output = HostRun.Play("Title", "wait 2\nshow\ntap StartButton\nwait 4");
		Assert.Contains("sound title_clear", output);
		// On a fresh save, the title shows no MenuButton and Start goes to the tutorial battle.
		Assert.DoesNotContain("MenuButton", output);
		Assert.Contains("sound encounte\nscene Battle", output);
	}

	[Fact]
	public void SettingsAreSavedByOKRevertedByCancelAndFullResetGoesBackToLogo()
	{
		string data = HostRun.NewDataDir();
		string output = HostRun.Play("Title", "wait 2\ntap ConfigButton\nwait 1\nset SESlider 5\nset LanguageDropdown 0\ntap OKButton\nwait 1", data);
		Assert.Contains("sound level_up", output);
		output = HostRun.Play("Title", "wait 2\nshow\ntap ConfigButton\nwait 1\nset LanguageDropdown 1\nshow\ntap CancelButton\nwait 1\nshow\n"
			+ "tap ConfigButton\nwait 1\ntap FullResetButton\nwait 1", data);
		// Dropdown 0 saved Japanese, so the second run first shows スタート. Dropdown 1 shows Start
		// until Cancel brings スタート back.
		Assert.Matches("Text: スタート(.|\n)*Text: Start\n(.|\n)*Text: スタート", output);
		Assert.Contains("sound OK_Button\nscene Logo", output);
	}

	[Fact]
	public void ProfileShowsTheRecordsAndItsOKOpensAbout()
	{
		string output = HostRun.Play("Title", "wait 2\ntap ProfileButton\nwait 1\nshow\ntap OKButton\nwait 1\nshow");
		Assert.Contains("text PlayerName: Hero\ntext PlayTimeLabel: Play time\ntext PlayTime: 00:0", output);
		Assert.Contains("text Version: 1.0.0", output);
		Assert.Contains("text AboutTitle: About", output);
	}

	[Fact]
	public void AboutOpensThePrivacyPolicyOfTheLanguageAndListsTheLicences()
	{
		string output = HostRun.Play("Title", "wait 2\ntap ConfigButton\nwait 1\nset LanguageDropdown 0\ntap OKButton\nwait 1\n"
			+ "tap ProfileButton\nwait 1\ntap OKButton\nwait 1\ntap PrivacyPolicyButton\ntap LicenseButton\nwait 1\nshow\nkey escape\nwait 1\nshow");
		Assert.Contains("url https://example.com/privacy/ja", output);
		Assert.Contains(": Google Mobile Ads Unity Plugin\n", output);
		Assert.Contains(": SocialConnector\n", output);
		// AboutTitle appears in both shows, since escape leaves the licence list and returns to
		// About. LicenseTitle appears only in the first.
		Assert.Equal(2, output.Split(new[] { "text AboutTitle" }, StringSplitOptions.None).Length - 1);
		Assert.Equal(1, output.Split(new[] { "text LicenseTitle" }, StringSplitOptions.None).Length - 1);
	}

	[Fact]
	public void StageSelectOpensTheLockDialogForALockedEnemyAndBattleForAnUnlockedOne()
	{
		string output = HostRun.Play("Title", "wait 2\ntap StartButton\nwait 3\nshow\ntap EnemyPanel(Clone)#2\nwait 1\nshow\n"
			+ "tap OKButton\nwait 1\ntap EnemyPanel(Clone)#1\nwait 3", TutorialFinished());
		Assert.Contains("text EnemyName#1: Scarecrow", output);
		// Panel 2 is locked: its name is hidden and it needs 2 stars. Tapping it opens the lock
		// dialog, and OK closes it before panel 1 starts a battle.
		Assert.Contains("text EnemyName#2: ?????\ntext NeedStarLabel#1: Stars needed\ntext NeedStar#1: 2", output);
		Assert.Contains("text Message: Not enough stars. Stars needed:\ntext NeedStarNum: 2", output);
		Assert.Contains("sound encounte\nscene Battle", output);
	}

	[Fact]
	public void HeaderMenuOpensOnEscapeAndSharesWithAScreenshot()
	{
		string output = HostRun.Play("Title", "wait 2\ntap StartButton\nwait 3\nkey escape\nwait 1\nshow\ntap PrivacyButton\ntap ShareButton\ntap CancelButton\nwait 1\nshow",
			TutorialFinished());
		Assert.Contains("text StarNum: 0", output);
		Assert.Contains("button DebugButton", output);
		Assert.DoesNotContain("RetryButton", output);
		Assert.Contains("url https://example.com/privacy\n", output);
		// The share line carries the message, the beaten count of 0 and a screenshot.png path
		// under a cache folder.
		Assert.Matches(@"share Playing the 1 HP Hero! Enemies beaten 0 \S+ \|  \| \S+/cache/screenshot.png", output);
		// No PrivacyButton after the last share line means Cancel closed the menu.
		Assert.DoesNotContain("PrivacyButton", output.Substring(output.LastIndexOf("share ")));
	}

	[Fact]
	public void UnlockCheckAnnouncesEachReachedEnemyThenTheEndingOnce()
	{
		string data = TutorialFinished();
		string raise = "";
		for (int i = 1; i <= 6; i++) raise += "tap PlusButton#" + i + "\n";
		string output = HostRun.Play("Title", "wait 2\ntap StartButton\nwait 3\ntap MenuButton\nwait 1\ntap DebugButton\nwait 1\n" + raise
			+ "tap OKButton\nwait 1\ntap TitleButton\nwait 3\ntap StartButton\nwait 3\n"
			+ "tap OKButton\nwait 2\ntap OKButton\nwait 2\ntap OKButton\nwait 2\ntap OKButton\nwait 2\ntap OKButton\nwait 2\nshow\ntap OKButton\nwait 2\nshow", data);
		// Six unlock sounds are expected, then the last-battle message, a total of 18 stars and
		// Delm in the seventh panel.
		Assert.Equal(6, output.Split(new[] { "sound unlock" }, StringSplitOptions.None).Length - 1);
		Assert.Contains("text Message: The way to the last battle is open!", output);
		Assert.Contains("text StarNum: 18", output);
		Assert.Contains("text EnemyName#7: Delm", output);
		output = HostRun.Play("Title", "wait 2\ntap StartButton\nwait 3\nshow", data);
		// A second run on the same folder plays no unlock sound, while Delm is still shown.
		Assert.DoesNotContain("sound unlock", output);
		Assert.Contains("text EnemyName#7: Delm", output);
	}
}
