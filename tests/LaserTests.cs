/*
 * Checks the laser geometry used for hits. LaserCalcItem measures a point against a rotated,
 * parent-scaled RectTransform, and HibanaBuriedItem reports burying and its angle. BulletManager
 * sets each laser's rotation, and ClosestPtPointSegment projects a point onto a segment with
 * clamping.
 */
using UnityEngine;
using Xunit;

/// <summary>The laser hit test over the engine's RectTransform maths: position, rect, rotation and parent scale.</summary>
[Collection("Engine")]
public class LaserTests
{
	[Fact]
	public void LaserCalcItemFindsInsideNearestPointAndDistance()
	{
		Runtime.Reset();
		var parent = new GameObject("Field", typeof(RectTransform));
		// The parent's scale of 2 doubles the laser's 100 × 10 size and its offset of 10, giving
		// the 200 × 20 rect starting at (20,0) described below.
		parent.transform.localScale = new Vector3(2, 2, 1);
		var laser = (RectTransform)new GameObject("Laser", typeof(RectTransform)).transform;
		laser.SetParent(parent.transform, false);
		laser.pivot = new Vector2(0, 0.5f);
		laser.sizeDelta = new Vector2(100, 10);
		laser.anchoredPosition = new Vector2(10, 0);
		laser.rotation = Quaternion.Euler(0, 0, 90);

		// From (20,0) upwards 200 long and 20 wide: x from 10 to 30, y from 0 to 200.
		var inside = new LaserCalcItem(new Vector2(25, 100), laser);
		Assert.True(inside.IsInsideLaser());
		// At (25,100) the nearest edge is x = 30, so the near point is (30,100) and the distance
		// is 5.
		Assert.InRange(Vector2.Distance(new Vector2(30, 100), inside.GetNearPoint()), 0f, 0.001f);
		Assert.Equal(5f, inside.GetDistance(), 3);
		Assert.InRange(Vector2.Distance(new Vector2(0, 1), inside.GetDirection()), 0f, 0.001f);

		var outside = new LaserCalcItem(new Vector2(-10, 50), laser);
		Assert.False(outside.IsInsideLaser());
		// (-10,50) lies left of the x = 10 side: the near point is (10,50), the distance is 20,
		// and (10,0) is the lower end of that side.
		Assert.InRange(Vector2.Distance(new Vector2(10, 50), outside.GetNearPoint()), 0f, 0.001f);
		Assert.Equal(20f, outside.GetDistance(), 3);
		Assert.InRange(Vector2.Distance(new Vector2(10, 0), outside.GetStartPos()), 0f, 0.001f);

		// y = 230 is past the 200 length, so the point is outside even though x = 20 is within the
		// width.
		Assert.False(new LaserCalcItem(new Vector2(20, 230), laser).IsInsideLaser());
	}

	[Fact]
	public void HibanaIsBuriedFromNinetyDegrees()
	{
		var buried = new HibanaBuriedItem(new Vector2(0, 5), new Vector2(0, 1), new Vector2(0, 10), true);
		Assert.True(buried.IsBuried());
		Assert.Equal(90f, buried.GetBuriedAngle(), 3);
		var free = new HibanaBuriedItem(new Vector2(1, 1), new Vector2(1, 0), Vector2.zero);
		Assert.False(free.IsBuried());
		Assert.Equal(-45f, free.GetBuriedAngle(), 3);
	}

	[Fact]
	public void BulletCreate2FiresVerticallyWhereverBulletCreateAimedBefore()
	{
		Runtime.Reset();
		var field = new GameObject("BattleField", typeof(RectTransform));
		((RectTransform)field.transform).sizeDelta = new Vector2(260, 150);
		var laser = new GameObject("Laser", typeof(RectTransform), typeof(LaserManager));
		laser.transform.SetParent(field.transform, false);
		laser.SetActive(false);
		var bullets = new GameObject("Battle").AddComponent<BulletManager>();
		bullets.pc = new GameObject("PC", typeof(RectTransform));
		bullets.laser = laser;
		bullets.moverect = (RectTransform)field.transform;

		bullets.BulletCreate(0, 0, 2);
		Assert.Equal(0f, bullets.lasers[0].transform.eulerAngles.z, 3);
		bullets.BulletCreate2(0, 100, 1, 0, 0);
		// The second laser's angle is expected to be 270 even though the first was left at 0.
		Assert.Equal(270f, bullets.lasers[1].transform.eulerAngles.z, 3);
	}

	[Fact]
	public void ClosestPtPointSegmentClampsToTheEnds()
	{
		float t = 0;
		Vector2 d = Vector2.zero;
		// Worked: (3,5) projects onto (0,0)–(10,0) at t = 3 / 10 = 0.3, giving point (3,0). (−3,5)
		// gives −0.3, clamped to 0 at the start. (13,5) gives 1.3, clamped to 1 at (10,0).
		BulletManager.ClosestPtPointSegment(new Vector2(3, 5), Vector2.zero, new Vector2(10, 0), ref t, ref d);
		Assert.Equal(0.3f, t, 4);
		Assert.Equal(new Vector2(3, 0), d);
		BulletManager.ClosestPtPointSegment(new Vector2(-3, 5), Vector2.zero, new Vector2(10, 0), ref t, ref d);
		Assert.Equal(0f, t);
		Assert.Equal(Vector2.zero, d);
		BulletManager.ClosestPtPointSegment(new Vector2(13, 5), Vector2.zero, new Vector2(10, 0), ref t, ref d);
		Assert.Equal(1f, t);
		Assert.Equal(new Vector2(10, 0), d);
	}
}
