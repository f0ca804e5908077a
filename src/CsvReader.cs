/*
 * Parses CSV text into an ArrayList of rows, each an ArrayList of string fields, and turns field
 * strings into numbers. Loaders call NewArray, then DeleteComment and DeleteHeadNull to drop rows
 * whose first field starts with ';' or is empty, then convert single fields with Int or Float.
 * Ints and Ints2 run the same parser over one field's text, so a quoted field such as "1,2,3"
 * becomes an int array.
 */
using System.IO;
using System.Collections;
using System.Collections.Generic;

//Unityフレンドリーなcsvリーダ
//※追記
//空白はキャストエラーするので、0にします。

using System;
using UnityEngine;
public class CsvReader
{
	/// <summary>
	/// CSVファイルを解析し、結果をArrayList型で返す
	/// </summary>
	/// <returns>CSVファイルの解析結果</returns>
	/// <param name="csvText">解析対象文字列</param>
	public ArrayList CsvToArrayList(string csvText)
	{
		// Removing outer CR/LF stops a trailing newline from adding a final row with one empty
		// field; a \r before inner newlines is dropped later by TrimEnd in unquoted fields.
		csvText = csvText.Trim(new char[] { '\r', '\n' });

		//CSVファイルを解析した結果を格納するための変数を宣言、初期化
		ArrayList csvArray = new ArrayList();
		//解析中の行の解析結果を格納するための変数を宣言、初期化
		ArrayList csvLineArray = new ArrayList();
		//解析対象文字列の文字数を取得
		int csvTextLen = csvText.Length;
		//解析対象文字のインデックスを格納するための変数を宣言、初期化
		int charIndex = 0;
		//走査位置のインデックスを格納するための変数を宣言、初期化
		int j = 0;
		//項目文字列を格納するための変数を宣言、初期化
		string item = string.Empty;

		//文字列の末尾まで繰り返し
		while (true)
		{
			//項目の開始位置のスペース、タブをスキップ
			for (; charIndex < csvTextLen; charIndex++)
			{
				if (!(csvText[charIndex] == ' ' || csvText[charIndex] == '\t'))
				{
					break;
				}
			}
			//ダブルクォートで項目が始まっているかどうか
			if ((charIndex < csvTextLen) && (csvText[charIndex] == '"'))
			{
				//走査位置のインデックスを設定
				j = charIndex;
				//項目文字列に対する処理を終えるまで繰り返し
				while (true)
				{
					//走査位置のインデックスを更新
					j = csvText.IndexOf('"', j + 1);

					//文字列が終わってしまっている場合、不正なCSVファイルなので例外を発生
					if (j < 0)
					{
						throw new ArgumentException("\"が不正");
					}
					//項目から抜ける条件を満たしているかどうか
					if ((j + 1 == csvTextLen) || (csvText[j + 1] != '"'))
					{
						// A quote not followed by another quote closes the field; a doubled quote
						// is an escaped quote, so the scan steps over both.
						break;
					}

					//走査位置のインデックスを更新
					j++;
				}

				//項目文字列を設定
				item = csvText.Substring(charIndex, j - charIndex + 1);
				// Drops the outer quotes and unescapes doubled ones, e.g. "a""b" becomes a"b;
				// anything between the closing quote and the next separator is skipped below.
				item = item.Substring(1, item.Length - 2).Replace("\"\"", "\"");

				//走査位置のインデックスを更新
				j++;

				//項目の終了位置にあるカンマか改行文字まで読み飛ばす
				for (; j < csvTextLen; j++)
				{
					if ((csvText[j] == ',') || (csvText[j] == '\n'))
					{
						break;
					}
				}
			}
			//ダブルクォートで項目が始まっていない場合
			else
			{
				//走査位置のインデックスを設定
				j = charIndex;
				//カンマか改行文字を探す
				for (; j < csvTextLen; j++)
				{
					if ((csvText[j] == ',') || (csvText[j] == '\n'))
					{
						break;
					}
				}

				//項目文字列を設定
				item = csvText.Substring(charIndex, j - charIndex);
				//「項目」の末尾にあるスペース、タブを除去
				item = item.TrimEnd();
			}

			//項目を解析結果配列に格納
			csvLineArray.Add(item);

			//項目の終了位置に改行文字がある場合
			if ((j >= csvTextLen) || (csvText[j] == '\n'))
			{
				//文字数を切らす
				csvLineArray.TrimToSize();

				//解析対象行を解析結果格納用配列に追加
				csvArray.Add(csvLineArray);
				//解析結果格納用配列を解析結果格納用配列の要素数で初期化
				csvLineArray = new ArrayList(csvLineArray.Count);

				//ファイルの末尾に達した場合、解析を終了
				if (j >= csvTextLen)
				{
					break;
				}
			}
			//項目の開始位置を変更
			charIndex = j + 1;
		}

		//文字数を切らす
		csvArray.TrimToSize();

		//解析結果返す
		return csvArray;
	}
	public static  void NewArray(UnityEngine.TextAsset csvFile,ref ArrayList myArrayList)
	{
		CsvReader csvreader = new CsvReader();
		StringReader r = new StringReader(csvFile.text);
		string text=r.ReadToEnd();
		myArrayList =new ArrayList(csvreader.CsvToArrayList(text));
	}
	public static  void NewArray(string text, ref ArrayList myArrayList)
	{
		CsvReader csvreader = new CsvReader();
		StringReader r = new StringReader(text);
		text=r.ReadToEnd();
		myArrayList =new ArrayList(csvreader.CsvToArrayList(text));
	}


