using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// フェードエフェクター
/// </summary>
public class FadeEffector : BaseEffector {
    /// <summary>
    /// フェードモード
    /// </summary>
    [SerializeField]
    private FadeEffectMode fadeMode;
    /// <summary>
    /// オンで自動的にフェードイン開始
    /// </summary>
    [SerializeField]
    private bool isAutoStart = false;
    /// <summary>
    /// オンでフェードアウト終了で自動的にオブジェクト非表示
    /// </summary>
    [SerializeField]
    private bool isAutoFinish = false;
    /// <summary>
    /// フェード時間
    /// </summary>
    [SerializeField]
    private float fadeTime = 1;
    /// <summary>
    /// 背景フェード時間
    /// </summary>
    [SerializeField]
    private float bgFadeTime = 1;
    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void FadeIn() {

    }

    public void FadeOut() {

    }
}
