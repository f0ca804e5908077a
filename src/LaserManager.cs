/*
 * Drives one enemy laser from its warning until it is destroyed. LaserRed grows and fades in a red
 * warning bar, then starts LaserWhite, which extends the white child beam to length, slides it
 * away and destroys this object. Each LateUpdate finds the point on the beam nearest the player's
 * pcPositon and places spark particles there. While the player grazes a band around the beam it
 * grants power, camera shake and a rising sound effect. On contact it either damages the player
 * repeatedly or kills them. Static flags shared by every laser pause the warning, skip the hit
 * checks, mute the graze sound or switch instant death to periodic damage.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LaserManager : MonoBehaviour {
    /// <summary>
    /// Multiplier on the beam's base growth and slide speed of 1000 units per second.
    /// </summary>
    public float sprate = 1f;
    public ShakeTransform pcInfoShake;
    public Transform pcPositon;
    private RectTransform rect;
    private float alpcnt;
    private bool isDelete;
    private RectTransform white;
    private bool isPlayParticle;

    private float waitcnt = 0.5f;

    private LaserCalcItem item;

    [SerializeField]
    private UnityEngine.Rendering.SortingGroup sortGrp;
    [SerializeField]
    private GameObject particlePrefab;
    private GameObject particleObj;
    private ParticleSystem[] particles;
    private int particleCnt;
    private Color particleColor;
    public AnimationCurve particleAnimationCurve;

    private float particleBaseFloat = 0.5f;
    private float particleColorFreq = 25f;
    private float particleMaxAngle = 120f; //360で円形
    private float particleMinAngle = 14;   //360で円形
    /// <summary>
    /// Per-system emission rates, indexed in the order GetComponentsInChildren returns the particle
    /// systems.
    /// </summary>
    private float[] emissions = { 300f, 300f };

    public static bool isYokokuPause;

    private readonly bool D = true;

    private Image image;
    private ShakeTransform camShake;
    public bool isStoping;
    private float weight = 8f;
    /// <summary>
    /// Default beam thickness and maximum beam length; SetDate overwrites them only with positive
    /// values.
    /// </summary>
    private float length = 300f;
    private float t;
    private Vector2 d;
    public static bool isHitCollision = true;

    /// <summary>
    /// The graze sound's pitch and volume ramp up while the player stays in the graze band and
    /// reset when they leave it.
    /// </summary>
    private float pithCnt = 1f;
    private float volRate = 0.1f;
    private const float pithCntMax = 1f;
    private const float volRateBase = 0.1f;
    public static bool isPitch;
    public static bool isSokushiNot;

    private float damageCnt;
    private bool isDeath;

    private IEnumerator redCoroutine;
    private IEnumerator whiteCoroutine;

    private bool isNear;
    private float secnt;
    private bool isLaser;

    void Awake() {
    }

    void Start() {
        // image and rect are assigned before LaserRed starts, because StartCoroutine runs its
        // first step at once, and that step writes to both.
        image = GetComponent<Image>();
        camShake = BattleManager.main.camShake;
        rect = GetComponent<RectTransform>();
        // alpcnt is never assigned before this, so the bar starts fully transparent.
        GetComponent<Image>().color = new Color(1f, 0f, 0f, alpcnt);

        redCoroutine = LaserRed();
        StartCoroutine(redCoroutine);
        white = transform.GetChild(0).GetComponent<RectTransform>();

        // The particles live under sortGrp rather than under this object; OnDestroy removes them
        // one second after the laser, so sparks already emitted are not cut off at once.
        particleObj = Instantiate(particlePrefab, sortGrp.transform, false);
        particles = particleObj.GetComponentsInChildren<ParticleSystem>();
        particleCnt = particles.Length;
        particleColor = new Color(1f, 1f, 1f);
    }

    /// <summary>
    /// Zero or negative arguments keep the current values of 8 and 300; new values are read on the
    /// next frame that uses them.
    /// </summary>
    public void SetDate(int weight, int length) {
        if (weight > 0) {
            this.weight = weight;
        }
        if (length > 0) {
            this.length = length;
        }
    }

    void FixedUpdate() {
        // Outside the tutorial, a player death or loss of control stops both coroutines, and this
        // repeats every fixed step while the flag stays set.
        if (BattleManager.isDeath || BattleManager.isNotCtrl) {
            if (!BattleManager.main.isTutorial) {
                isStoping = true;
                if (redCoroutine != null) {
                    StopCoroutine(redCoroutine);
                }
                if (whiteCoroutine != null) {
                    StopCoroutine(whiteCoroutine);
                }
                return;
            }
        }
    }

    /// <summary>
    /// Restarts the same enumerator objects, so each resumes after the point where it was stopped
    /// instead of from the beginning.
    /// </summary>
    public void ReStart() {
        print("レーザー再開");
        if (redCoroutine != null) {
            StartCoroutine(redCoroutine);
        }
        if (whiteCoroutine != null) {
            StartCoroutine(whiteCoroutine);
        }
    }

    void OnDestroy() {
        Destroy(particleObj, 1f);
    }

    void Update() {
        SetParticleColor();
    }

    void LateUpdate() {
        if (!isHitCollision) {
            return;
        }
        if (BattleManager.isDeath || BattleManager.isNotCtrl) {
            if (!BattleManager.main.isTutorial) {
                StopParticle();
                return;
            }
        }
        if (isDeath) {
            return;
        }

        // The beam is treated as a segment from the white child's position, in the direction of
        // its parent's z angle, with length equal to the child's width.
        t = 0f;
        d = Vector2.zero;
        Vector2 begin = Vector2.zero;
        Vector2 target = Vector2.zero;
        var rad = white.transform.parent.localEulerAngles.z * Mathf.Deg2Rad;//円分円座標

        begin = white.transform.position;
        target = white.transform.position + new Vector3(Mathf.Cos(rad), Mathf.Sin(rad), 0f) * white.sizeDelta.x;

        var dis = Vector2.Distance(begin, target);
        var norObj = (target - begin).normalized;
        // A beam at least weight - 1 long is trimmed by half the thickness at each end; with
        // weight 8 and width 300 it becomes 292. A shorter beam has both ends shifted back by half
        // the thickness.
        if (dis >= weight - 1) {
            begin = begin + norObj * (weight / 2);
            target = target - norObj * (weight / 2);
        } else {
            begin = begin - norObj * (weight / 2);
            target = target - norObj * (weight / 2);
        }
        // t and d are filled by reference; d is used below as the beam point nearest the player.
        BulletManager.ClosestPtPointSegment(pcPositon.position, begin, target, ref t, ref d);
        DrawFireSpark();
        // With weight 8, the hit radius sr is 7 and the graze radius sr2 is 48.
        float sr2 = (weight / 2) + 44f;//for spark
        float sr = (weight / 2) + 3f;
        // isLaser becomes true only when LaserWhite starts, so the warning phase never grants
        // power or hurts.
        if (isLaser) {
            float disPC = Vector2.Distance(d, pcPositon.position);
            if (disPC < sr2 && disPC > sr) {
                // The rate falls linearly from 1 near sr to 0 at sr2. With sr 7 and sr2 48, a
                // distance of 27.5 gives 20.5 / 41 = 0.5.
                float rate = (1f / (sr2 - sr)) * (sr2 - disPC);
                BattleManager.main.AddPower(rate);
                // Started every frame while grazing; Near's isNear guard keeps this to one shake
                // per 0.5 s.
                StartCoroutine(Near(disPC, rate));

                // The sound plays at most once per 0.1 s of grazing. Each play raises the volume
                // by 0.1 up to 1, and the pitch grows by 3 per second. Standing inside sr falls
                // into the else branch, which also resets both.
                secnt += Time.deltaTime;
                if (secnt > volRateBase) {
                    secnt = 0f;
                    if (!isPitch) {
                        if (!BattleManager.main.GetLastBattle()) {
                            AudioManager.Instance.OnPlaySE("atk_up", volRate, pithCnt, true, false);
                            volRate = Mathf.Clamp(volRate + volRateBase, 0f, 1f);
                        }
                    }
                }
                pithCnt += Time.deltaTime * 3;
            } else {
                volRate = volRateBase;
                pithCnt = 1f;
            }
            if (disPC < sr) {
                if (!BattleManager.main.muteki.isOn) {
                    // With isSokushiNot set, contact deals damage once per 0.1 s; otherwise the
                    // first contact kills.
                    if (isSokushiNot) {
                        damageCnt += Time.deltaTime;
                        if (damageCnt > volRateBase) {
                            damageCnt = 0f;
                            BaseEnemy.main.PlayerDamage();
                            if (!BattleManager.main.GetLastBattle()) {
                                AudioManager.Instance.OnPlaySE("Hit_enemy_atk2");
                            }
                            pcInfoShake.Shake(0.6f, 9f, 0);
                        }
                    } else {
                        print("死亡 " + disPC + " " + sr + " " + sr2);
                        // Setting isNotCtrl also makes FixedUpdate stop this laser's coroutines,
                        // and isDeath makes later LateUpdates return early.
                        BattleManager.isNotCtrl = true;
                        BattleManager.main.SetDeathColor();
                        KillParticle();
                        BattleManager.main.HitLaserDeath();
                        isDeath = true;
                        pcInfoShake.Shake(6f, 9f, 0);
                    }
                }
            }
        }
    }

    /// <summary>
    /// A rate from 0 to 1 maps to a shake strength from 1.5 to 7.5; the wait uses scaled time.
    /// </summary>
    private IEnumerator Near(float dis, float rate) {
        float interval = 0.5f;
        if (isNear) {
            yield break;
        }
        isNear = true;
        camShake.Shake(interval, 1.5f + (rate * 6f), 1);
        yield return new WaitForSeconds(interval);
        isNear = false;
    }
    /// <summary>
    /// The bar height grows by weight / 8 per step, reaching weight at a = 8, while the alpha rises
    /// to 1. Nine steps of 0.125 s take about 1.125 s, with the warning sound at the fourth step.
    /// </summary>
    private IEnumerator LaserRed() {
        for (int a = 0; a < 9; a++) {
            if (!BattleManager.main.GetLastBattle()) {
                if (a == 3) {
                    AudioManager.Instance.OnPlaySE("Atk_pre_enemy");
                }
            }
            rect.sizeDelta = new Vector2(500f, weight / 8 * a);
            image.color = new Color(1f, 0f, 0f, 0.125f * a);
            yield return new WaitForSeconds(0.125f);
        }

        // A static flag, so one pause holds the warning of every laser at once.
        while (isYokokuPause) {
            yield return null;
        }

        whiteCoroutine = LaserWhite();
        StartCoroutine(whiteCoroutine);

        yield return new WaitForSeconds(0.5f);
        float amax = 0.65f;
        // The fade restarts from 0.65, not 1, and falls by 0.08125 per step, ending fully
        // transparent.
        for (int a = 0; a < 8; a++) {
            image.color = new Color(1f, 0f, 0f, amax - (amax / 8 * a));
            yield return new WaitForSeconds(amax / 8);
        }
        image.color = new Color(0.65f, 0f, 0f, 0f);
    }
    /// <summary>
    /// At sprate 1 and length 300, the beam reaches full length in about 0.3 s. It then slides
    /// until its local x reaches 400, and the whole laser object is destroyed.
    /// </summary>
    private IEnumerator LaserWhite() {
        isLaser = true;
        if (!BattleManager.main.GetLastBattle()) {
            AudioManager.Instance.OnPlaySE("Atk_enemy");
        }
        while (white.sizeDelta.x < length) {
            white.sizeDelta += new Vector2(1000f * sprate, 0) * Time.deltaTime;
            if (white.sizeDelta.x > length) {
                white.sizeDelta = new Vector2(length, white.sizeDelta.y);
            }
            yield return null;
        }
        while (white.localPosition.x < 400f) {
            white.localPosition += new Vector3(1000f * sprate, 0) * Time.deltaTime;
            yield return null;
        }
        Destroy(gameObject);
    }

    private void PlayParticle() {
        for (int a = 0; particleCnt > a; a++) {
            particles[a].Play();
        }
        isPlayParticle = true;
    }
    /// <summary>
    /// Clear also removes particles already emitted, while StopParticle lets them finish. Both stop
    /// the color updates through isPlayParticle.
    /// </summary>
    private void KillParticle() {
        for (int a = 0; particleCnt > a; a++) {
            particles[a].Stop();
            particles[a].Clear();
        }
        isPlayParticle = false;
    }
    private void StopParticle() {
        for (int a = 0; particleCnt > a; a++) {
            particles[a].Stop();
        }
        isPlayParticle = false;
    }
    private void SetParticleColor() {
        if (!isPlayParticle) {
            return;
        }

        // Each channel swings between 0 and 1. Red changes at 25 Hz, green at about 8.3 Hz and
        // blue at about 16.7 Hz.
        particleColor.r = particleBaseFloat + Mathf.Sin(2 * Mathf.PI * particleColorFreq * Time.time) / 2;
        particleColor.g = particleBaseFloat + Mathf.Sin(2 * Mathf.PI / 3 * particleColorFreq * Time.time) / 2;
        particleColor.b = particleBaseFloat + Mathf.Sin(4 * Mathf.PI / 3 * particleColorFreq * Time.time) / 2;
        particleColor.a = 1f;

        for (int a = 0; particleCnt > a; a++) {
            var part = particles[a].main;
            part.startColor = particleColor;
        }
    }
    private void DrawFireSpark() {
        const float TOUCH_RANGE = 16f; // タッチ判定範囲

        var maxdis = (weight / 2) + 44f;
        // The player position is floored to whole units before the distance checks.
        var pcpos = (Vector2)pcPositon.position;
        pcpos.x = Mathf.Floor(pcpos.x);
        pcpos.y = Mathf.Floor(pcpos.y);
        item = new LaserCalcItem(pcpos, white.GetComponent<RectTransform>());
        // maxdis equals the graze radius sr2, so sparks show only while the player is within the
        // graze band or on the beam.
        if (item.GetDistance() > maxdis) {
            StopParticle();
            return;
        }
        Vector2 newdir;
        if (item.IsInsideLaserLine()) {
            newdir = (item.GetNearPoint() - pcpos).normalized;
        } else {
            newdir = (pcpos - item.GetNearPoint()).normalized;
        }

        float spreadAngle = particleMaxAngle; //角度（360で円形）
        float lerp = 0f;
        float TOUCH_LERP = 0.35f; // 接触補間範囲

        if (item.IsInsideLaser()) {
            // レーザー上にある場合補間を100%に
            lerp = TOUCH_LERP;
        } else if (item.GetDistance() <= TOUCH_RANGE) {
            // 接触判定範囲内に居たら補間度を計算
            // 離れたら近いほど定着度が上がる
            lerp = 1 - (Vector2.Distance(item.GetNearPoint(), pcpos) / (TOUCH_RANGE * 0.8f));
            if (lerp < 0) {
                lerp = 0f;
            } else if (lerp >= TOUCH_LERP) {
                lerp = TOUCH_LERP;
            }
        }

        var newSpDir = Vector2.Lerp(item.GetDirection(), newdir, lerp);
        // lerp 0 gives a 120° spread and 0.35 gives 14°. lerp 0.22 gives 120 - 106 × 0.629 ≈ 53°.
        spreadAngle = particleMaxAngle - ((particleMaxAngle - particleMinAngle) * lerp * (1 / TOUCH_LERP));

        var lazerLineVerticalVector = Rotate(item.GetDirection(), 90f).normalized;
        // The sign of the dot product with the beam's perpendicular picks which edge of the spread
        // becomes dir1.
        var side = Vector2.Dot(newdir, lazerLineVerticalVector);
        Vector2 dir1;
        Vector2 dir2;
        bool isLeft;
        if (side < 0) {
            // 左
            dir1 = Rotate(newSpDir, spreadAngle / 2f).normalized;
            dir2 = Rotate(newSpDir, -(spreadAngle / 2f)).normalized;
            isLeft = true;
        } else {
            // 右
            dir1 = Rotate(newSpDir, -(spreadAngle / 2f)).normalized;
            dir2 = Rotate(newSpDir, spreadAngle / 2f).normalized;
            isLeft = false;
        }

        lazerLineVerticalVector = Rotate(item.GetDirection(), 90 * (isLeft ? -1 : 1));

        var hItem = new HibanaBuriedItem(lazerLineVerticalVector, dir1, item.GetNearPoint(), false);
        if (hItem.IsBuried()) {
            // めり込んでいて方向を滑らかに回避する必要あり
            float angle = hItem.GetBuriedAngle() * (isLeft ? -1 : 1);
            dir1 = Rotate(dir1, angle).normalized;
        }

        float rangeAngle = Vector2.Angle(dir1, dir2);
        // middle is dir1 turned halfway toward dir2, the center of the spark arc.
        Vector2 middle = Rotate(dir1, rangeAngle * (isLeft ? -0.5f : 0.5f));

        float distance;
        if (item.IsInsideLaser()) {
            distance = 0f;
        } else {
            distance = item.GetDistance();
        }
        for (int a = 0; particleCnt > a; a++) {
            var sp = particles[a].shape;
            var emissionModule = particles[a].emission;
            sp.arc = rangeAngle;
            particles[a].transform.position = item.GetNearPoint();
            // (48 - distance) / 48 gives 1 on the beam and 0 at 48 units. That matches maxdis only
            // when weight is 8.
            emissionModule.rateOverTime = particleAnimationCurve.Evaluate((48f - item.GetDistance()) / 48f) * emissions[a];
            var euler = Quaternion.FromToRotation(Vector3.right, middle.normalized).eulerAngles;
            // Starting the shape rotation half the arc before middle centers the emission arc on
            // middle.
            euler.z -= rangeAngle / 2;
            sp.rotation = euler;

        }
        PlayParticle();
    }

    /// <summary>
    /// Rotates v counterclockwise about the z axis by the given degrees.
    /// </summary>
    public Vector2 Rotate(Vector2 v, float degrees) {
        return Quaternion.Euler(0f, 0f, degrees) * v;
    }
}
