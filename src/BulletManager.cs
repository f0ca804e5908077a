/*
 * Spawns laser bullets by cloning the `laser` template and keeps every clone in `lasers`.
 * BulletCreate places a clone on one edge of the `moverect` rectangle in world space and aims it
 * either straight inward or at the player object `pc`. BulletCreate2 places a clone on a row of
 * evenly spaced slots at a fixed anchored height. Update drops destroyed entries from the list
 * unless BattleManager.isDeath is set. AllDelete and ReStart walk the same list to destroy clones
 * or resume stopped ones through their LaserManager.
 */
using UnityEngine;
using System.Collections.Generic;

public class BulletManager : MonoBehaviour
{
    public GameObject pc;
    public GameObject laser;
    public RectTransform moverect;

    /// <summary>
    /// Destroyed clones stay in this list and compare equal to null until Update removes them.
    /// </summary>
    public List<GameObject> lasers = new List<GameObject>();
    
    void Start()
    {
        Vector3[] wcs = new Vector3[4];
        moverect.GetWorldCorners(wcs);
    }

    void Update()
    {
        if(BattleManager.isDeath) return;
        // Walks backwards so that removing index n does not shift an unvisited element into it.
        for(int n = lasers.Count - 1; 0 <= n; n--)
        {
            if(lasers[n] == null){
                lasers.Remove(lasers[n]);
                print("lasers.Remove");
            }
        }
    }

    /// <summary>
    /// 現在ある弾を全部消す。
    /// </summary>
    public void AllDelete()
    {
        // Destroy takes effect later, so the entries stay in the list and are pruned by Update
        // once they read as null.
        for(int n = lasers.Count - 1; 0 <= n; n--)
        {
            if(lasers[n] != null)
                Destroy(lasers[n]);
        }
    }

    float cnt = 0;
    Vector2 movedir;
    /// <summary>
    /// レーザーの増加開始・再開。
    /// </summary>
    public void ReStart()
    {
        for(int n = lasers.Count - 1; 0 <= n; n--)
        {
            // Each clone is assumed to carry a LaserManager; only those reporting isStoping are
            // told to restart.
            if(lasers[n] != null && lasers[n].GetComponent<LaserManager>().isStoping)
            {
                lasers[n].GetComponent<LaserManager>().ReStart();
            }
        }
    }

    /// <summary>
    /// 弾を生成。
    /// </summary>
    public void BulletCreate(int type = 0, int sideDir = 0, int sidePos = 0, int sidePosAdd = 0, int bulletDir = 0, int bulletDirAdd = 0, float sprate = 1, int weight = 0, int length = 0)
    {
        // The integer Random.Range excludes its upper bound, so 4 becomes an edge index from 0 to
        // 3.
        if(sideDir == 4 /*Random*/) sideDir = Random.Range(0, 4);

        Vector3[] wcs = new Vector3[4];
        // GetWorldCorners yields bottom-left, top-left, top-right, bottom-right, so sideDir 0 is
        // the left edge, 1 the top, 2 the right and 3 the bottom; the modulo wraps edge 3 back to
        // corner 0.
        moverect.GetWorldCorners(wcs);

        //追加位置決め
        Vector2 v1 = Vector2.zero;
        Vector2 v2 = Vector2.zero;
        v1 = wcs[sideDir];
        v2 = wcs[(sideDir + 1) % 4];
        Vector2 createpos = Vector2.zero;
        // sidePos 0 takes the edge point nearest the player, 1 a random point on the edge and 2
        // the edge's first corner; any other value keeps the world origin. The result is then
        // shifted by sidePosAdd units along the edge.
        switch(sidePos)
        {
        case 0:
            float t0 = 0;
            ClosestPtPointSegment(pc.transform.position, v1, v2, ref t0, ref createpos);
            break;
        case 1:
            createpos = v1 + Random.Range(0f, 1f) * (v2 - v1);
            break;
        case 2:
            createpos = v1;
            break;
        }
        //生成位置確定
            createpos = createpos + (v2 - v1).normalized * sidePosAdd;

        //移動方向決め
        switch(bulletDir)
        {
        // The cross product with forward gives the inward normal of the edge: on the left edge v2
        // - v1 points up, and Cross((0,h,0),(0,0,1)) = (h,0,0) points right. Any other bulletDir
        // keeps movedir from the previous call.
        case 0: movedir = Vector3.Cross(v2 - v1, Vector3.forward).normalized;break;
        case 1: movedir = ((Vector2)pc.transform.position - createpos).normalized;break;
        }

        GameObject bullet = Instantiate(laser, laser.transform.parent);
        bullet.GetComponent<LaserManager>().sprate = sprate;
        bullet.GetComponent<LaserManager>().SetDate(weight, length);
        bullet.transform.position = createpos;
        // Vector2.Angle is unsigned (0 to 180), so the sign comes from movedir.y. For a
        // straight-down direction, (0,-1) gives 90 and a rotation of -90. bulletDirAdd is added
        // before the sign flip, so it turns the opposite way for downward shots.
        float angle = Vector2.Angle(new Vector2(1.0f, 0.0f), movedir) + bulletDirAdd;
        if(movedir.y > 0.0f)
            bullet.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
        else
            bullet.transform.rotation = Quaternion.Euler(0.0f, 0.0f, -angle);
        bullet.SetActive(true);
        // Index 0 puts the clone first among its siblings, so it is drawn behind them in a UI
        // hierarchy.
        bullet.transform.SetSiblingIndex(0);

        lasers.Add(bullet);
    }

