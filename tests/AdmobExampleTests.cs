/*
 * Plays the AdmobExample scene through a host script and checks its output, then builds BaseParam
 * and AdmobManager in process to time the ad reloads and the interstitial clock.
 */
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

/// <summary>AdmobManager's reloads and interstitial timing, in process.</summary>
[Collection("Engine")]
public class AdmobManagerTests
{
	[Fact]
	public void FailedLoadsReloadAfterTheIntervalAndTheLastInterstitialIsTimed()
	{
		UnityEngine.Runtime.Reset();
		// The network variable is off for the first second of the run, and the finally block
		// clears it so that later tests start with it unset.
		System.Environment.SetEnvironmentVariable("GAME_NETWORK", "off");
		try
		{
			var param = EngineCollection.Inactive<BaseParam>("BaseParam");
			EngineCollection.Set(param, "baseCsv", EngineCollection.Data("Data/BaseParam.csv"));
			param.gameObject.SetActive(true);
			var ads = EngineCollection.Inactive<AdmobManager>("AdmobManager");
			ads.gameObject.SetActive(true);
			string unit = HP1Admob.GetIntersitialUnitId();
			UnityEngine.Runtime.Run(1f);
			System.Environment.SetEnvironmentVariable("GAME_NETWORK", null);
			UnityEngine.Runtime.Run(3.5f);
			// Nothing is loaded 4.5 s after activation, but both ads are loaded by 6 s, so the
			// retry falls within that window.
			Assert.False(ads.IsLoadedInterstitial(unit));
			Assert.False(ads.IsLoadedReward());
			UnityEngine.Runtime.Run(1.5f);
			Assert.True(ads.IsLoadedInterstitial(unit));
			Assert.True(ads.IsLoadedReward());

			// The clock reads 86400 before any interstitial is shown, and about 2 after one is
			// shown and 2 s are run.
			Assert.Equal(86400f, ads.GetTimeElpasedInterstitialAll());
			ads.StartCoroutine(ads.ShowInterstitial(unit));
			UnityEngine.Runtime.Run(2f);
			Assert.InRange(ads.GetTimeElpasedInterstitialAll(), 1.9f, 2.1f);
		}
		finally { System.Environment.SetEnvironmentVariable("GAME_NETWORK", null); }
	}
}
