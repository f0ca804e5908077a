/*
 * Per-enemy record held in SaveDataPrefs' dictionary; every field starts at zero or false.
 */
using UnityEngine;
using System;

[Serializable]
public class EnemySaveDataItem
{
	public int maxDamage;
	public int defeatedTurn;
	public int totalDamage;
	public bool isUnlock;
}