    /// <summary>
    /// 弾を生成。下から上にのみ
    /// </summary>
    public void BulletCreate2(float left, float right, int max, int order, int isPC, float sprate = 1, int weight = 0, int length = 0)
    {
        // left and right are percentages of a 260-unit width: 20 and 80 give l = 52 and r = 208.
        // With isPC set, the same span is re-centred on the player's anchored x plus half the
        // width, so a player at x = 0 keeps 52..208.
        float mw = 260f;
        float rw = mw / 100;
        float l = left * rw;
        float r = right * rw;
        if(isPC == 1)
        {
            float rp = (r - l) / 2;
            Vector2 p = pc.GetComponent<RectTransform>().anchoredPosition;
            l = p.x - rp + mw/2;
            r = p.x + rp + mw/2;
        }
        // The span is split into max + 1 gaps and slot order + 1 is used, so order 0..max-1 gives
        // max interior points. For l = 52, r = 208, max = 3 and order = 0, this gives 52 + 39 =
        // 91.
        float ta = l + (r - l) / (max + 1) * (order+1);
        Vector2 pos = new Vector2(ta, 150);

        GameObject bullet = Instantiate(laser, laser.transform.parent);
        bullet.GetComponent<LaserManager>().sprate = sprate;
        bullet.GetComponent<LaserManager>().SetDate(weight, length);
        bullet.GetComponent<RectTransform>().anchoredPosition = pos;
        int bulletDirAdd = 180;
        // The angle is always 90 + 180 = 270 degrees.
        float angle = Vector2.Angle(new Vector2(1.0f, 0.0f), Vector2.up) + bulletDirAdd;
        bullet.transform.rotation = Quaternion.Euler(0.0f, 0.0f, angle);
        bullet.SetActive(true);
        bullet.transform.SetSiblingIndex(0);

        lasers.Add(bullet);
    }

    /// <summary>
    /// 線分と点の最近接点を探す
    /// </summary>
    /// <param name="c">点cの座標</param>
    /// <param name="a">線端aの座標</param>
    /// <param name="b">線端bの座標</param>
    public static void ClosestPtPointSegment(Vector2 c, Vector2 a, Vector2 b, ref float t, ref Vector2 d)
    {
        // t is first the unscaled projection and is compared with |ab|² so that a division is
        // needed only in the interior case. For a = (0,0), b = (10,0) and c = (3,5), t = 30 and u
        // = 100, so t = 0.3 and d = (3,0). If a equals b, t is 0 and d = a with no division.
        Vector2 ab = b - a;

        t = Vector2.Dot(c - a, ab);
        if(t <= 0)
        {
            t = 0.0f;
            d = a;
        }
        else
        {
            float u = Vector2.Dot(ab, ab);
            if(t >= u)
            {
                t = 1.0f;
                d = b;
            }
            else
            {
                t = t / u;
                d = a + t * ab;
            }
        }
    }
}
