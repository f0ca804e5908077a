using Xunit;

/// <summary>The AdmobExample screen, through the scene the host builds.</summary>
public class AdmobExampleTests
{
	[Fact]
	public void RewardButtonShowsTheRewardAdAndHidesTheLoadingCanvas()
	{
		string output = HostRun.Play("AdmobExample", "wait 2\ntap RewardButton\nwait 2\nshow");
		Assert.Contains("sound title_clear", output);
		Assert.Contains("ad reward ca-app-pub-0000000000000000/1000000004", output);
		Assert.DoesNotContain("Loading...", output);
	}
}
