/*
 * Keeps a string-keyed dictionary of values in memory, each held as text, and packs it into one
 * serialized string field so Unity's JSON serializer can carry it. Every typed getter and setter
 * goes through GetString or SetString, so a missing key or unparsable value yields the caller's
 * default. Unity's callbacks load the dictionary once after deserialization and pack it again
 * before serialization. Play time is the stored "playtime" total plus the interval since the last
 * reference reading of TimeManager's active clock.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class BaseSaveDataPrefs : SaveDataSerializer, ISerializationCallbackReceiver
{
	/// <summary> ターン数 </summary>
	[NonSerialized] private const string KEY_PLAYTURN = "play_turn";

	#region シリアライズ
#pragma warning disable

	/// <summary>
	/// The only serialized copy of the key/value data; _paramDict itself is non-serialized and
	/// lives only in memory.
	/// </summary>
	[SerializeField] protected string _param;

#pragma warning restore
	#endregion
	/// <summary> 読み込みフラグ </summary>
	[NonSerialized] protected bool isLoaded;

	[NonSerialized] protected bool D = true;		// デバッグログ出力用

	/// <summary> 経過時間計測開始時刻 </summary>
	[NonSerialized] private float _refPlayTime;

	[NonSerialized]	protected Dictionary<string, string> _paramDict = new Dictionary<string, string>();

	[NonSerialized] private bool _isCountPlayTime;

	public int playTurn
	{
		get { return GetInt(KEY_PLAYTURN, 0); }
		set { SetInt(KEY_PLAYTURN, value); }
	}
	/// <summary> 合計プレイ時間を返す </summary>
	public float GetPlayTime()
	{
		float activeTime = 0f;
		if (_isCountPlayTime)
		{
			activeTime = TimeManager.GetActiveTime() - _refPlayTime;
		}
		// Example: stored 100 s, counting started at active time 40, now 55, so this returns 115
		// and leaves the stored value at 100.
		return GetFloat("playtime", 0f) + activeTime;
	}
	/// <summary> プレイ時間計測開始 </summary>
	public void StartCountPlayTime()
	{
		// The guard stops a second start from moving the reference point and dropping the interval
		// already counted.
		if (!_isCountPlayTime)
		{
			_isCountPlayTime = true;
			_refPlayTime = TimeManager.GetActiveTime();
		}
	}
	/// <summary> プレイ時間計測終了 </summary>
	public void StopCountPlayTime()
	{
		if (_isCountPlayTime)
		{
			// 計測開始から終了時点までの経過時間を算出
			float totalPlayTime = GetPlayTime();
			// The interval is committed before the flag is cleared, so later GetPlayTime calls
			// return only the stored total.
			SetFloat("playtime", totalPlayTime);

			_isCountPlayTime = false;
			_refPlayTime = TimeManager.GetActiveTime();
		}
	}
	public bool IsExistSaveData() { return HasKey("playtime"); }
	public bool HasKey(string key) { return (_paramDict.ContainsKey(key)); }
	public int GetInt(string key, int defValue)
	{
		// A missing key returns the default's own text, which parses back to the default; stored
		// text that doesn't parse also gives the default.
		string data = GetString(key, defValue.ToString());
		int result;
		if (int.TryParse(data, out result)) { return result; }
		else { return defValue; }
	}
	public bool GetBoolean(string key, bool defValue)
	{
		string data = GetString(key, defValue.ToString());
		bool result;
		if (bool.TryParse(data, out result)) { return result;  }
		else { return defValue; }
	}
	public long GetLong(string key, int defValue)
	{
		string data = GetString(key, defValue.ToString());
		long result;
		if (long.TryParse(data, out result)) { return result; }
		else { return defValue; }
	}
	public float GetFloat(string key, float defValue)
	{
		string data = GetString(key, defValue.ToString());
		float result;
		if (float.TryParse(data, out result)) { return result; }
		else { return defValue; }
	}
	public string GetString(string key, string defValue)
	{
		if (HasKey(key)) { return _paramDict[key]; }
		else { return defValue; }
	}

	public void SetInt(string key, int value) { SetString(key, value.ToString()); }
	public void SetBoolean(string key, bool value) { SetString(key, value.ToString()); }
	public void SetLong(string key, long value) { SetString(key, value.ToString()); }
	public void SetFloat(string key, float value) { SetString(key, value.ToString()); }
	public void SetString(string key, string value)
	{
		if (HasKey(key)) { _paramDict[key] = value; }
		else { _paramDict.Add(key, value); }
	}
	/// <summary> 全て削除 </summary>
	public virtual void DeleteAll()
	{
		if (D) { Debug.Log("BaseSaveDataPrefs : DeleteAll"); }
		_paramDict.Clear();
		// The emptied dictionary is packed at once and counts as loaded, so SaveMemory packs what
		// is set after the reset.
		_param = SaveDataSerializer.Serialize(_paramDict);
		isLoaded = true;
	}
	public void DeleteKey(string key) { if (HasKey(key)) { _paramDict.Remove(key); } }
	///****************************************
	/// <summary> ファイルから読み込んだ直後に呼ばれます。推奨仕様ではありませんのでLoad()関数を使います </summary>
	public void OnAfterDeserialize() { Load(); }
	/// <summary> ファイルにシリアライズする直前に呼ばれます。読み込み済みならシリアライズデータ化します。 </summary>
	public void OnBeforeSerialize()
	{
		if (D) { Debug.Log("===BaseSaveDataPrefs : OnBeforeSerialize===	"); }
		SaveMemory();
	}
	/// <summary> シリアライズデータ化 </summary>
	public virtual void SaveMemory()
	{
		if (isLoaded)
		{
			if (D) { Debug.Log("BaseSaveDataPrefs : SaveMemory"); }
			// 計測開始から終了時点までの経過時間を算出
			float totalPlayTime = GetPlayTime();
			// Commits the elapsed interval and restarts the reference at now, so the next save
			// counts only time after this point.
			SetFloat("playtime", totalPlayTime);
			// 次の区間の計測を開始しておく
			_refPlayTime = TimeManager.GetActiveTime();

			_param = SaveDataSerializer.Serialize(_paramDict);
		}
		else
		{
			if (D) { Debug.Log("BaseSaveDataPrefs : SaveMemory - isLoaded is false!"); }
		}
	}
	/// <summary> シリアライズデータから戻す </summary>
	public virtual void Reload()
	{
		if (D) { Debug.Log("BaseSaveDataPrefs : Reload"); }
		if (string.IsNullOrEmpty(_param)) { _paramDict = new Dictionary<string, string>(); /* newしておく */}
		else { _paramDict = SaveDataSerializer.Deserialize<Dictionary<string, string>>(_param); }
		// Resetting the reference here keeps time from before loading out of the total.
		_refPlayTime = TimeManager.GetActiveTime();
	}
	private void Load()
	{
		if (!isLoaded)
		{
			if (D) { Debug.Log("BaseSaveDataPrefs : Load"); }
			isLoaded = true;
			Reload();
		}
		else
		{
			if (D) { Debug.Log("BaseSaveDataPrefs : Load - already loaded"); }
		}
	}
}
