/*
 * Extends Unity's InputField with public dialog settings: a title, the OK and Cancel labels, and a
 * dialog type defaulting to OverlayHtml. This class reads none of them.
 */
using UnityEngine.UI;

public class WebGLNativeInputField : InputField
{
	public string m_DialogTitle = "Input Text";
	public string m_DialogOkBtn = "OK";
	public string m_DialogCancelBtn = "Cancel";
	public EDialogType m_DialogType = EDialogType.OverlayHtml;

	public enum EDialogType
	{
		PromptPopup,
		OverlayHtml,
	}
}