	public static void DeleteComment(ref ArrayList myArrayList)
	{
		List<int> deleteIndex = new List<int>();
		for (int i = 0; i < myArrayList.Count; i++)
		{
			ArrayList TextListLine = myArrayList[i] as ArrayList;//＊＊＊一行だけ取ってくる
			if ((TextListLine [0] as string).StartsWith (";"))
			{
				deleteIndex.Add (i);
			}
		}

		// Removing from the highest index down keeps the lower collected indices pointing at the
		// same rows.
		for (int i=deleteIndex.Count-1; i>=0; i--)
        {
			myArrayList.Remove (myArrayList[deleteIndex[i]]);
        }
	}

	public static void DeleteHeadNull(ref ArrayList myArrayList)
	{
		List<int> deleteIndex = new List<int>();
		for (int i = 0; i < myArrayList.Count; i++)
		{
			ArrayList TextListLine = myArrayList[i] as ArrayList;//＊＊＊一行だけ取ってくる
			// Blank lines parse as a single empty field, so this drops them too.
			if ((TextListLine [0] as string) == string.Empty)
			{
				deleteIndex.Add (i);
			}
		}

		for (int i=deleteIndex.Count-1; i>=0; i--)
		{
			myArrayList.Remove (myArrayList[deleteIndex[i]]);
		}
	}

		public static int Int(object a)
		{
		// An empty field gives 0; any other text must parse as an integer or int.Parse throws.
		if ((a as string) != string.Empty)
		{
			return int.Parse (a as string);
		}
		return 0;
		}
	/// <summary>
	/// Reads the field as a CSV line, so "3,5,7" gives {3,5,7}; an empty field gives an empty
	/// array, text with no usable row gives null, and only the first row is used.
	/// </summary>
	public static int[] Ints(object a)
	{
		int[] result=new int[0];
		if ((a as string) != string.Empty)
		{
		ArrayList rows=null;
		NewArray((""+a),ref rows);
		DeleteComment(ref rows);
		DeleteHeadNull(ref rows);
		if (rows.Count == 0)
		{
			return null;
		}
			ArrayList ary = rows [0] as ArrayList;
			result = new int[ary.Count];
			for (int i = 0; i < ary.Count; i++)
			{
				result [i] = int.Parse (ary [i] as string);
			}
		}
		return result;
	}
	/// <summary>
	/// Each item of the field's first row goes through Ints, so nested quoting builds rows: the
	/// text "1,2",3 gives {1,2} and {3}, stored as [[1,2],[3,0]] because short rows are zero-padded
	/// to the widest.
	/// </summary>
	public static int[,] Ints2(object a)
	{
		int[,] result=new int[0,0];
		List<int[]> lines = new List<int[]>();
		if ((a as string) != string.Empty)
		{
			ArrayList rows=null;
			NewArray((""+a),ref rows);
			DeleteComment(ref rows);
			DeleteHeadNull(ref rows);
			if (rows.Count == 0)
			{
				return null;
			}
			int[] tempLine=null;
			ArrayList ary = rows [0] as ArrayList;
			for (int j = 0; j < ary.Count; j++)
			{
				tempLine = Ints(ary[j]);
				lines.Add (tempLine);
			}
		}
		if (lines.Count > 0)
		{
			int width = 0;
			foreach (int[] line in lines) { width = System.Math.Max (width, line.Length); }
			result = new int[lines.Count, width];
			for (int i = 0; i < lines.Count; i++)
			{
				for (int j = 0; j < lines [i].Length; j++)
				{
					result [i, j] = lines [i] [j];
				}
			}
		}
		return result;
	}

	public static float Float(object a)
	{
		if ((a as string) != string.Empty)
		{
			// InvariantCulture makes '.' the decimal separator whatever the device locale.
			return float.Parse (a as string, System.Globalization.CultureInfo.InvariantCulture);
		}
		return 0;
		}
	public static void IntSplit(ref int min,ref int max,object a)
	{
		// A range like "3-8" sets min 3 and max 8; with no '-' both stay unchanged, and "-5"
		// splits to an empty first part, giving min 0 and max 5.
		string[] sp=(a as string).Split(new char[]{ '-' });
		if (sp.Length > 1)
		{
			min = Int (sp [0]);
			max = Int (sp [1]);
		}
	}
}
