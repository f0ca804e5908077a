/*
 * Animates one spawned needle sprite: on enable it picks a random angle inside a 45-degree sector
 * chosen by directionOpt, plus a random size factor and alpha factor, and starts moving outward
 * along that angle. FixedUpdate moves and scales it through a burst phase lasting runTime and then
 * a fade-out phase lasting runFadeOutTime. Update drives the image alpha through the same two
 * phases, reading the shared timers runningTime and fadeOutRunningTime. Each frame the hue is
 * copied from the static EnemyDamageEffect.rainbowColor while the needle's own alpha is kept. When
 * the fade-out ends, Update disables the component and OnDisable destroys the GameObject.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageNeedle : MonoBehaviour
{
    // 出現方向
    private float direction;

    // 勢い実行時間
    [SerializeField] [Header("実行時間")]
    private float runTime = 0.225f;

    [SerializeField] [Header("フェードアウト実行時間")]
    private float runFadeOutTime = 0.4f;

    [SerializeField] [Header("透明度係数")]
    private AnimationCurve alphaCurve;

    [SerializeField] [Header("倍率数")]
    private AnimationCurve scaleCurve;

    [SerializeField] [Header("フェードアウト減速係数")]
    private AnimationCurve stopCurve;

    // 実行時間ゆらぎ
    [SerializeField] [Header("実行時間揺らぎ")]
    private float runTimeFliction = 0.05f;

    // 方向オプション
    [HideInInspector] public int directionOpt = 0;

    // 実行速度
    [SerializeField] [Header("実行速度")]
    private float speed = 360.0f;

    // 初期経過時間(移動)
    [SerializeField] [Header("初期経過移動量時間")]
    private float initElpTime = 0.02f;

    // 移動量
    private Vector3 velocity = new Vector3();

    [SerializeField]
    private Image image;

    /// <summary>
    /// Base colour cached in Awake; UpdateFirstHibana rewrites only its alpha, and SetRainbowColor
    /// then replaces the RGB with the rainbow colour in the same frame.
    /// </summary>
    private Color imageColor;
    private float alphaFliction = 1f;
    private float runningTime = 0f;
    private float deltaTime = 0f;
    private float eval = 0f;
    private float scaleValue = 0f;
    private float scaleRandValue = 1f;
    private float fadeOutRunningTime = 0f;

    private void Awake()
    {
        imageColor = image.color;
    }

    private void OnEnable()
    {
        // The integer Random.Range excludes its upper bound, so d starts in 0..44; directionOpt
        // then picks one of eight 45-degree sectors, e.g. directionOpt 3 with a roll of 10 gives
        // 145 degrees.
        int d = Random.Range(0, 45);
        d += directionOpt * 45;

        transform.rotation = Quaternion.Euler(new Vector3(0, 0, d));
        // Velocity points along the rotated negative x axis at speed units per second.
        velocity = transform.rotation * new Vector3(-speed, 0, 0);
        // The needle is reset to its parent's origin, and the last step of this method pushes it
        // forward by initElpTime seconds of travel, e.g. 360 * 0.02 = 7.2 units.
        transform.localPosition = Vector3.zero;
        runningTime = 0f;
        // Shifts runTime by a random amount within ±runTimeFliction of its current value.
        runTime = runTime - Random.Range(-runTimeFliction, runTimeFliction);
        // The integer range gives 25..99, so the size factor lies between 0.25 and 0.99.
        scaleRandValue = ((float)Random.Range(25, 100) / 100f);
        alphaFliction = Random.Range(0.5f, 1f);

        transform.position += velocity * initElpTime;
    }

    private void FixedUpdate()
    {
        FixedFirstHibana();
    }

    private void FixedFirstHibana()
    {
        // Once the burst time has passed, the needle is in the fade-out phase.
        if (runningTime > runTime)
        {
            if (fadeOutRunningTime > runFadeOutTime)
            {
                return;
            }

            eval = fadeOutRunningTime / runFadeOutTime;
            deltaTime = Time.fixedDeltaTime;
            // Movement grows with half the world x scale, and stopCurve scales it down over the
            // fade so the needle decelerates.
            transform.position += velocity * deltaTime * (transform.lossyScale.x / 2f) * stopCurve.Evaluate(eval);

            // scaleCurve is sampled backwards during the fade, so the size retraces the burst
            // growth in reverse.
            scaleValue = scaleCurve.Evaluate(1f - eval) * scaleRandValue;
            transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);

            fadeOutRunningTime += deltaTime;

            return;
        }

        deltaTime = Time.fixedDeltaTime;
        transform.position += velocity * deltaTime * (transform.lossyScale.x / 2f);

        // eval runs from 0 to 1 over runTime, e.g. runningTime 0.1 of a 0.2 runTime samples the
        // curves at 0.5.
        eval = runningTime / runTime;
        scaleValue = scaleCurve.Evaluate(eval) * scaleRandValue;

        transform.localScale = new Vector3(scaleValue, scaleValue, scaleValue);

        runningTime += deltaTime;
    }

    private Color _color;

    private void Update()
    {
        UpdateFirstHibana();
        SetRainbowColor();
    }

    private void SetRainbowColor()
    {
        // Static colour shared by every needle and recomputed in EnemyDamageEffect.Update.
        _color = EnemyDamageEffect.rainbowColor;
        _color.a = image.color.a;
        image.color = _color;
    }

    private void UpdateFirstHibana()
    {
        if (runningTime > runTime)
        {
            if (fadeOutRunningTime > runFadeOutTime)
            {
                // Sets the final alpha; setting enabled to false triggers OnDisable, which
                // destroys the needle.
                imageColor.a = alphaCurve.Evaluate(0f) * alphaFliction;
                image.color = imageColor;
                enabled = false;
                return;
            }

            // fadeOutRunningTime is advanced only in FixedFirstHibana, so the alpha here follows
            // the fixed-step timer, not frame time.
            deltaTime = Time.deltaTime;
            eval = fadeOutRunningTime / runFadeOutTime;
            // The alpha curve is read backwards during the fade, mirroring the burst.
            imageColor.a = alphaCurve.Evaluate(1f - eval) * alphaFliction;
            image.color = imageColor;

            return;
        }

        eval = runningTime / runTime;
        imageColor.a = alphaCurve.Evaluate(eval) * alphaFliction;
        image.color = imageColor;
    }

    private void OnDisable()
    {
        Destroy(gameObject);
    }
}
