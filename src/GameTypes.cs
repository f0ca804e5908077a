/// <summary>
/// A score-rating enum from NONE to GOOD, plus a parameterless unlock-checked callback type.
/// </summary>
public enum DefeatScoreRate
{
	NONE,
	BAD,
	NORMAL,
	GOOD,
}

public delegate void UnlockCheckedCallback();
