/*
 * Keeps a static running total of unscaled time, advanced each frame by a single persistent
 * instance. It also offers frame-time readings that return zero for long stalls. Frames of three
 * seconds or more are left out entirely, so a long gap between frames doesn't inflate the total.
 * The save data's play-time counting reads this total.
 */
using UnityEngine;

/// <summary> 処理中の時間停止に対応した自作タイマースクリプト unscaledTime と上手く連携します </summary>
[DefaultExecutionOrder(-200)]
public class TimeManager : MonoBehaviour
{
	/// <summary> フレーム時間がこれを超えたらスキップ [s] </summary>
	private static readonly float SKIP_TIME = 3f;

	/// <summary> 有効な経過時間 [s] </summary>
	static float m_unscaledActiveTime = 0f;																		// 経過時間取得用


	//================================================================================
	// シングルトン
	//--------------------------------------------------------------------------------
	public static TimeManager Instance { get; private set; }
	//================================================================================

	//--------------------------------------------------------------------------------
	void Awake()
	{
		// Only the first instance keeps running; a later one removes its own component, so time is
		// never added twice in a frame.
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else
		{
			Destroy(this);
		}
	}
	//--------------------------------------------------------------------------------
	void Update()
	{
		// タイムスケール１でSKIP_TIME[s]以上飛んでたら飛ばす(仮にすべてとする)
		if (Time.unscaledDeltaTime >= SKIP_TIME)
		{
			// Example: a 5 s gap adds nothing, while a 0.016 s frame adds 0.016; a long frame is
			// dropped, not capped at three seconds.
			return;
		}

		//UI用に経過時間を足す
		m_unscaledActiveTime += Time.unscaledDeltaTime;
	}
	//--------------------------------------------------------------------------------
	/// <summary> 経過時間を元にした値 [s] </summary>
	public static float GetActiveTime()
	{
		// Starts at zero on launch and advances only while an instance is updating.
		return unscaledActiveTime;
	}
	//--------------------------------------------------------------------------------


	/// <summary> 経過時間プロパティ </summary>
	public static float unscaledActiveTime
	{
		get
		{
			return m_unscaledActiveTime;
		}
	}

	/// <summary> フレーム時間取得プロパティ </summary>
	public static float unscaledDeltaTime
	{
		get
		{
			// タイムスケール１でSKIP_TIME[s]以上飛んでたら飛ばす
			if (Time.unscaledDeltaTime >= SKIP_TIME)
			{
				// Same threshold as Update, so per-frame motion agrees with what the active total
				// counts.
				return 0;
			}

			return Time.unscaledDeltaTime;
		}
	}

	/// <summary> フレーム時間プロパティ </summary>
	public static float deltaTime
	{
		get
		{
			// タイムスケール１でSKIP_TIME[s]以上飛んでたら飛ばす
			if (Time.deltaTime >= SKIP_TIME)
			{
				// Scaled time, checked against the same threshold.
				return 0;
			}

			return Time.deltaTime;
		}
	}
}
