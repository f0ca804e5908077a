using Xunit;

public class StarCalcTests
{
	[Fact]
	public void StarsFollowTheDefeatTurn()
	{
		Assert.Equal(DefeatScoreRate.GOOD, StarCalc.GetStar(1, 5));
		Assert.Equal(DefeatScoreRate.NORMAL, StarCalc.GetStar(1, 6));
		Assert.Equal(DefeatScoreRate.BAD, StarCalc.GetStar(1, 8));
	}
}
