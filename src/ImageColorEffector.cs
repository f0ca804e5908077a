/*
 * Runs timed colour effects on the Image of the same GameObject. A fade goes from beforeColor to
 * afterColor; a flash goes to afterColor, holds for flashDurationTime and returns; a slide empties
 * a filled image toward one edge while fading its colour. An effect starts from OnEnable according
 * to enableEffect, or through SetEffect followed by the OnEffect coroutine. OnEffectStart sets the
 * start colour, zeroes effectTimeCnt, picks effectTimeMax and makes currentEffectMode non-None.
 * Update then advances the effect until the counter passes effectTimeMax, writes the end state and
 * sets the mode back to None, which is what the coroutines wait on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageColorEffector : MonoBehaviour
{
    private bool V = false;

    // エフェクト終了時に呼ばれるデリゲート
    public delegate void onCallback();

    private onCallback callback = null;
    private CanvasGroup canvasGroup = null;
    private Image mainImage = null;
    [Header("フラッシュ継続時間(Flash時のみ有効)")] public float flashDurationTime;
    private float effectTimeMax;
    private float effectTimeCnt;
    private ImageColorEffectType effectMode;
    private ImageColorEffectType currentEffectMode;
    [Header("開始時の色"), ColorUsage(true, false, 0f, 8f, 0.125f, 3f)]
    public Color beforeColor;

    [Header("終了時の色"), ColorUsage(true, false, 0f, 8f, 0.125f, 3f)]
    public Color afterColor;

    public float effectTime = 0.5f;

    public enum EffectTarget
    {
        Image,
        CanvasGroup,
    }

    [Header("OnEnableしたときに行われるエフェクト")]
    public ImageColorEffectType enableEffect;

    [Header("処理中に操作を許可するか")]
    public bool isAllowOperateDuringProcess = false;

    [Header("Player.isStopがTrueならエフェクトを中断するか")]
    public bool isSyncPlayer = false;

    [Header("スケールされた時間を使用するか")]
    public bool isUseScaleTime = false;

    [Header("初回のUpdate()をスキップするか")]
    public bool isSkipFirstFrame = false;

    private void Awake()
    {
        mainImage = GetComponent<Image>();
    }

    private void OnEnable()
    {
        // Invisible and Visible only set the alpha once and start no timed effect.
        switch (enableEffect)
        {
            case ImageColorEffectType.None:
                break;

            case ImageColorEffectType.Fade:
            case ImageColorEffectType.Flash:
            case ImageColorEffectType.SlideLeft:
            case ImageColorEffectType.SlideRight:
            case ImageColorEffectType.SlideBottom:
            case ImageColorEffectType.SlideTop:
                OnEffectStart(enableEffect);
                break;

            case ImageColorEffectType.Invisible:
                Color c = mainImage.color;
                c.a = 0;
                mainImage.color = c;
                break;

            case ImageColorEffectType.Visible:
                Color d = mainImage.color;
                d.a = 1;
                mainImage.color = d;
                break;

            default:
                break;
        }
    }

    private void Update()
    {
        // Time.frameCount of 1 or less means the game's first frame; only that frame is skipped.
        if (isSkipFirstFrame && Time.frameCount <= 1)
        {
            return;
        }

        // A frame longer than 0.3 seconds of unscaled time is skipped entirely, so a stall does
        // not advance the effect.
        if (Time.unscaledDeltaTime >= 0.3f)
        {
            return;
        }

        // When isSyncPlayer is set, Update stops here, so a running effect does not advance and
        // currentEffectMode stays unchanged.
        if (isSyncPlayer)
        {
            return;
        }

        switch (currentEffectMode)
        {
            case ImageColorEffectType.None:
                break;

            case ImageColorEffectType.Fade:
                // depoint goes from 0 to 1 over effectTime; Color.Lerp clamps it, so overshoot on
                // the last frame holds afterColor.
                float depoint = effectTimeCnt / effectTime;
                mainImage.color = Color.Lerp(beforeColor, afterColor, depoint);
                break;

            case ImageColorEffectType.Flash:
                // With effectTime 0.5 and flashDurationTime 0.2: the colour ramps to afterColor
                // over 0..0.25, holds until 0.45, then ramps back. On the way back depoint_2 =
                // (cnt - 0.2) / 0.5, which goes from 0.5 at 0.45 to 1 at 0.7 (effectTimeMax), so
                // the last lerp runs from afterColor to beforeColor.
                if (effectTimeCnt <= (effectTime / 2f))
                {
                    float depoint_1 = (effectTimeCnt / effectTime);
                    mainImage.color = Color.Lerp(beforeColor, afterColor, depoint_1 * 2);
                }
                else if (effectTimeCnt >= (effectTime / 2) + flashDurationTime)
                {
                    float depoint_2 = (effectTimeCnt - flashDurationTime) / effectTime;
                    mainImage.color = Color.Lerp(beforeColor, afterColor, depoint_2 * 2);
                    mainImage.color = Color.Lerp(afterColor, beforeColor, (depoint_2 - 0.5f) * 2);
                }
                else
                {
                    mainImage.color = afterColor;
                }
                break;

            case ImageColorEffectType.SlideLeft:
            case ImageColorEffectType.SlideRight:
            case ImageColorEffectType.SlideBottom:
            case ImageColorEffectType.SlideTop:
                // Slides use effectTimeMax, which equals effectTime, so fill drops from 1 to 0 as
                // the colour lerps.
                float depoint_3 = effectTimeCnt / effectTimeMax;
                mainImage.fillAmount = 1f - depoint_3;
                mainImage.color = Color.Lerp(beforeColor, afterColor, depoint_3);
                break;

            default:
                // For any other mode, the method returns without advancing the counter.
                return;
        }

        // The counter advances after drawing, so each frame shows the state for the previous
        // count.
        if (isUseScaleTime)
        {
            effectTimeCnt += Time.deltaTime;
        }
        else
        {
            effectTimeCnt += Time.unscaledDeltaTime;
        }

        // 最終時間を上回っていた場合の処理
        if (effectTimeCnt > effectTimeMax)
        {
            // End state: a fade holds afterColor, a flash returns to beforeColor, and a slide
            // leaves fill at 0 with its last lerped colour.
            switch (currentEffectMode)
            {
                case ImageColorEffectType.None:
                    break;

                case ImageColorEffectType.Fade:
                    mainImage.color = afterColor;
                    break;

                case ImageColorEffectType.Flash:
                    mainImage.color = beforeColor;
                    break;

                case ImageColorEffectType.SlideLeft:
                case ImageColorEffectType.SlideRight:
                case ImageColorEffectType.SlideBottom:
                case ImageColorEffectType.SlideTop:
                    mainImage.fillAmount = 0f;
                    break;
            }

            // エフェクト終了処理
            currentEffectMode = ImageColorEffectType.None;
            // Matches the registration made in OnEffectStart.
            SetEnableEventSystem();
        }
    }

    private void OnEffectStart(ImageColorEffectType effect)
    {
        switch (effect)
        {
            case ImageColorEffectType.Fade:
                mainImage.color = beforeColor;
                effectTimeCnt = 0f;
                currentEffectMode = effect;
                effectTimeMax = effectTime;
                // Registers with EventSystemManager for the length of the effect unless
                // isAllowOperateDuringProcess is set.
                SetDisableEventSystem();
                break;

            case ImageColorEffectType.Flash:
                mainImage.color = beforeColor;
                effectTimeCnt = 0f;
                currentEffectMode = effect;
                // A flash lasts its two ramps plus the hold, e.g. 0.5 + 0.2 = 0.7 seconds.
                effectTimeMax = effectTime + flashDurationTime;
                SetDisableEventSystem();
                break;

            case ImageColorEffectType.SlideLeft:
            case ImageColorEffectType.SlideRight:
                mainImage.color = beforeColor;
                mainImage.fillAmount = 1f;
                mainImage.type = Image.Type.Filled;
                mainImage.fillMethod = Image.FillMethod.Horizontal;
                // The fill origin is the effect's numeric value minus 3, read as
                // Image.OriginHorizontal (Left 0, Right 1), so the ordering of
                // ImageColorEffectType decides which edge is used; the vertical case below does
                // the same with minus 5 and OriginVertical.
                mainImage.fillOrigin = (int)effect - 3;
                effectTimeCnt = 0f;
                currentEffectMode = effect;
                effectTimeMax = effectTime;
                SetDisableEventSystem();
                break;

            case ImageColorEffectType.SlideBottom:
            case ImageColorEffectType.SlideTop:
                mainImage.color = beforeColor;
                mainImage.fillAmount = 1f;
                mainImage.type = Image.Type.Filled;
                mainImage.fillMethod = Image.FillMethod.Vertical;
                mainImage.fillOrigin = (int)effect - 5;
                effectTimeCnt = 0f;
                currentEffectMode = effect;
                effectTimeMax = effectTime;
                SetDisableEventSystem();
                break;
        }
    }


    public Color GetBeforeColor()
    {
        return this.beforeColor;
    }

    public Color GetAfterColor()
    {
        return this.afterColor;
    }

    public void SetBeforeColor(Color c)
    {
        this.beforeColor = c;
    }

    public void SetAfterColor(Color c)
    {
        this.afterColor = c;
    }

    public void SetColor(Color becolor, Color afcolor)
    {
        this.beforeColor = becolor;
        this.afterColor = afcolor;
    }

    public void SetEffectTime(float t)
    {
        this.effectTime = t;
    }

    public void SetEffect(ImageColorEffectType effect)
    {
        this.effectMode = effect;
    }

    /// <summary>
    /// Starts the effect stored by SetEffect. For a mode OnEffectStart does not handle, nothing
    /// starts, and the wait ends as soon as currentEffectMode is None.
    /// </summary>
    public IEnumerator OnEffect()
    {
        OnEffectStart(this.effectMode);

        yield return new WaitUntil(() => currentEffectMode == ImageColorEffectType.None);

        yield break;
    }

    public IEnumerator OnEffect(onCallback cb)
    {
        // The callback runs only after the effect has ended.
        yield return OnEffect();

        callback = cb;
        callback();
    }

    public IEnumerator WaitEffectFinish()
    {
        yield return new WaitUntil(() => currentEffectMode == ImageColorEffectType.None);

        yield break;
    }

    public void OnEffectAndDisActive()
    {
        // Uses the mode last stored by SetEffect and deactivates the GameObject when the effect
        // ends.
        StartCoroutine(OnEffect(new onCallback(SetDisActive)));
    }

    public void OnEffectAndDisActive(Color after)
    {
        this.afterColor = after;
        OnEffectAndDisActive();
    }

    public void OnFadeAndDisActive()
    {
        // Always runs a fade, overriding any stored mode.
        SetEffect(ImageColorEffectType.Fade);
        StartCoroutine(OnEffect(new onCallback(SetDisActive)));
    }

    private void SetDisActive()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// EventSystemコンポーネントを無効にする
    /// </summary>
    private void SetDisableEventSystem()
    {
        // Add and Remove are each guarded by this flag, so it should not change while an effect
        // runs, or the two calls no longer pair up.
        if (!isAllowOperateDuringProcess)
        {
            EventSystemManager.Add(this);
        }
    }

    /// <summary>
    /// EventSystemコンポーネントを有効にする
    /// </summary>
    private void SetEnableEventSystem()
    {
        if (!isAllowOperateDuringProcess)
        {
            EventSystemManager.Remove(this);
        }
    }
}
