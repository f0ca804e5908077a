/*
 * Fills a static id-keyed text table from the CSV on Awake; each Data reads the row that LoadData
 * sets just before constructing it.
 */
using UnityEngine;
using System.Collections.Generic;

[DefaultExecutionOrder(-100)]
public class BaseText : DataBase
{
	public static Dictionary<int, Data> data = new Dictionary<int, Data>();

	public class Data
	{
		public int id;
		public TextLocalize text = new TextLocalize();
		public Data()
		{
			id = CsvReader.Int(row[0]);
			int languageCount = System.Enum.GetNames(typeof(MyTextLanguage)).Length;
			for (int n = 0; n < languageCount; n++)
			{
				// Column n+1 feeds language n; backslash-n pairs become real newlines.
				text.settingLanguage [n].text =("" + row [n + 1]).Replace("\\n", "\n");
			}
		}
	}

    //csvを読んで、初期化
    void Awake()
	{
		data = new Dictionary<int, Data>();
		LoadData<Data>(csvText, data);
print("csvTextLoaded "+data.Count);
	}
	void OnEnable()
	{
	}
}
