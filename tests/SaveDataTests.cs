/*
 * Covers SaveData's persistence and the record rules of its parts. Saving writes an encrypted
 * file, Restart clears the static cache so Instance is built again from that file, and Delete
 * resets the records. Tests in the Engine collection share this static instance, so the tests that
 * touch it begin with Delete.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class SaveDataTests
{
	/// <summary>Forgets the cached JSON and instance, as a new start of the game does.</summary>
	static void Restart()
	{
		// Both fields are private statics, so reflection sets them: the string field gets "" and
		// the instance field gets null.
		foreach (string f in new[] { "_jsonText", "_instance" })
			typeof(SaveData).GetField(f, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, f == "_jsonText" ? "" : null);
	}

	[Fact]
	public void SaveWritesAnEncryptedFileThatAFreshStartReadsBackAndDeleteResets()
	{
		SaveData.Instance.Delete();
		SaveData.Instance.rush.SetDefeatTurn(1, 4);
		SaveData.Instance.rush.SetMaxDamage(1, 250);
		SaveData.Instance.rush.SetUnlocked(2);
		SaveData.Instance.main.totalRetry = 3;
		SaveData.Instance.main.SetFinishedTutorial();
		SaveData.Instance.Save();

		string file = File.ReadAllText(SaveData.GetSaveFilePath());
		// The key name is absent from the raw file and present after Encryptor.DecryptString, so
		// the save is not written as plain JSON.
		Assert.DoesNotContain("_jsonRush", file);
		Assert.Contains("_jsonRush", Encryptor.DecryptString(file));

		Restart();
		var save = SaveData.Instance;
		Assert.Equal(4, save.rush.GetDefeatTurn(1));
		Assert.Equal(250, save.rush.GetMaxDamage(1));
		Assert.True(save.rush.IsUnlocked(2));
		Assert.False(save.rush.IsUnlocked(3));
		Assert.Equal(3, save.main.totalRetry);
		Assert.True(save.main.IsFinishedTutorial());

		save.Delete();
		Assert.Equal(0, SaveData.Instance.rush.GetDefeatTurn(1));
		Assert.False(SaveData.Instance.rush.IsUnlocked(2));
		Assert.Equal(0, SaveData.Instance.main.totalRetry);

		// What is set after DeleteAll is saved too.
		SaveData.Instance.rush.DeleteAll();
		SaveData.Instance.main.DeleteAll();
		SaveData.Instance.rush.SetDefeatTurn(2, 6);
		SaveData.Instance.main.totalRetry = 5;
		SaveData.Instance.Save();
		Restart();
		Assert.Equal(6, SaveData.Instance.rush.GetDefeatTurn(2));
		Assert.Equal(5, SaveData.Instance.main.totalRetry);
	}

	[Fact]
	public void TheBinderRefusesATypeItDoesNotList()
	{
		var ms = new MemoryStream();
		new BinaryFormatter().Serialize(ms, new Hashtable { { "playtime", "1" } });
		string json = "{\"_param\":\"" + Convert.ToBase64String(ms.ToArray()) + "\"}";
		// The payload is a BinaryFormatter Hashtable in base64 under _param. Reading it is
		// expected to throw SerializationException instead of building the prefs.
		Assert.Throws<SerializationException>(() => JsonUtility.FromJson<MainSaveDataPrefs>(json));
	}

	[Fact]
	public void RecordsKeepTheBetterValueUnlessForcedAndSumOverEnemies()
	{
		var rush = new RushSaveDataPrefs();
		rush.SetDefeatTurn(1, 5);
		rush.SetDefeatTurn(1, 8);
		Assert.Equal(5, rush.GetDefeatTurn(1));
		rush.SetDefeatTurn(1, 3);
		// Defeat turns keep the lower value: 8 after 5 is ignored, 3 replaces it, and force true
		// stores the higher 9.
		Assert.Equal(3, rush.GetDefeatTurn(1));
		rush.SetDefeatTurn(1, 9, true);
		Assert.Equal(9, rush.GetDefeatTurn(1));

		rush.SetMaxDamage(1, 500);
		rush.SetMaxDamage(1, 300);
		Assert.Equal(500, rush.GetMaxDamage(1));
		rush.SetMaxDamage(2, 300);
		// Max damage keeps the higher value, and the total sums the enemies: 500 + 300 = 800.
		Assert.Equal(800, rush.GetMaxDamageAll());

		rush.SetUnlocked(3);
		Assert.True(rush.IsUnlocked(3));
		Assert.False(rush.IsDefeated(3));
		// Only enemy 1 has a defeat turn, and the result is 1 rather than its turn of 9. Unlocking
		// enemy 3 does not mark it defeated.
		Assert.Equal(1, rush.GetDefeatTurnAll());
	}

	[Fact]
	public void TypedGettersFallBackToTheDefaultAndPlayTimeCountsOnlyWhileCounting()
	{
		var prefs = new MainSaveDataPrefs();
		prefs.SetString("n", "abc");
		// "abc" parses as neither an int nor a float, so each getter returns the default it is
		// given.
		Assert.Equal(7, prefs.GetInt("n", 7));
		Assert.Equal(1.5f, prefs.GetFloat("n", 1.5f));
		Assert.True(prefs.GetBoolean("missing", true));
		Assert.Null(prefs.GetObjectId());

		Runtime.Reset();
		new GameObject("TimeManager").AddComponent<TimeManager>();
		Runtime.Run(1);
		Assert.Equal(0f, prefs.GetPlayTime());
		prefs.StartCountPlayTime();
		Runtime.Run(2);
		prefs.StopCountPlayTime();
		Runtime.Run(1);
		// TimeManager supplies the clock. Only the 2 s between StartCountPlayTime and
		// StopCountPlayTime are counted, not the 1 s before or the 1 s after.
		Assert.InRange(prefs.GetPlayTime(), 1.99f, 2.01f);
	}
}
