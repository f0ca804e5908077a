/*
 * Adds named accessors for player-level values on top of the base key/value store: device object
 * id, tutorial flag, retry count and damage total. Each is read with a default when its key is
 * absent.
 */
using UnityEngine;

/// <summary> ハイスコア関連 </summary>
[System.Serializable]
public class MainSaveDataPrefs : BaseSaveDataPrefs
{
	#region	キー名

	// 非シリアライズ
	/// <summary> リトライ回数 </summary>
	private const string KEY_TOTAL_RETRY = "total_retry";

	#endregion

	/// <summary> プレイヤー名（初期値用に特別に直接CSVから取得する） </summary>
	public string GetPlayerName()
	{
		// Not kept in the key/value data; it is read from the BaseText table on every call.
		return BaseText.data[1000].text.GetText();
	}
	/// <summary> プレイヤー名をセット </summary>
	[System.Obsolete("ENABLE_PLAYERNAMEが有効ではないので、SetPlayerName()は使用できません。")]
	public void SetPlayerName(string s)
	{
	}

	/// <summary> 端末プレイヤーID取得 </summary>
	public string GetObjectId()
	{
		// Returns null while no id has been set, so callers can tell an unset id from any stored
		// one.
		return GetString("object_id", null);
	}
	/// <summary> 端末プレイヤーIDセット </summary>
	public void SetObjectId(string s)
	{
		SetString("object_id", s);
	}
	/// <summary> チュートリアルを終えたかどうか </summary>
	public bool IsFinishedTutorial()
	{
		return GetBoolean("is_finished_tutorial", false);
	}
	/// <summary> チュートリアルを終えたらフラグを立てる </summary>
	public void SetFinishedTutorial()
	{
		SetBoolean("is_finished_tutorial", true);
	}

	/// <summary> リトライ回数 View </summary>
	public int totalRetry
	{
		get { return GetInt(KEY_TOTAL_RETRY, 0); }
		set { SetInt(KEY_TOTAL_RETRY, value); }
	}
	/// <summary> ゲーム終了時のダメージ量 Total </summary>
	public int totalDamage
	{
		get { return GetInt(KEY_TOTAL_DAMAGE, 0); }
		set { SetInt(KEY_TOTAL_DAMAGE, value); }
	}
	/// <summary> ゲーム終了時のターン数 Total </summary>
	public int totalTurn { get { return playTurn; } }
	#region キー名
	private const string KEY_TOTAL_DAMAGE		= "total_damage";

	#endregion
	#region キー名
	/* 総プレイ時間 => basedataで実装 */
	/* 総プレイターン数 => basedataで実装 */


	#endregion
}
