/*
 * Extends the key/value store with a dictionary of per-enemy records, kept in its own serialized
 * string next to the base one. Reload, DeleteAll and SaveMemory each handle the enemy dictionary
 * and call the base class for the key/value data. Getters return 0 for an unknown id, and setters
 * first create a blank record. Without force, the max-damage and defeat-turn setters keep an
 * existing record that is better.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
/// <summary> 単純な数値情報の記録 ハイスコア含む </summary>
public class SaveDataPrefs : BaseSaveDataPrefs
{
	[NonSerialized] protected Dictionary<int, EnemySaveDataItem> _enemyDataDict = new Dictionary<int, EnemySaveDataItem>();
	#region シリアライズ
#pragma warning disable
	[SerializeField] private string _enemyData;
#pragma warning restore
	#endregion

	// シリアライズ関連
	public override void Reload()
	{
		base.Reload();

		// With empty _enemyData the current dictionary is kept, so records already in memory
		// survive a reload.
		if (!string.IsNullOrEmpty(_enemyData))
		{
			_enemyDataDict = SaveDataSerializer.Deserialize<Dictionary<int, EnemySaveDataItem>>(_enemyData);
		}
	}
	public override void DeleteAll()
	{
		base.DeleteAll();

		_enemyDataDict = new Dictionary<int, EnemySaveDataItem>();
		_enemyData = SaveDataSerializer.Serialize(_enemyDataDict);
	}
	public override void SaveMemory()
	{
		if (!isLoaded) { return; }

		// An empty dictionary isn't packed; DeleteAll is what writes the empty form.
		if (0 < _enemyDataDict.Count)
		{
			_enemyData = SaveDataSerializer.Serialize(_enemyDataDict);
		}

		// The base call comes after _enemyData is packed, and the base checks isLoaded again on
		// its own.
		base.SaveMemory();
	}

	/// <summary> 指定idの敵を討伐済みか </summary>
	public bool IsDefeated(int enemyId)
	{
		if(_enemyDataDict.ContainsKey(enemyId) && 0 < _enemyDataDict[enemyId].defeatedTurn)
		{
			return true;
		}
		return false;
	}
	//********************************************************************************
	/* スコアの取得 no Key or < 0  0 */
	/// <summary> 最大ダメージの取得 </summary>
	public int GetMaxDamageAll()
	{
		// Sums each enemy's best single hit, e.g. records of 300 and 500 give 800.
		int result = 0;
		foreach (KeyValuePair<int, EnemySaveDataItem> set in _enemyDataDict)
		{
			result += set.Value.maxDamage;
		}
		return result;
	}
	/// <summary> 合計ダメージの取得 </summary>
	public int GetTotalDamageAll()
	{
		int result = 0;
		foreach (KeyValuePair<int, EnemySaveDataItem> set in _enemyDataDict)
		{
			result += set.Value.totalDamage;
		}
		return result;
	}
	/// <summary> 討滅数の取得 </summary>
	public int GetDefeatTurnAll()
	{
		int result = 0;
		foreach (KeyValuePair<int, EnemySaveDataItem> set in _enemyDataDict)
		{
			// Only a positive defeat turn counts, so a record holding turn 0 stays undefeated.
			if(0 < set.Value.defeatedTurn) { result++; }
		}
		return result;
	}
	/// <summary> 最大ダメージの取得 </summary>
	public int GetMaxDamage(int enemyId)
	{
		if (_enemyDataDict.ContainsKey(enemyId)) { return _enemyDataDict[enemyId].maxDamage; }
		return 0;
	}
	/// <summary> 合計ダメージの取得 </summary>
	public int GetTotalDamage(int enemyId)
	{
		if (_enemyDataDict.ContainsKey(enemyId)) { return _enemyDataDict[enemyId].totalDamage; }
		return 0;
	}
	/// <summary> 討滅ターンの取得 </summary>
	public int GetDefeatTurn(int enemyId)
	{
		if (_enemyDataDict.ContainsKey(enemyId)) { return _enemyDataDict[enemyId].defeatedTurn; }
		return 0;
	}
	//********************************************************************************
	public void SetMaxDamage(int enemyId, int value, bool force = false)
	{
		if (!_enemyDataDict.ContainsKey(enemyId))
		{
			_enemyDataDict.Add(enemyId, new EnemySaveDataItem());
		}
		if (!force)
		{
			var exist = GetMaxDamage(enemyId);
			// Example: stored 500 and new 300 keeps 500, while new 700 replaces it; a stored 0 is
			// always replaced, so a first record is accepted.
			if (0 < exist && exist > value) { return; } // 記録値より小さい
		}
		_enemyDataDict[enemyId].maxDamage = value;
	}

	public void SetDefeatTurn(int enemyId, int value, bool force = false)
	{
		if (!_enemyDataDict.ContainsKey(enemyId))
		{
			_enemyDataDict.Add(enemyId, new EnemySaveDataItem());
		}
		if (!force)
		{
			var exist = GetDefeatTurn(enemyId);
			// A lower turn is better: stored 5 and new 8 keeps 5, new 3 replaces it, and a stored
			// 0 counts as no record.
			if (0 < exist && exist < value) { return; }
		}
		_enemyDataDict[enemyId].defeatedTurn = value;
	}

	public void SetTotalDamage(int enemyId, int value, bool force = false)
	{
		if (!_enemyDataDict.ContainsKey(enemyId))
		{
			_enemyDataDict.Add(enemyId, new EnemySaveDataItem());
		}
		if (!force)
		{
			var exist = GetTotalDamage(enemyId);
			if (0 < exist && exist > value) { return; }
		}
		_enemyDataDict[enemyId].totalDamage = value;
	}
}
