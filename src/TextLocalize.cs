/*
 * Keeps one text slot per MyTextLanguage value and returns the one matching a static current
 * language shared by every instance; setting that language also keeps the older isMainText flag
 * true for any language but Japanese.
 */
using UnityEngine;
using System;

[Serializable]
public class TextLocalize
{
	private static MyTextLanguage _currentLanguage;

	public SettingLanguage[] settingLanguage = new SettingLanguage[Enum.GetNames(typeof(MyTextLanguage)).Length];

	[Obsolete("互換性維持。 'CurrentLanguage'の使用を推奨")]
	public static bool isMainText = false;

	public TextLocalize()
	{
		int count = Enum.GetNames(typeof(MyTextLanguage)).Length;
		settingLanguage = new SettingLanguage[count];
		for (int n = 0; n < count; n++)
		{
			// Slot n is tagged with enum value n, the same order BaseText fills the CSV columns
			// in.
			settingLanguage[n] = new SettingLanguage((MyTextLanguage)n);
		}
	}

	// 現在の言語（日本語以外ならisMainTextをtrueにする）
	public static MyTextLanguage CurrentLanguage
	{
		get
		{
			return _currentLanguage;
		}
		set
		{
			_currentLanguage = value;
			isMainText = !_currentLanguage.Equals(MyTextLanguage.Japanese);
		}
	}

	// 現在の言語のテキストを返す
	public string GetText()
	{
		string result = string.Empty;
		foreach (SettingLanguage setting in settingLanguage)
		{
			// With no slot for the current language the result stays empty.
			if (setting.systemLanguage.Equals(_currentLanguage))
			{
				result = setting.text;
				break;
			}
		}
		return result;
	}

	public static MyTextLanguage GetCurrentLanguage()
	{
		return _currentLanguage;
	}

	public static void SetCurrentLanguage(MyTextLanguage lang)
	{
		CurrentLanguage = lang;
	}

	[Serializable]
	public class SettingLanguage
	{
		public MyTextLanguage systemLanguage;
		[TextArea(3, 10)]
		public string text;

		public SettingLanguage(MyTextLanguage lang)
		{
			systemLanguage = lang;
		}
	}
}
