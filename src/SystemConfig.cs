/*
 * Keeps the player's settings in static fields, loaded from and saved to PlayerPrefs: move
 * sensitivity, BGM and SE volume and mute, and display language. LoadConfig reads them once.
 * ReloadConfig reads them at any time and pushes them to the audio and text systems. SaveConfig
 * writes them back and reports through a callback. Setters clamp values into range, and a language
 * change notifies every registered listener. The register helpers keep each delegate in a callback
 * list at most once.
 */
using UnityEngine;
using System;

[DefaultExecutionOrder(-100)]
public static class SystemConfig
{
	/// <summary> コンフィグ読み込みフラグ </summary>
	private static bool isLoaded;

	private static bool V = true;									// バリデーションログ出力用
	private static bool D = false;									// デバッグログ出力用

	private static string gameID = "hp1hero";								// ゲームID
	/// <summary>
	/// Matches the PlayerPrefs fallback in ReloadConfig and lies inside SetMoveSense's 0.5 to 2
	/// range.
	/// </summary>
	private static float moveSense = 1.25f;
	private static float volumeBGM = 1f;
	private static float volumeSE = 1f;

	private static bool	boolMuteBGM = false;
	private static bool	boolMuteSE = false;

	/// <summary>
	/// Starting value, so SetLanguage(English) on first load counts as no change and fires no
	/// callback.
	/// </summary>
	private static MyTextLanguage sysLang = MyTextLanguage.English;

	/// <summary> コールバック </summary>
	public static ChangeConfigCallback onChangeConfigCallback;
	public static ChangeLanguageCallback onChangeLanguageCallback;

	/******************************************************************************/
	/// <summary> コンフィグ読み込み </summary>
	public static void LoadConfig()
	{
		// A second call only logs; ReloadConfig is the way to read PlayerPrefs again.
		if (isLoaded)
		{
			if (V) { Debug.Log("LoadConfig Error 既に読み込み済み"); }
			return;
		}

		// コンフィグ値をキャッシュ
		ReloadConfig();

		isLoaded = true;
	}
	/// <summary> コンフィグ再読み込み </summary>
	public static void ReloadConfig()
	{
		// 数値

		SetMoveSense(PlayerPrefs.GetFloat("move_sense", 1.25f));

		// ON OFF
		boolMuteBGM = (PlayerPrefs.GetInt("mute_bgm", 0) == 1);
		// Mute flags are stored as 0 or 1, and any value other than 1 reads as not muted.
		boolMuteSE = (PlayerPrefs.GetInt("mute_se", 0) == 1);

		// BGM SE ボリューム
		SetVolumeBGM(PlayerPrefs.GetFloat("vol_bgm", 1f));
		// Stored volumes pass through the clamping setters, so a stored 1.4 becomes 1.
		SetVolumeSE(PlayerPrefs.GetFloat("vol_se", 1f));

		// TEXT
		SetLanguage((MyTextLanguage)PlayerPrefs.GetInt("language", (int)GetSystemLanguage()));

		// 再読み込み
		AudioManager.Instance.LoadConfig();
		// Set here as well because SetLanguage skips the assignment when the loaded language
		// equals the current one, as with English on first load.
		TextLocalize.CurrentLanguage = GetLanguage();

	}
	/// <summary> コンフィグ保存 </summary>
	public static bool SaveConfig()
	{
		// Save returns true on every path, so the callback always receives true.
		bool result = Save();
		if (onChangeConfigCallback != null)
		{
			onChangeConfigCallback(result);
		}
		return result;
	}
	/// <summary> コンフィグファイル削除 </summary>
	public static void ResetConfig() { PlayerPrefs.DeleteAll(); }

	// 保存
	private static bool Save()
	{
		if (V) { Debug.Log("Save Config"); }

		PlayerPrefs.SetFloat("move_sense", GetMoveSense());

		PlayerPrefs.SetFloat("vol_bgm", GetVolumeBGM());
		PlayerPrefs.SetFloat("vol_se", GetVolumeSE());
		PlayerPrefs.SetInt("mute_bgm", IsMuteBGM() ? 1 : 0);
		PlayerPrefs.SetInt("mute_se", IsMuteSE() ? 1 : 0);

		PlayerPrefs.SetInt("language", (int)GetLanguage());

		// Writes PlayerPrefs to storage now instead of waiting for the application to quit.
		PlayerPrefs.Save();
		return true;
	}
	/*---------------------------------------------------------------------------*/

	/// <summary> BGM（音楽）を再生するかどうか　ミュートならtrue </summary>
	public static bool IsMuteBGM() { return boolMuteBGM; }

	/// <summary> SE（効果音）を再生するかどうか　ミュートならtrue </summary>
	public static bool IsMuteSE() { return boolMuteSE; }

	/// <summary> BGM（音楽）のボリューム 0~1 </summary>
	public static void SetVolumeBGM(float val)
	{
		// Clamp to 0 to 1: -0.2 becomes 0 and 1.5 becomes 1.
		if (val > 1f) { val = 1f; }
		if (val < 0f) { val = 0f; }

		volumeBGM = val;
	}

	/// <summary> SE（効果音）のボリューム 0~1 </summary>
	public static void SetVolumeSE(float val)
	{
		if (val > 1f) { val = 1f; }
		if (val < 0f) { val = 0f; }

		volumeSE = val;
	}

