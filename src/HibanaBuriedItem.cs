/*
 * Classifies a vector against an edge direction: 90° or more between them counts as buried, and
 * either way the stored angle is that angle minus 90.
 */
using UnityEngine;

public class HibanaBuriedItem {

	private bool m_isBuried; // 埋められているかどうか
	private float m_buriedAngle; // 埋められている角度

	public HibanaBuriedItem (Vector2 vec, Vector2 nearSideVec, Vector2 nearPoint, bool isPcPos = false)
	{
		if(isPcPos == true)
		{
			// A position is first turned into the unit direction from nearPoint to it.
			vec = (vec - nearPoint).normalized;
		}
		
		// 弾のベクトルとレーザー線状のベクトル角度を割り出す
		float angle = Vector2.Angle( vec, nearSideVec );

		// 90度以上なら埋められている
		if(angle >= 90f)
		{
			// e.g. 120° stores 30; below 90 the stored value is negative, 60° giving -30.
			m_buriedAngle = angle - 90f;
			m_isBuried = true;
		}
		else
		{
			m_buriedAngle = angle - 90f;
			m_isBuried = false;
		}
	}

	public HibanaBuriedItem (bool isBuried, float angle)
	{
		m_buriedAngle = angle;
		m_isBuried = isBuried;
	}

	/// <summary>
	/// 埋められているかどうか
	/// </summary>
	/// <returns><c>true</c> 埋められている <c>false</c> いない</returns>
	public bool IsBuried()
	{
		return m_isBuried;
	}

	/// <summary>
	/// 埋められている角度
	/// </summary>
	/// <returns>The buried angle.</returns>
	public float GetBuriedAngle()
	{
		return m_buriedAngle;
	}
}
