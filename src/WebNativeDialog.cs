/// <summary>
/// WebGL用にブラウザOS上に入力欄を表示<br/>
/// JslibはPlugins/WebGL/で実装している<br/>
/// WebGLはInputFieldの自前入力が不可<br/>
/// コンパイルのためのJslib
/// </summary>
public class WebNativeDialog
{
	/// <summary>
	/// Returns defaultValue unchanged; title is not used.
	/// </summary>
	public static string OpenNativeStringDialog(string title, string defaultValue)
	{
		return defaultValue;
	}

	/// <summary>
	/// Has no effect; all of its arguments are ignored.
	/// </summary>
	public static void SetUpOverlayDialog(string title, string defaultValue, string okBtnText, string cancelBtnText)
	{
	}

	/// <summary>
	/// Always false, as is IsOverlayDialogCanceled, so polling callers never see an open or
	/// cancelled overlay.
	/// </summary>
	public static bool IsOverlayDialogActive()
	{
		return false;
	}

	public static bool IsOverlayDialogCanceled()
	{
		return false;
	}

	public static string GetOverlayDialogValue()
	{
		return string.Empty;
	}
}
