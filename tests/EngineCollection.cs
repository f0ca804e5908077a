using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// In-process tests share the engine stand-in's static state (Runtime, PlayerPrefs, SaveData's
/// cache, AndroidUtil's paths, the singletons): they run one at a time, with one data folder.
/// </summary>
[CollectionDefinition("Engine")]
public class EngineCollection : ICollectionFixture<EngineCollection.DataFolder>
{
	public class DataFolder
	{
		public DataFolder() { Environment.SetEnvironmentVariable("GAME_DATA_DIR", HostRun.NewDataDir()); }
	}

	/// <summary>A new data folder holding the save the game's own SaveData writes after setup.</summary>
	public static string SavedDataDir(Action<SaveData> setup)
	{
		string file = SaveData.GetSaveFilePath();
		SaveData.Instance.Delete();
		setup(SaveData.Instance);
		SaveData.Instance.Save();
		string save = File.ReadAllText(file);
		SaveData.Instance.Delete();
		string dir = HostRun.NewDataDir();
		string copy = Path.Combine(dir, file.Substring(Application.persistentDataPath.Length).TrimStart('/'));
		Directory.CreateDirectory(Path.GetDirectoryName(copy));
		File.WriteAllText(copy, save);
		return dir;
	}

	/// <summary>A data file under src/, as the scene's TextAsset.</summary>
	public static TextAsset Data(string path) { return new TextAsset(File.ReadAllText(Path.Combine(Resources.Root, "..", path))); }

	/// <summary>Sets a serialized field (private or a base class's), as a scene file does.</summary>
	public static void Set(object target, string field, object value)
	{
		for (Type t = target.GetType(); t != null; t = t.BaseType)
		{
			var f = t.GetField(field, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);
			if (f != null) { f.SetValue(target, value); return; }
		}
		throw new MissingFieldException(field);
	}

	/// <summary>An inactive object holding T, to be wired before it wakes.</summary>
	public static T Inactive<T>(string name) where T : Component
	{
		var go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}
}
