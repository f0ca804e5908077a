/*
 * Holds the game's two progress stores and persists them as one encrypted JSON file. Before
 * serialization, each store's own JSON is nested in a string field; after deserialization the
 * stores are rebuilt from those strings, which in turn loads their key/value data. The decrypted
 * JSON is cached in a static string. Instance builds from it on first use, Save refreshes it and
 * writes the encrypted file, and Delete swaps in a fresh default before reloading.
 */
using UnityEngine;
using System;
using System.IO;

[System.Serializable]
public class SaveData : SaveDataSerializer, ISerializationCallbackReceiver
{
	private static bool D;

	private static SaveData _instance;

	/// <summary> セーブデータそのものの記録 </summary>
	[SerializeField] private string _jsonRush;
	[SerializeField] private string _jsonMain;

	[NonSerialized]	public RushSaveDataPrefs rush = new RushSaveDataPrefs();
	[NonSerialized]	public MainSaveDataPrefs main = new MainSaveDataPrefs();

	[SerializeField] private float _version = 1f;

	/// <summary>
	/// Cache of the decrypted JSON; while it is non-empty, GetJson never reads the file again.
	/// </summary>
	private static string _jsonText = string.Empty;
	private static string _saveFileName = "SaveData.dat";

	//--------------------------------------------------------------------------------

	public static SaveData Instance
	{
		get
		{
			if (_instance == null)
			{
				Load();
			}
			return _instance;
		}
	}

	/// <summary> オブジェクトの中身をjsonから再取得 </summary>
	public void Reload()
	{
		// Overwrites this instance from the cached JSON, which re-runs OnAfterDeserialize and
		// replaces rush and main with new objects.
		JsonUtility.FromJsonOverwrite(SaveData.GetJson(), this);
	}
	//--------------------------------------------------------------------------------
	private static void Load()
	{
		if (D) { Debug.Log("SaveData : Load"); }

		_instance = JsonUtility.FromJson<SaveData>(GetJson());
	}
	/// <summary> Jsonを返す メモリに展開してなければ暗号化解除し付加 </summary>
	private static string GetJson()
	{
		if (!string.IsNullOrEmpty(_jsonText))
		{
			return _jsonText;
		}

		string path = SaveData.GetSaveFilePath();

		// With no file yet, the default object's JSON is cached, and nothing reaches disk until
		// Save.
		if (File.Exists(path))
		{
			_jsonText = Encryptor.DecryptString(File.ReadAllText(path));
		}
		else
		{
			// json未作成なら初期化する
			_jsonText = JsonUtility.ToJson(new SaveData());
		}

		return _jsonText;
	}
	//--------------------------------------------------------------------------------

	/// <summary> ファイルにシリアライズする直前に呼ばれます。 </summary>
	public void OnBeforeSerialize()
	{
		if (D) { Debug.Log("SaveData : OnBeforeSerialize"); }

		_jsonRush = JsonUtility.ToJson(rush);
		_jsonMain = JsonUtility.ToJson(main);
	}
	/// <summary> ファイルから読み込んだ直後に呼ばれます。 </summary>
	public void OnAfterDeserialize()
	{
		if (D) { Debug.Log("SaveData : OnAfterDeserialize"); }

		// メインデータ
		rush = JsonUtility.FromJson<RushSaveDataPrefs>(_jsonRush);
		main = JsonUtility.FromJson<MainSaveDataPrefs>(_jsonMain);
	}
	//--------------------------------------------------------------------------------

	/// <summary> 保存、シリアライズデータの変更を反映 </summary>
	public void Save()
	{
		_jsonText = JsonUtility.ToJson(this);
		File.WriteAllText(SaveData.GetSaveFilePath(), Encryptor.EncryptString(_jsonText));
	}

	/// <summary> データ全削除 </summary>
	public void Delete()
	{
		// Resets only the cache and the objects in memory; the file keeps the old data until Save
		// is called.
		_jsonText = JsonUtility.ToJson(new SaveData());
		Reload();
	}
	//--------------------------------------------------------------------------------
	public static string GetSaveFilePath()
	{
		return string.Format("{0}/{1}", GetSaveDirPath(), _saveFileName);
	}

	public static string GetSaveDirPath()
	{
		return AndroidUtil.internalFilesPath;
	}
	//--------------------------------------------------------------------------------
}
