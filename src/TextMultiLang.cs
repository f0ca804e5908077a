/*
 * A UI Text that follows the display language. While enabled, it listens for language changes. On
 * each change it takes the language's font from FontManager and, when set up with a positive text
 * id, the localized string. Bold is turned off for Simplified Chinese and restored from the style
 * captured in Awake for any other language.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary> 表示言語によって自動でフォントが切り替わる Text </summary>
public class TextMultiLang : Text
{
	[SerializeField] private bool		m_isUseCsv = false;
	[SerializeField] private int		m_textId = 0;

	int m_defFontSize;
	FontStyle m_defFontStyle;

	protected override void Awake()
	{
		base.Awake();
		// Captured before any language switch changes the style, so the inspector's style can be
		// put back later.
		m_defFontStyle = fontStyle;
		m_defFontSize = fontSize;
	}
	protected override void OnEnable()
	{
		base.OnEnable();
		OnPlayingEnable();
	}
	protected override void OnDisable()
	{
		base.OnDisable();
		OnPlayingDisable();
	}
	/// <summary> ゲーム中のOnEnable </summary>
	private void OnPlayingEnable()
	{
		// Also applies the current language right away, since a change made while disabled sent no
		// callback here.
		SystemConfig.RegisterChangeLanguageCallback(new ChangeLanguageCallback(OnChangeLanguage));
		OnChangeLanguage();
	}
	/// <summary> ゲーム中のOnDisable </summary>
	private void OnPlayingDisable()
	{
		// A new delegate over the same method still matches the registered one, because delegate
		// equality compares target and method.
		SystemConfig.UnRegisterChangeLanguageCallback(new ChangeLanguageCallback(OnChangeLanguage));
	}
	/// <summary> 言語切り替えコールバック </summary>
	private void OnChangeLanguage()
	{
		MyTextLanguage lang = SystemConfig.GetLanguage();
		this.font = FontManager.GetFont(lang);

		if(m_isUseCsv && (0 < m_textId))
		{
			text = LocalizeManager.GetText(m_textId);
		}

		if (lang == MyTextLanguage.SimplifiedChinese) // 中国簡体字
		{
			if (m_defFontStyle == FontStyle.Bold)
			{
				fontStyle = FontStyle.Normal;
			}
		}
		else
		{
			fontStyle = m_defFontStyle;
		}
	}
}
