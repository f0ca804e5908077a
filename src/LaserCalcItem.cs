/*
 * Turns a laser RectTransform into a rotated rectangle and relates a player position to it. The
 * constructor must run CalcLaser, CalcNearPoint and CalcInsideLaser in that order, each reading
 * fields the previous one set. CalcNearPoint keeps whichever long edge is nearer the player, with
 * its endpoints and distance, and the two Is methods answer strict-inside and within-width
 * questions from those fields.
 */
using UnityEngine;

public class LaserCalcItem {

	private Vector2 laserDirection; // LaserのDirection
	private Vector2 leftTop;
	private Vector2 leftBottom;
	private Vector2 rightTop;
	private Vector2 rightBottom;
	private Vector2 trueStartPos;
	private Vector2 trueEndPos;
	private Vector2 nearPoint;
	private float distance;
	private Vector2 playerPos;

	private bool m_isInsideLaser;


	public LaserCalcItem(Vector2 _pcPosition, RectTransform _laser)
	{
		playerPos = _pcPosition;

		// Laserの始点を四角にする
		CalcLaser(_laser);
		// 一番近い点と距離
		CalcNearPoint();
		// プレイヤーがレーザーの中にいるか
		CalcInsideLaser();
	}

	public Vector2 GetStartPos()
	{
		return trueStartPos;
	}

	public Vector2 GetEndPos()
	{
		return trueEndPos;
	}

	public Vector2 GetNearPoint()
	{
		return nearPoint;
	}

	public float GetDistance()
	{
		return distance;
	}

	public Vector2 GetDirection()
	{
		return laserDirection;
	}

	// レーザーの４座標
	void CalcLaser(RectTransform laser)
	{
		// 始点
		Vector2 laserStart = laser.position;

		Vector2 areaPos = laserStart;

		// 判定の大きさ(x = length, y = width)
		Vector2 size = Vector2.zero;
		// Rect width is the beam length and height its thickness, each scaled by lossyScale on its
		// own axis.
		size.x = laser.rect.width;
		size.y = laser.rect.height;

		// 大きさにも対応
		size *= laser.transform.lossyScale;

		// レーザーの向きを取得
		float z = laser.transform.eulerAngles.z * Mathf.Deg2Rad;

		// ベクトルの長さを計算
		areaPos.x += size.x * Mathf.Cos(z);
		// areaPos becomes the far end: start plus length along the z rotation.
		areaPos.y += size.x * Mathf.Sin(z);

		// ラインの伸ばす先
		laserDirection = (areaPos - laserStart).normalized;

		// width/2
		float width = size.y / 2;

		// 左上、左下、右上、右下
		// 回転
		Vector2 bentAngle = Quaternion.Euler(0, 0, 90) * laserDirection * width;

		 
		// Corners are the start and end points pushed half the thickness to each side; e.g. start
		// (0,0), length 100, height 10, z 90 give direction (0,1), offset (-5,0), leftTop (5,0),
		// leftBottom (-5,0), rightTop (5,100), rightBottom (-5,100).
		leftTop = laserStart - bentAngle;
		leftBottom = laserStart + bentAngle;
		rightTop = areaPos - bentAngle;
		rightBottom = areaPos + bentAngle;


	}

	Vector2 GetLeftTop()
	{
		return leftTop;
	}

	Vector2 GetLeftBottom()
	{
		return leftBottom;
	}

	Vector2 GetRightTop()
	{
		return rightTop;
	}

	Vector2 GetRightBottom()
	{
		return rightBottom;
	}

