/*
 * Checks StarCalc's ratings against defeat turns and its star totals over the saved records.
 */
using Xunit;

[Collection("Engine")]
public class StarCalcTests
{
	[Fact]
	public void StarsFollowTheDefeatTurn()
	{
		Assert.Equal(DefeatScoreRate.GOOD, StarCalc.GetStar(1, 5));
		Assert.Equal(DefeatScoreRate.NORMAL, StarCalc.GetStar(1, 6));
		Assert.Equal(DefeatScoreRate.BAD, StarCalc.GetStar(1, 8));
	}

	[Fact]
	public void StarsNeededAndStillRequiredFollowTheSavedRecords()
	{
		SaveData.Instance.Delete();
		Assert.Equal(DefeatScoreRate.NONE, StarCalc.GetStar(1));
		SaveData.Instance.rush.SetDefeatTurn(0, 2);
		SaveData.Instance.rush.SetDefeatTurn(1, 7);
		Assert.Equal(5, StarCalc.GetAllStarNum());
		Assert.Equal(9, StarCalc.GetNeedStar(4));
		// GetNeedStar(4) is 9 and the saved records give 5, so 9 − 5 = 4 stars are still required.
		Assert.Equal(4, StarCalc.GetRequireStarNum(4));
		Assert.False(StarCalc.IsRequireStar(4));
		Assert.True(StarCalc.IsRequireStar(2));
		SaveData.Instance.Delete();
	}
}
