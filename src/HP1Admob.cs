/*
 * The interstitial unit ids the menus ask AdmobManager to show. They are read from the same
 * BaseParam keys that AdmobManager loads its interstitial items with, so ShowInterstitial finds the
 * item it is asked for.
 */
public static class HP1Admob
{
	/// <summary> 動画のインタースティシャル広告のユニットID </summary>
	public static string GetIntersitialUnitId()
	{
		return BaseParam.Instance.GetString("ADMOB_ANDROID_INTERSTITIAL_ID");
	}

	/// <summary> 静止画のインタースティシャル広告のユニットID </summary>
	public static string GetIntersitialNonMovieUnitId()
	{
		return BaseParam.Instance.GetString("ADMOB_ANDROID_INTERSTITIAL_NON_MOVIE_ID");
	}
}
