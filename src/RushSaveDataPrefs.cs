/*
 * Adds an unlock flag to each inherited enemy record. An id with no record counts as locked, and
 * setting a flag creates the record with zeroed scores.
 */
using System;

/// <summary> 遭遇の記録 </summary>
[Serializable]
public class RushSaveDataPrefs : SaveDataPrefs
{
	/// <summary> 候補に表示されている敵か </summary>
	public bool IsUnlocked(int enemyId)
	{
		if (!_enemyDataDict.ContainsKey(enemyId)) { return false; }
		return _enemyDataDict[enemyId].isUnlock;
	}
	public void SetUnlocked(int enemyId, bool value = true)
	{
		if (!_enemyDataDict.ContainsKey(enemyId))
		{
			_enemyDataDict.Add(enemyId, new EnemySaveDataItem());
		}
		_enemyDataDict[enemyId].isUnlock = value;
	}
}
