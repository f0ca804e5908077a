/// <summary>
/// Enums for the sound play category, the replacement mode and the replacement order.
/// </summary>
public enum SoundPlayType
{
	Enviroment,
	System,
}

public enum SoundReplaceMode
{
	Empty,
	OverrideOld,
	OverrideLatest,
}

public enum SoundReplaceOrder
{
	Old,
	Latest,
}
