/*
 * Shakes a UI element by offsetting its RectTransform anchoredPosition from the position recorded
 * in Awake. Shake stores a duration, a strength and a curve index, then restarts the timer. Each
 * frame, Update adds vector × moveCurve[index](timer / shakeTime) × rate using unscaled time, and
 * snaps back to the recorded position when the time is up.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Transformのシェイクが出来るようにするスクリプト
/// </summary>
public class ShakeTransform : MonoBehaviour
{
    // 振動を与える場風向を指定する。Vector2(1,0)で横、Vector2(0,1)で縦方向に揺れる
    public Vector2 vector = new Vector2(1f, 0f);

    // 使用する動きのカーブの番号
    public int index;

    // 震度(ほぼ距離)
    private float rate;
    private float timer;
    private float shakeTime;

    // 動きを記録
    public AnimationCurve[] moveCurve;

    // 揺れる前の位置を記録しておく
    private Vector3 pos0;

    /// <summary>
    /// pos0 is captured only here, so any position set later is replaced whenever a shake runs.
    /// </summary>
    void Awake()
    {
        // 現在の位置を記録しておく
        pos0 = GetComponent<RectTransform>().anchoredPosition;
    }

	void Update ()
    {
		// timer and shakeTime both start at 0, so nothing moves until Shake is called.
		if(timer < shakeTime)
        {
			// 経過時間を取る
			timer += Time.unscaledDeltaTime;

			//  vectorの方向にpowerの強さで加えて揺れを表す
			if (timer < shakeTime)
            {
                // The curve is sampled over 0..1 of the shake, e.g. 0.1 seconds into a 0.4-second
                // shake reads it at 0.25; index must be a valid moveCurve element.
                Vector3 pow = vector * moveCurve[index].Evaluate(timer / shakeTime);
                GetComponent<RectTransform>().anchoredPosition = pos0 + pow * rate;
			}

            else
            {
				GetComponent<RectTransform>().anchoredPosition = pos0;
			}

        }

    }

	private void LateUpdate()
	{
	}

	/// <summary>
	/// Transform を揺らす
	/// </summary>
	public void Shake(float shakeTime,float rate, int index)
    {
        // 与えた引数の情報を保管しておく
        this.index = index;
        this.rate = rate;
        timer = 0;
        this.shakeTime = shakeTime;
    }

	/// <summary>
	/// Transform を揺らす（false または省略でカーブ0、trueでカーブ1）
	/// </summary>
	public void Shake(float shakeTime, float rate, bool isSecondCurve = false)
    {
        Shake(shakeTime, rate, isSecondCurve ? 1 : 0);
    }
}