	/// <summary> 移動感度 0.5~2 </summary>
	public static void SetMoveSense(float val)
	{
		// Clamp to 0.5 to 2: 3 becomes 2 and 0.1 becomes 0.5.
		if (val > 2f) { val = 2f; }
		if (val < 0.5f) { val = 0.5f; }

		moveSense = val;
	}

	public static void SetLanguage(MyTextLanguage lang)
	{
		// Setting the same language does nothing, so listeners run only on a real change.
		if (sysLang != lang)
		{
			if (D) { Debug.Log("Language exchanged => " + lang); }
			TextLocalize.CurrentLanguage = lang;
			sysLang = lang;
			if (onChangeLanguageCallback != null)
			{
				if (D) { Debug.Log("Exchange LanguageCallback"); }
				onChangeLanguageCallback();
			}
		}
	}

	/// <summary> ゲームタイトル </summary>
	public static string GetGameID() { return gameID; }

	/// <summary> 現在の表示言語 </summary>
	public static MyTextLanguage GetLanguage() { return sysLang; }
	
	/// <summary> システム設定の言語 </summary>
	public static MyTextLanguage GetSystemLanguage()
	{
		MyTextLanguage systemLang;
	
		// Maps the device language to one of four display languages. Generic and simplified
		// Chinese both map to simplified, and any other language falls back to English.
		switch (Application.systemLanguage)
		{
			case SystemLanguage.Japanese:
				systemLang = MyTextLanguage.Japanese;
				break;
			case SystemLanguage.ChineseSimplified:	// 世界第四位の話者数を誇る北京語
			case SystemLanguage.Chinese:			// バグがあったとき
				systemLang = MyTextLanguage.SimplifiedChinese;
				break;
			case SystemLanguage.ChineseTraditional:	// 世界第20位の話者数を誇る台湾華語
				systemLang = MyTextLanguage.TraditionalChinese;
				break;
			default:
				systemLang = MyTextLanguage.English;
				break;
		}

		// The first call also stores the device language as the saved choice. ReloadConfig
		// evaluates this as the default for its own read, so it then reads back that stored value.
		if (!PlayerPrefs.HasKey("language"))
		{
			PlayerPrefs.SetInt("language", (int)systemLang);
			PlayerPrefs.Save();
		}

		return systemLang;
	}

	/// <summary> BGM（音楽）ボリューム </summary>
	public static float GetVolumeBGM() { return volumeBGM; }

	/// <summary> SE（効果音）ボリューム </summary>
	public static float GetVolumeSE() { return volumeSE; }

	/// <summary> 移動感度 </summary>
	public static float GetMoveSense() { return moveSense; }

	/******************************************************************************/
	/*
	 * コールバック
	 */
	/******************************************************************************/
	/// <summary> 外部からコールバックを登録する用 </summary>
	public static void RegisterChangeConfigCallback(ChangeConfigCallback action)
	{
		// With nothing registered the delegate is simply assigned; otherwise the invocation list
		// is scanned so the same delegate isn't added twice.
		if (onChangeConfigCallback == null)
		{
			onChangeConfigCallback += action;
		}
		else
		{
			bool flg = false;
			Delegate[] delegateArray = onChangeConfigCallback.GetInvocationList(); 
			foreach (ChangeConfigCallback d in delegateArray)
			{
				// Delegate equality compares target and method, so a newly built delegate over the
				// same instance method counts as already registered.
				if (d.Equals(action))
				{
					if (D) { Debug.Log("既に登録済み！ action = " + action); }
					flg = true;
					break;
				}
			}
			if (!flg)
			{
				onChangeConfigCallback += action;
			}
		}

		if (D) { Debug.Log("ChangeConfigCallback action = " + action); }
	}
	/// <summary> 外部からコールバックを登録する用 </summary>
	public static void RegisterChangeLanguageCallback(ChangeLanguageCallback action)
	{
		if (onChangeLanguageCallback == null)
		{
			onChangeLanguageCallback += action;
		}
		else
		{
			bool flg = false;
			Delegate[] delegateArray = onChangeLanguageCallback.GetInvocationList();
			foreach (ChangeLanguageCallback d in delegateArray)
			{
				if (d.Equals(action))
				{
					if (D) { Debug.Log("既に登録済み！"); }
					flg = true;
					break;
				}
			}
			if (!flg)
			{
				onChangeLanguageCallback += action;
			}
		}

		if (D) { Debug.Log("ChangeConfigCallback action = " + action); }
	}
	/// <summary> 外部からコールバックを削除する用 </summary>
	public static void UnRegisterChangeConfigCallback(ChangeConfigCallback action)
	{
		if (onChangeConfigCallback == null)
		{
			return;
		}

		Delegate[] delegateArray = onChangeConfigCallback.GetInvocationList();
		foreach (ChangeConfigCallback d in delegateArray)
		{
			if (d.Equals(action))
			{
				// Removes a matching entry; the register guard keeps at most one per delegate.
				onChangeConfigCallback -= action;
				if (D) { Debug.Log("ChangeConfigCallback Unregister"); }
				break;
			}
		}
	}
	/// <summary> 外部からコールバックを削除する用 </summary>
	public static void UnRegisterChangeLanguageCallback(ChangeLanguageCallback action)
	{
		if (onChangeLanguageCallback == null)
		{
			return;
		}

		Delegate[] delegateArray = onChangeLanguageCallback.GetInvocationList();
		foreach (ChangeLanguageCallback d in delegateArray)
		{
			if (d.Equals(action))
			{
				onChangeLanguageCallback -= action;
				if (D) { Debug.Log("ChangeLanguageCallback Unregister"); }
				break;
			}
		}
	}

}