	// LaserのLineと一番近い場所を割り出す
	void CalcNearPoint()
	{
		float t = 0;

		Vector2 nearPointLeft = Vector2.zero;
		Vector2 nearPointRight = Vector2.zero;

		Vector2 leftTop = GetLeftTop();
		Vector2 leftBottom = GetLeftBottom();
		Vector2 rightTop = GetRightTop();
		Vector2 rightBottom = GetRightBottom();

		// LaserのLine上でpPosから一番近い場所
		BulletManager.ClosestPtPointSegment(playerPos, leftTop, rightTop, ref t, ref nearPointLeft);
		// Each long edge, top and bottom, gives its own nearest point to the player.
		BulletManager.ClosestPtPointSegment(playerPos, leftBottom, rightBottom, ref t, ref nearPointRight);

		// プレイヤーと近い方を近点にし、そのポイント情報も入れる
		float distLeft = Vector2.Distance(playerPos, nearPointLeft);
		float distRight = Vector2.Distance(playerPos, nearPointRight);
		// On a tie the top edge wins.
		if (distLeft > distRight)
		{
			// 右（下）の点が近い
			nearPoint = nearPointRight;
			trueStartPos = leftBottom;
			trueEndPos = rightBottom;
			distance = distRight;
		}
		else
		{
			// 左（上）の点が近い
			nearPoint = nearPointLeft;
			trueStartPos = leftTop;
			trueEndPos = rightTop;
			distance = distLeft;
		}
	}

	Vector2 SubVector(Vector2 a, Vector2 b)
	{
		return a - b;
	}

	// レーザーの内にはいっているかどうか
	public void CalcInsideLaser()
	{
		Vector2 A = leftTop;
		Vector2 B = leftBottom;
		Vector2 C = rightBottom;
		Vector2 D = rightTop;
		Vector2 P = playerPos;

		Vector2 AB = SubVector(B, A);
		Vector2 AP = SubVector(P, A);

		Vector2 BC = SubVector(C, B);
		Vector2 BP = SubVector(P, B);

		Vector2 CD = SubVector(D, C);
		Vector2 CP = SubVector(P, C);

		Vector2 DA = SubVector(A, D);
		Vector2 DP = SubVector(P, D);

		// Each value is the 2D cross product of an edge, taken around A-B-C-D, with the vector to
		// the player; all four share a sign only strictly inside, so a point on an edge counts as
		// outside.
		double a = AB.x * AP.y - AB.y * AP.x;
		double b = BC.x * BP.y - BC.y * BP.x;
		double c = CD.x * CP.y - CD.y * CP.x;
		double d = DA.x * DP.y - DA.y * DP.x;

		// posが中に入っていればtrue
		if ((a > 0 && b > 0 && c > 0 && d > 0) ||
			(a < 0 && b < 0 && c < 0 && d < 0))
		{
			m_isInsideLaser = true;
			return;
		}
		m_isInsideLaser = false;
	}

	public bool IsInsideLaser()
	{
		return m_isInsideLaser;
	}

	/// <summary>
	/// プレイヤーがレーザーの線状近くにいるかどうか
	/// </summary>
	/// <returns><c>true</c> プレイヤーがレーザーの線状近くにいる <c>false</c> いない </returns>
	public bool IsInsideLaserLine()
	{
		// The sign of this dot picks which end cap is tested.
		float dot = Vector3.Dot(laserDirection, (GetNearPoint() - playerPos).normalized);
		Vector2 dirNormalize;
		float angleSideFirst;
		float angleSideSecond;
		if(dot < 0)
		{
			// 始点側の辺のベクトル
			dirNormalize = (leftTop - leftBottom).normalized;
			angleSideFirst = Vector3.Angle (dirNormalize, playerPos - leftTop);
			angleSideSecond = Vector3.Angle (-dirNormalize, playerPos - leftBottom);
		}
		else
		{
			// 終点側の辺のベクトル
			dirNormalize = (rightTop - rightBottom).normalized;
			angleSideFirst = Vector3.Angle (dirNormalize, playerPos - rightTop);
			angleSideSecond = Vector3.Angle (-dirNormalize, playerPos - rightBottom);
		}

		// より近い角度を入れとこう
		float angle = Mathf.Min ( angleSideFirst, angleSideSecond );

		// PlayerPosが一番近い足から見て90度を超えているかどうか
		if (angle > 90)
		{
			// Both caps run perpendicular to the beam, so both angles exceed 90 only when the
			// player's projection on the cap falls strictly between its corners, within half the
			// thickness of the centre line; e.g. thickness 10 with offset 3 gives true, offset 6
			// false.
			return true;
		}
		return false;
	}
}
