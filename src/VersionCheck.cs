/*
 * Fetches a JSON list of published versions, compares its Android entry with the running app
 * version, and reports OK, FAILED, TIMEOUT or ERROR to registered callbacks. StartVersionCheck
 * starts the request coroutine and arms a timer that Update advances in unscaled time. A timeout
 * stops the coroutine, and a finished coroutine clears isRunningCheck so the timer stays silent.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;

/// <summary>
/// JsonUtility maps public fields by name, so the JSON needs the keys iOS and android, each holding
/// an object with a version string.
/// </summary>
[System.Serializable]
public class VersionCheckDistribution
{
	//  JSONをシリアライズするためだけの配布先クラス
	//  種別が多くなったら、配布先のクラスを配置しおいて対象にできると良いと思います
	public VersionDistributionItem iOS;
	public VersionDistributionItem android;
}

[System.Serializable]
public class VersionDistributionItem
{
	// ReSharper disable once InconsistentNaming
	public string version;
}

//  配置用のコールバック定義
public delegate void VersionCheckCallback(VersionCheckCallbackType type);

//  コールバック時の成功状況
public enum VersionCheckCallbackType
{
	//  コールバック：   成功
	OK,
	
	//  コールバック：   最新ではない
	FAILED,
	
	//  コールバック：   タイムアウト
	TIMEOUT,
	
	//  コールバック：   その他異常発生
	ERROR,
}

/// <summary>
/// <para>アップデート情報を確認するクラス</para>
/// <para>アプリインストール時時のバージョンが最新かチェックする。</para>
/// </summary>
public class VersionCheck : MonoBehaviour
{
	private bool D = true;
	private bool V = true;
	private const int MAJOR_VERSION = 0;
	private const int MINOR_VERSION = 1;
	private const int REVISION_VERSION = 2;
	private float timeoutCnt = 0;
	private bool isRunningCheck;
	
	private float timeout = 5;
	Coroutine checkProcess = null;
	private VersionDistributionItem distItem = null;

	private VersionCheckCallback onVersionCallback = null;

	/// <summary>
	/// Version文字列からMajor,Minor,Rebisionの番号を配列として返す
	/// </summary>
	/// <param name="ver"></param>
	/// <returns></returns>
	private int[] SplitVersion(string ver)
	{
		// Splits on dots and parses up to three parts; missing or non-numeric parts stay 0. For
		// example "1.2" gives [1,2,0] and "1.x.3" gives [1,0,3], and any extra parts are ignored.
		int[] intArray = new int[3];
		
		string[] strArray = ver.Split('.');
		for(int i = 0, verNum = Mathf.Min(strArray.Length, 3); i < verNum; i++)
		{
			try
			{
				intArray[i] = int.Parse(strArray[i]);
			}catch (FormatException)
			{
				intArray[i] = 0;
			}
		}
		return intArray;
	}

	/// <summary>
	/// 自分のバージョンがサーバー上の最新バージョン以上か否かを返す
	/// </summary>
	/// <param name="sver"></param>
	/// <returns></returns>
	private bool IsNewestVersion(string sver)
	{
		
		int[] sverArray = SplitVersion(sver);
		int[] myverArray = SplitVersion(Application.version);
		// A higher major wins outright. With equal majors, minor×65536 + revision is compared, so
		// minor outranks revision as long as revision stays under 65536. App 1.2.3 against 1.2.10
		// gives 131075 < 131082, so the result is false.
		if (myverArray[MAJOR_VERSION] > sverArray[MAJOR_VERSION])
			return true;
		if (myverArray[MAJOR_VERSION] == sverArray[MAJOR_VERSION])
		{
			int myver = myverArray[MINOR_VERSION] << 16;
			myver += myverArray[REVISION_VERSION];
			int ver = sverArray[MINOR_VERSION] << 16;
			ver += sverArray[REVISION_VERSION];
			if (myver >= ver)
				return true;
		}
		return false;
	}

	// Update is called once per frame
	private void Update () {
		// Frames lasting a second or more are ignored, so a pause or an app suspension does not
		// count toward the timeout.
		if(Time.unscaledDeltaTime >= 1f) return;
		if (isRunningCheck)
		{
			// The limit is checked before this frame's time is added, so TIMEOUT fires on the
			// first frame after 5 s of unscaled time have built up.
			if (timeoutCnt >= timeout)
			{
				StopVersionCheck();
				if (onVersionCallback != null)
					onVersionCallback(VersionCheckCallbackType.TIMEOUT);
			}

			timeoutCnt += Time.unscaledDeltaTime;
		}
	}
    /// <summary>
    /// 外部コードから、バージョンチェック開始を呼び出す
    /// </summary>
    public void StartVersionCheck()
    {
    	// StartCoroutine runs the coroutine up to its first yield, the web request, before
    	// returning, so the flags set next are in place before any result arrives.
    	checkProcess = StartCoroutine(CheckVersion());
    	timeoutCnt = 0;
				isRunningCheck = true;
    }

	/// <summary>
	/// バージョンチェック終了。外部コードから呼び出す。
	/// </summary>
	public void StopVersionCheck()
	{
		if (checkProcess != null && isRunningCheck)
		{
			StopCoroutine(checkProcess);
		}

		isRunningCheck = false;
	}

    //  webserver & webgl ビルドの差を気にせずつかえる中身のDataが読み込めるメソッド
    IEnumerator CheckVersion()
    {
      //  本処理
      string jsonurl = BaseParam.Instance.GetString("VERSION_CHECK_URL");
      var request = UnityWebRequest.Get(jsonurl);
      distItem = null;

      yield return request.SendWebRequest();

      // On a network or HTTP error nothing is parsed and distItem stays null.
      if (request.isNetworkError || request.isHttpError)
      {
        if (D) Debug.Log("VersionCheck.CheckVersion -> " + request.error);
       }
      else
      {
    	  // 成功
        if (D) Debug.Log("VersionCheck.CheckVersion -> " + request.downloadHandler.text);
        string json = request.downloadHandler.text;
        try
        {
          VersionCheckDistribution vcd = JsonUtility.FromJson<VersionCheckDistribution>(json);
          if (V) Debug.LogWarning("iOS Version -> " + vcd.iOS.version);
          // Only the Android entry is compared; the iOS entry is just logged.
          distItem = vcd.android;
        }
        catch (Exception e)
        {
          // A body that isn't the version JSON leaves distItem null, which reports ERROR.
          if (D) Debug.Log("VersionCheck.CheckVersion -> " + e.Message);
        }
	  }
	  
	  if (distItem != null)
	  {
		  var isNewest = IsNewestVersion(distItem.version);
		  // FAILED means the app's version is lower than the published one; an equal or higher
		  // version reports OK.
		  if (!isNewest)
		  {
			  if (V) Debug.LogWarning("VersionCheck.CheckVersion You're not running the newest application version.");
			  if (onVersionCallback != null)
			  {
				  onVersionCallback(VersionCheckCallbackType.FAILED);
				  isRunningCheck = false;
				  yield break;
			  }
			  
		  }
		  else
		  {
			  if (onVersionCallback != null)
			  {
				  onVersionCallback(VersionCheckCallbackType.OK);
				  isRunningCheck = false;
				  yield break;
			  }
		  }
	  }

	  // Reached when no version was obtained, or when no callback is registered, in which case
	  // nothing is reported.
	  if (onVersionCallback != null)
	  {
		  if (V) Debug.LogWarning("VersionCheck.CheckVersion Error!");
		  onVersionCallback(VersionCheckCallbackType.ERROR);
	  }
	  isRunningCheck = false;
    }


	/// <summary>
	/// バージョンチェック終了門　を登録する。
	/// </summary>
	/// <param name="action"></param>
	public void RegisterVersionCallback(VersionCheckCallback action)
	{
		if (onVersionCallback == null)
		{
			onVersionCallback += action;
			return;
		}
		
		bool isFind = false;
		System.Delegate[] delegates = onVersionCallback.GetInvocationList();
		foreach (var dg in delegates)
		{
			if (dg.Equals(action))
			{
				if (D) Debug.Log("Warning : Exist callback");
				isFind = true;
				break;
			}
		}
		
		if (!isFind)
			onVersionCallback += action;
	}
	
	/// <summary>
	/// バージョンチェック終了　の通達を受けるコールバックを偕除する。
	/// </summary>
	/// <param name="action"></param>
	public void UnRegisterVersionCallback(VersionCheckCallback action)
	{
		if (onVersionCallback == null)
			return;

		System.Delegate[] delegates = onVersionCallback.GetInvocationList();
		foreach (var dg in delegates)
		{
			if (dg.Equals(action))
			{
				onVersionCallback -= action;
				if (D) Debug.Log("remove delegate.");
				break;
			}
		}
	}
}
