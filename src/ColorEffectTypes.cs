/// <summary>
/// Shared enums: kinds of image effect, plus an internal fade-in or fade-out direction.
/// </summary>
public enum ImageColorEffectType
{
	None,
	Fade,
	Flash,
	SlideLeft,
	SlideRight,
	SlideBottom,
	SlideTop,
	Invisible,
	Visible,
}

internal enum FadeEffectMode
{
	FadeIn,
	FadeOut,
}
