/// <summary>設定変更時のコールバック</summary>
public delegate void ChangeConfigCallback(bool isChanged);

/// <summary>言語変更時のコールバック</summary>
public delegate void ChangeLanguageCallback();

/// <summary>
/// Supported text languages; the members take values 0 to 3 in this order, so reordering them
/// changes their numeric values.
/// </summary>
public enum MyTextLanguage
{
	Japanese,
	English,
	SimplifiedChinese,
	TraditionalChinese,
}
