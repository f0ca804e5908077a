/*
 * Loads the assigned CSV, drops comment and blank rows, and builds one T per row; T's constructor
 * reads the row from the static field set just before it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
[DefaultExecutionOrder(-100)]
public class DataBase: MonoBehaviour {

	public TextAsset csvText;
    protected static ArrayList row;

    public void LoadData<T>(TextAsset csvFile, Dictionary<int,T> data) where T : new()
    {
		ArrayList TextList=null;

		CsvReader.NewArray(csvFile,ref TextList);
		CsvReader.DeleteComment(ref TextList);
		CsvReader.DeleteHeadNull(ref TextList);

        for (int i = 0; i < TextList.Count; i++)
        {
			row = TextList[i] as ArrayList;
            // Keyed by the first column; a duplicate id makes Add throw.
            data.Add(CsvReader.Int(row[0]), new T());
        }
    }

	public void LoadData2<T>(TextAsset csvFile, Dictionary<int,T> data) where T : new()
	{
		ArrayList TextList=null;

		CsvReader.NewArray(csvFile,ref TextList);
		CsvReader.DeleteComment(ref TextList);
		CsvReader.DeleteHeadNull(ref TextList);

		for (int i = 0; i < TextList.Count; i++)
		{
			row = TextList[i] as ArrayList;
			// Keyed by row position, starting at 0.
			data.Add(i, new T());
		}
	}
}
