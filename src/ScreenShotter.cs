/*
 * Captures the screen into a texture and writes it as PNG to the cache path. CreateCoroutine has
 * to finish before Save. It clears the saved flag, so the next Save encodes and writes the new
 * capture, and later Saves only return the path.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public static class ScreenShotter
{
	private readonly static bool D = true;
	private const string filename = "screenshot.png";

	private static Texture2D texRaw;
	private static bool isSaveAfterCreated;

	/// <summary> コルーチンから呼び出すこと </summary>
	public static IEnumerator CreateCoroutine(bool isNoWait = false)
	{
		isSaveAfterCreated = false;

		// すべての処理が終わったあとで行う
		if (!isNoWait) { yield return new WaitForEndOfFrame(); }

		// スクリーンショット
		int width = Screen.width;
		int height = Screen.height;

		if (D) { Debug.Log("スクリーンショット=>width : " + width + " , height : " + height); }

		// Unless isNoWait is set, the wait for end of frame comes first, so ReadPixels copies the
		// finished frame at full screen size.
		texRaw = new Texture2D(width, height, TextureFormat.RGB24, false);
		texRaw.ReadPixels(new Rect(0, 0, width, height), 0, 0);
		texRaw.Apply();
	}
	/// <summary> スクリーンショットを外部ストレージに保存 </summary>
	public static string Save()
	{
		if (isSaveAfterCreated)
		{
			if (D) { Debug.Log("スクリーンショットは作成済み=>Save Path : " + GetSavePath()); }
			return GetSavePath();
		}

		if (texRaw == null)
		{
			if (D) { Debug.Log("スクリーンショットはテクスチャが存在しないのでスキップ"); }
			return null;
		}

		RenderTexture rt = new RenderTexture(Screen.width, Screen.height, 24);
		RenderTexture.active = rt;
		
		string path = GetSavePath();

		// PNGに変換
		byte[] bytes = texRaw.EncodeToPNG();

		// The texture isn't needed after encoding; a repeat Save is answered by the
		// isSaveAfterCreated check instead.
		UnityEngine.Object.Destroy(texRaw);
		RenderTexture.active = null;
		UnityEngine.Object.Destroy(rt);

		if (D) { Debug.Log("=== スクリーンショット保存=>Save Path : " + path); }

		// 保存
		FileStream fileStream = null;
		try
		{
			fileStream = new FileStream(path, FileMode.Create, FileAccess.Write);

			// 書き込み
			fileStream.Write(bytes, 0, bytes.Length);
			// Set only after the write succeeds; on an exception the catch returns null and the
			// flag stays false.
			isSaveAfterCreated = true;

			if (D) { Debug.Log("失敗ファイル画像：書き込み完了"); }
		}
		catch (Exception) { return null; }
		finally { if (fileStream != null) { fileStream.Close(); } }

		return path;
	}
	public static string GetSavePath()
	{
		string folderPath = AndroidUtil.internalCachePath;
		return string.Format("{0}/{1}", folderPath, filename);
	}
}
