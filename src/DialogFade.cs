/*
 * Fades a dialog layer and its background layer in or out by driving the alpha of two CanvasGroups
 * cached in Awake. Open and Close each stop the running fade before starting a new one. Every fade
 * works out its elapsed time from the current alpha, so reversing mid-fade carries on from where
 * the fade stands. One coroutine serves both directions and follows the mode: one layer after the
 * other, or both at once with a start or a finish lined up. Input is disabled during the fade, and
 * both alphas are snapped to their target at the end.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ParallelTopSync delays the shorter layer when closing and ParallelBottomSync delays it when
/// opening, so both layers finish together; in the other direction both layers start together.
/// </summary>
public enum DialogFadeMode
{
	Serial,
	ParallelTopSync,
	ParallelBottomSync,
}

/// <summary>
/// ダイアログのフェードを行うスクリプト
/// </summary>
public class DialogFade : BaseEffector
{
	/// <summary>バックエフェクトの画像のCanvasGroup</summary>
	[SerializeField]
	GameObject bgObj;
	/// <summary>ダイアログの画像のCanvasGroup</summary>
	[SerializeField]
	GameObject dialogObj;
	/// <summary>非表示・表示の標準モード</summary>
	[Header("表示モード")]
	[SerializeField]
	DialogFadeMode mode;
	/// <summary>ダイアログの画像のCanvasGroup</summary>
	protected CanvasGroup fgCanvasGrp;
	/// <summary>バックエフェクトの画像のCanvasGroup</summary>
	protected CanvasGroup bgCanvasGrp;
	/// <summary>現在セットされたCoroutine。次に呼ばれた時に、これを止めて、新しいCoroutineを入れ込む。</summary>
	protected Coroutine coroutine;
	/// <summary>Coroutine実行中か？</summary>
	bool isRunFade = false;
	/// <summary>ダイアログがフェードに使用する時間</summary>
	[Header("Dialog自体の表示時間")]
	[SerializeField]
	float fadeTime = 1f;
	/// <summary>バックエフェクトがフェードに使用する時間</summary>
	[Header("バックグラウンドの表示時間")]
	[SerializeField]
	float bgFadeTime = 1f;
	
	/// <summary>
	/// Frames whose unscaled delta reaches 0.30 s are waited out without advancing any timer, so a
	/// stall holds the fade instead of making it jump.
	/// </summary>
	readonly float FADE_WAIT_DELTATIME = 0.30f;
	
	/// <summary>
	/// <para>キャッシュした値を設定</para>
	/// </summary>
	protected override void Awake()
	{
		// Both objects need a CanvasGroup, because the fades use these fields without null checks.
		bgCanvasGrp = bgObj.GetComponent<CanvasGroup>();
		fgCanvasGrp = dialogObj.GetComponent<CanvasGroup>();
	}

	/// <summary>
	/// フェードさせる時間を返す(Dialog本体）
	/// </summary>
	/// <returns></returns>
	public float GetFadeTime()
	{
		return fadeTime;
	}
	/// <summary>
	/// フェードさせる時間を返す(バックグラウンド）
	/// </summary>
	/// <returns></returns>
	public float GetFadeTimeBG()
	{
		return bgFadeTime;
	}
	/// <summary>
	/// 現在のFadeModeを返す
	/// </summary>
	/// <returns></returns>
	public DialogFadeMode GetFadeMode()
	{
		return mode;
	}
	
	/// <summary>
	/// <para>[Open]フェードイン処理</para>
	/// </summary>
	public virtual void Open()
	{
		if (D)
			Debug.Log("Called Fade.Open");

		// Only one fade may write the alphas at a time; the new fade resumes from whatever alpha
		// the stopped one left.
		if (coroutine != null)
			StopCoroutine(coroutine);

		// Goes through the virtual OpenCoroutine so that DialogManager's override can run its own
		// step after the fade.
		coroutine = StartCoroutine(OpenCoroutine());
	}

	/// <summary>
	/// <para>[Open]フェードインのコルーチン。</para>
	/// </summary>
	public virtual IEnumerator OpenCoroutine()
	{
		if (D)
			Debug.Log("Called Fade.OpenCoroutine");

		yield return DialogFadeCoroutine(false);
	}

	/// <summary>
	/// <para>[Close]フェードアウト処理を行う。</para>
	/// </summary>
	public void Close()
	{
		if (D)
			Debug.Log("Called Fade.Close");

		if (coroutine != null)
			StopCoroutine(coroutine);

		//  実体の実行はCoroutineで動くDialogFadeCoroutineメソッドで処理
		coroutine = StartCoroutine(DialogFadeCoroutine(true));
	}

	/// <summary>
	/// <para>[Close]フェードアウト処理のコルーチン。</para>
	/// </summary>
	public IEnumerator CloseCoroutine()
	{
		if (D)
			Debug.Log("Called Fade.CloseCoroutine");

		yield return DialogFadeCoroutine(true);
	}
	
	/// <summary>
	/// <para>実体のフェードイン・アウト処理。コルーチンで実行する</para>
	/// <para> isClose = true  フェードアウト処理として実行</para>
	/// <para> isClose = false フェードイン処理として実行</para>
	/// </summary>
	/// <param name="isClose"></param>
	/// <returns></returns>
	IEnumerator DialogFadeCoroutine(bool isClose = false)
	{
		isRunFade = true;
		
		//画面表示から、フェードの完了までは、キー入力やタッチ入力を受け付けない。
		SetDisableEventSystem();

		//  flagIntは、閉じる時は-1、開く時は0を代入する
		//  フェードで使用する時間は、数秒だと思うので、#0102「整数型」は避ける
		int flagInt = isClose ? -1 : 0;
		float time = 0;

		//  フェードモードの設定に従い、処理を変更する。
		switch (mode)
		{
			// 直列実行モード
			case DialogFadeMode.Serial:
			{
				//  "bgFadeTime1秒"に対し，"fadeTime10秒"とすると，
				//  背景が1秒で暗くなり，本体(ダイアログ)は10秒かけてフェードアウトする。
				if (isClose)
				{
					// The current alpha is turned back into elapsed time: closing from alpha 0.75
					// with fadeTime 2 gives |−1+0.75|×2 = 0.5 s already done. A zero fadeTime
					// skips the loop and leaves the final snap to finish.
					time = Mathf.Abs(flagInt + fgCanvasGrp.alpha) * (fadeTime / 1f);
					if (D) Debug.Log("fgCanvasGrp.alpha=" + fgCanvasGrp.alpha);
					while (fadeTime > time)
					{
						if (D) Debug.Log("DialogFade() time=" + time + " fadeTime=" + fadeTime);

						if (TimeManager.unscaledDeltaTime >= FADE_WAIT_DELTATIME)
						{
							yield return null;
							continue;
						}
						
						
						// When closing, |−1 + t/T| equals 1 − t/T, which falls from 1 to 0; when
						// opening it is simply t/T.
						fgCanvasGrp.alpha = Mathf.Abs(flagInt + (time / fadeTime));
						time += TimeManager.unscaledDeltaTime;
						yield return null;
					}
				}
			
				time = Mathf.Abs(flagInt + bgCanvasGrp.alpha) * (bgFadeTime / 1f);
				
				while (bgFadeTime > time)
				{
					
					if (TimeManager.unscaledDeltaTime >= FADE_WAIT_DELTATIME)
					{
						yield return null;
						continue;
					}

					
					bgCanvasGrp.alpha = Mathf.Abs(flagInt + (time / bgFadeTime));
					time += TimeManager.unscaledDeltaTime;
					yield return null;
				}
				// flagInt + 1 is 0 when closing and 1 when opening, so the background sits at its
				// target before a serial open fades the dialog in.
				bgCanvasGrp.alpha = flagInt + 1;
			
				if (!isClose)
				{
					time = Mathf.Abs(flagInt + fgCanvasGrp.alpha) * (fadeTime / 1f);
					while (fadeTime > time)
					{
						if (D) Debug.Log("DialogFade() time=" + time + " fadeTime=" + fadeTime);

						if (TimeManager.unscaledDeltaTime >= FADE_WAIT_DELTATIME)
						{
							yield return null;
							continue;
						}

						
						fgCanvasGrp.alpha = Mathf.Abs(flagInt + (time / fadeTime));
						time += TimeManager.unscaledDeltaTime;
						yield return null;
					}
				}
			}
				break;
			
			// 並列実行モード
			case DialogFadeMode.ParallelTopSync:
			case DialogFadeMode.ParallelBottomSync:
			{
				float delayTime;

				//  閉じるフェードで上が同期値の場合と
				//  開くフェードで下に同期値の場合は、時間差を処理する
				if (isClose && mode == DialogFadeMode.ParallelTopSync
				    || !isClose && mode == DialogFadeMode.ParallelBottomSync)
				{
					// Only in these two cases does the longer layer run alone first, for the
					// difference between the two times, so that both layers end together.
					delayTime = bgFadeTime - fadeTime;
					
					if (delayTime > 0) //  背景の時間が、ダイアログの時間よりも長い時
					{

						//  現在のアルファ値から背景のフェードの経過時間を計算
						var _time = Mathf.Abs(flagInt + bgCanvasGrp.alpha) * (bgFadeTime / 1f);
						
						//  計算した時間差から背景のフェードの経過時間を差し引き、必要な時間を算出
						delayTime = Mathf.Abs(delayTime) - _time;
						
						//  背景だけをフェードを進行。ダイヤログは、そのままで停止
						time = 0;
						// The lead shrinks by the time the background has already done. With
						// bgFadeTime 2 and fadeTime 1, opening from alpha 0, the background runs
						// alone for 1 s up to alpha 0.5.
						while (delayTime > time)
						{
							if (TimeManager.unscaledDeltaTime >= FADE_WAIT_DELTATIME)
							{
								yield return null;
								continue;
							}

							bgCanvasGrp.alpha = Mathf.Abs(flagInt + (_time / bgFadeTime));
							_time += TimeManager.unscaledDeltaTime;
							time += TimeManager.unscaledDeltaTime;
							
							yield return null;
						}
					}
					else if (delayTime < 0) //  ダイアログの時間が、背景の時間よりも長い時
					{
						//  現在のアルファ値からダイヤログのフェードの経過時間を計算
						var _time = Mathf.Abs(flagInt + fgCanvasGrp.alpha) * (fadeTime / 1f);
						
						//  計算した時間差からダイアログのフェードの経過時間を差し引き、必要な時間を算出
						delayTime = Mathf.Abs(delayTime) - _time;
						
						//  ダイアログだけをフェードを進行。背景は、そのままで停止
						time = 0;
						while (delayTime > time)
						{
							if (TimeManager.unscaledDeltaTime >= FADE_WAIT_DELTATIME)
							{
								yield return null;
								continue;
							}

							fgCanvasGrp.alpha = Mathf.Abs(flagInt + (_time / fadeTime));
							_time += TimeManager.unscaledDeltaTime;
							time += TimeManager.unscaledDeltaTime;
							
							yield return null;
						}
					}
				}

				// 共通処理
				{
					// Both timers are rebuilt from the current alphas. In that example bgTime is
					// 1, fgTime 0, time 1 and maxFadeTime 2, so one more second brings both layers to 1
					// together.
					var bgTime = Mathf.Abs(flagInt + bgCanvasGrp.alpha) * (bgFadeTime / 1f);
					var fgTime = Mathf.Abs(flagInt + fgCanvasGrp.alpha) * (fadeTime / 1f);
					time = Mathf.Max(bgTime, fgTime);
					var maxFadeTime = Mathf.Max(bgFadeTime, fadeTime);
					while (maxFadeTime > time)
					{
						if (TimeManager.unscaledDeltaTime >= FADE_WAIT_DELTATIME)
						{
							yield return null;
							continue;
						}

						// A layer whose time is up is held at its rounded alpha while the longer
						// layer continues.
						if (bgFadeTime > bgTime)
							bgCanvasGrp.alpha = Mathf.Abs(flagInt + (bgTime / bgFadeTime));
						else
							bgCanvasGrp.alpha = Mathf.Round(bgCanvasGrp.alpha);
						if (fadeTime > fgTime)
							fgCanvasGrp.alpha = Mathf.Abs(flagInt + (fgTime / fadeTime));
						else
							fgCanvasGrp.alpha = Mathf.Round(fgCanvasGrp.alpha);

						bgTime += TimeManager.unscaledDeltaTime;
						fgTime += TimeManager.unscaledDeltaTime;
						time += TimeManager.unscaledDeltaTime;

						yield return null;
					}
				}
			}
				break;
		}
		
		// The loops stop up to one frame short of the target, so both alphas are set exactly here.
		bgCanvasGrp.alpha = isClose ? 0 : 1;
		fgCanvasGrp.alpha = isClose ? 0 : 1;

		SetEnableEventSystem();

		isRunFade = false;
	}
	protected override void OnDisable()
	{
		base.OnDisable();
	}

	#region コールバック

	/// <summary>
	/// <para>ダイヤログ表示完了時、の処理</para>
	/// </summary>
	void OnShow()
	{

	}
	
	#endregion

	void Start()
	{
	}

	void Update()
	{
	}
}
