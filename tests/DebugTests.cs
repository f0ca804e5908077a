/*
 * Drives the debug screen through the host. OpenDebug goes from Title to the stage select, its
 * menu and the debug screen. BackToStageSelect closes it and comes back through Title, so the
 * stage select counts stars again from the saved records.
 */
using System.Linq;
using Xunit;

/// <summary>The debug screen from the stage select's menu, driven through the host (Engine: see TitleTests).</summary>
[Collection("Engine")]
public class DebugTests
{
	const string OpenDebug = "wait 2\ntap StartButton\nwait 3\ntap MenuButton\nwait 1\ntap DebugButton\nwait 1\n";
	const string BackToStageSelect = "tap OKButton\nwait 1\ntap TitleButton\nwait 3\ntap StartButton\nwait 3\nshow\n";

	static string Repeat(string line, int times) { return string.Concat(Enumerable.Repeat(line + "\n", times)); }

	[Fact]
	public void RaisingAndLoweringADefeatTurnChangesTheStarsTheStageSelectCounts()
	{
		string output = HostRun.Play("Title", OpenDebug + Repeat("tap PlusButton#2", 8) + "show\n" + BackToStageSelect
			+ "tap MenuButton\nwait 1\ntap DebugButton\nwait 1\n" + Repeat("tap MinusButton#2", 3) + "show\n" + BackToStageSelect + "tap OKButton\nwait 2\nshow",
			TitleTests.TutorialFinished());
		Assert.Contains("text Turn#2: 8", output);
		Assert.Contains("text Turn#2: 5", output);
		// Eight PlusButton#2 taps set turn 2 to 8, which the stage select counts as 1 star. Three
		// MinusButton#2 taps bring it to 5, counted as 3 stars, with an unlock sound between the
		// two counts.
		Assert.Matches("StarNum: 1\n(.|\n)*sound unlock(.|\n)*StarNum: 3\n", output);
	}

	[Fact]
	public void FullResetEmptiesTheRecords()
	{
		string output = HostRun.Play("Title", OpenDebug + "tap PlusButton#1\ntap FullResetButton\ntap OKButton\nwait 1\ntap TitleButton\nwait 3\n"
			+ "tap ProfileButton\nwait 1\nshow\ntap CancelButton\nwait 1\ntap StartButton\nwait 4", TitleTests.TutorialFinished());
		Assert.Contains("text Star: 0", output);
		// After the full reset, Start goes straight into a battle, as it does on a fresh save.
		Assert.Contains("sound encounte\nscene Battle", output);
	}
}
