/*
 * A yield instruction that waits waitTime seconds of TimeManager.unscaledActiveTime. The deadline
 * is set on the first poll, not at construction, and is reset once reached, so one instance can be
 * yielded again.
 */
using UnityEngine;

/// <summary>
/// 非アクティブ中でも、ゲーム内時間で計算可能にする。
/// </summary>
public class WaitForSecondsActiveTime : CustomYieldInstruction
{
	public float waitTime { get; set; }
	
	private float m_WaitUntilTime = -1;
	
	public WaitForSecondsActiveTime (float time)
	{
		waitTime = time;
	}
	
	public override bool keepWaiting
	{
		get
		{
			if (m_WaitUntilTime < 0f)
			{
				m_WaitUntilTime = TimeManager.unscaledActiveTime + waitTime;
			}

			var isContinueWaiting = TimeManager.unscaledActiveTime < m_WaitUntilTime;

			if (isContinueWaiting == false) m_WaitUntilTime = -1f;

			return isContinueWaiting;
		}
	}
}
