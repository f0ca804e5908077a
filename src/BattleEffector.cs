/*
 * Plays the battle-start transition, started either when the object is enabled or by an outside
 * coroutine that awaits OnEffect. Both modes share a common opening: input is blocked, the
 * optional start wait runs, the encounter BGM plays and the white image flashes. Heart mode then
 * spawns 50 randomly placed hearts while fading the white image in. Anime mode instead plays
 * animeSprites frame by frame. Both end by scaling the black image from 0 to 1, re-enabling input
 * and raising OnFinishedEffect. Every wait is a realtime wait, so a zero Time.timeScale does not
 * stall the sequence.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// バトルの黒べたエフェクター
/// </summary>
public class BattleEffector : BaseEffector {
    /// <summary>
    /// ハートのアクティブ管理　true：ハート、false：アニメ
    /// </summary>
    public bool isHeart = true;
    /// <summary>
    /// ハート用
    /// </summary>
    public Transform heartParent;
    /// <summary>
    /// ハート用
    /// </summary>
    public GameObject heartModel;
    /// <summary>
    /// ハート用
    /// </summary>
    public Image whiteImage;
    /// <summary>
    // ハート用
    /// </summary>
    public Image blackImage;
    /// <summary>
    // アニメ用
    /// </summary>
    public Image animeImage;
    /// <summary>
    // アニメ用
    /// </summary>
    public Sprite[] animeSprites;
    /// <summary>
    /// エフェクト開始前の待ち時間
    /// </summary>
    [Header("エフェクト開始待ち時間")]
    public float startWaitTime = 0.5f;
    /// <summary>
    /// Onenableでエフェクトを開始するかどうか
    /// </summary>
    public bool isOnEnableStart = true;
    /// <summary>
    /// エフェクト開始時にバトル開始ＢＧＭを再生
    /// </summary>
    public bool isPlayEncounteBGM = true;

    /// <summary>
    /// オブジェクトがenableになった
    /// </summary>
    private void OnEnable() {
        // With isOnEnableStart false, enabling does nothing, and the sequence runs only when
        // OnEffect is awaited.
        if (isOnEnableStart) {
            StartCoroutine(StartEffect());
        }
    }

    /// <summary>
    /// バトル開始エフェクト（外部から）
    /// </summary>
    public IEnumerator OnEffect() {
        // Yielding the nested enumerator makes the caller's coroutine wait until the whole
        // sequence, including OnFinishedEffect, has finished.
        yield return StartEffect();
    }

    /// <summary>
    /// ハート演出、有効化からアニメ終了まで
    /// </summary>
    /// <returns>一連</returns>
    private IEnumerator StartEffect() {
        if (isHeart) {
            // Resets the anime image to its first frame and hides it even in heart mode, so
            // animeSprites needs at least one element in both modes.
            animeImage.sprite = animeSprites[0];
            animeImage.gameObject.SetActive(false);

            SetDisableEventSystem();
            // WaitForSecondsRealtime ignores Time.timeScale, so the delay passes even while the
            // game is paused through the time scale.
            yield return new WaitForSecondsRealtime(startWaitTime);
            if (isPlayEncounteBGM) {
                AudioManager.Instance.OnOneShotPlayBGM("encounte");
            }
            // Three on/off cycles of 0.07 s each, so the flashing lasts about 0.42 s.
            for (int a = 0; 3 > a; a++) {
                whiteImage.enabled = true;
                yield return new WaitForSecondsRealtime(0.07f);
                whiteImage.enabled = false;
                yield return new WaitForSecondsRealtime(0.07f);
            }
            whiteImage.enabled = true;
            // The white image stays enabled but fully transparent, so the heart loop below can
            // fade it in by raising only its alpha.
            whiteImage.color = new Color(1, 1, 1, 0f);
            int max = 50;

            for (int b = 0; max > b; b++) {
                GameObject heart = Instantiate(heartModel, heartParent);
                {
                    // Picks a uniform random point between this object's rect corners (x to xMax,
                    // y to yMax) and uses it as the new heart's anchored position.
                    float minx = GetComponent<RectTransform>().rect.x;
                    float miny = GetComponent<RectTransform>().rect.y;
                    float maxx = GetComponent<RectTransform>().rect.xMax;
                    float maxy = GetComponent<RectTransform>().rect.yMax;
                    heart.GetComponent<RectTransform>().anchoredPosition = new Vector2(Random.Range(minx, maxx), Random.Range(miny, maxy));
                }
                heart.SetActive(true);
                // 0.3 / 49 is about 0.006 s per heart, but each realtime wait lasts at least one
                // frame, so 50 hearts take about 50 frames.
                yield return new WaitForSecondsRealtime(0.3f / (max - 1));
                // Unscaled time keeps the heart's Animator playing while Time.timeScale is zero.
                heart.GetComponent<Animator>().updateMode = AnimatorUpdateMode.UnscaledTime;

                // The fade starts at b = 31, since 50 - 31 = 19 < 20. There the alpha is (30 - 19)
                // / 30 ≈ 0.37, and at b = 49 it is 29/30 ≈ 0.97, so the white never reaches full
                // opacity.
                if (max - b < 20) {
                    whiteImage.color = new Color(1, 1, 1, 1f / 30f * (30 - (max - b)));
                }
            }
            // Thirteen steps give scales 0, 1/12, …, 1 over 13 × 0.025 = 0.325 s, ending with the
            // black image at full size.
            for (int a = 0; 13 > a; a++) {
                float s = 0f;
                if (0 < a) {
                    s = a / 12f;
                }
                blackImage.transform.localScale = new Vector3(s, s, s);
                yield return new WaitForSecondsRealtime(0.025f);
            }

            // Input comes back before the finish event, so handlers already run with the
            // EventSystem enabled.
            SetEnableEventSystem();
            if (OnFinishedEffect != null) {
                OnFinishedEffect(this, new System.EventArgs());
            }
        } else {
            animeImage.sprite = animeSprites[0];
            animeImage.gameObject.SetActive(false);

            SetDisableEventSystem();
            yield return new WaitForSecondsRealtime(startWaitTime);
            if (isPlayEncounteBGM) {
                AudioManager.Instance.OnOneShotPlayBGM("encounte");
            }
            for (int a = 0; 3 > a; a++) {
                whiteImage.enabled = true;
                yield return new WaitForSecondsRealtime(0.07f);
                whiteImage.enabled = false;
                yield return new WaitForSecondsRealtime(0.07f);
            }
            // The image is disabled before the object is activated, so nothing is drawn until it
            // is re-enabled after the end-of-frame wait.
            animeImage.enabled = false;
            animeImage.gameObject.SetActive(true);
            // 2Dアニメーション更新対策：SetActiveからEnableにするまでに、yield returnを挟まないといけない
            yield return new WaitForEndOfFrame();
            animeImage.enabled = true;

            // Each frame is shown for 0.6 / Length seconds, so the whole animation always takes
            // about 0.6 s (for example, six sprites at 0.1 s each). The last sprite stays on
            // screen afterwards.
            for (var a = 0; animeSprites.Length > a; a++) {
                animeImage.sprite = animeSprites[a];
                yield return new WaitForSecondsRealtime(0.6f / animeSprites.Length);
            }
            for (int a = 0; 13 > a; a++) {
                float s = 0f;
                if (0 < a) {
                    s = a / 12f;
                }
                blackImage.transform.localScale = new Vector3(s, s, s);
                yield return new WaitForSecondsRealtime(0.025f);
            }

            SetEnableEventSystem();
            if (OnFinishedEffect != null) {
                OnFinishedEffect(this, new System.EventArgs());
            }
        }

    }

}
