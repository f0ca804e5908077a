/*
 * Runs the revival offer on the game-over screen through ads. While the countdown flag is set, the
 * revival button is shown only when a rewarded ad, or an interstitial if allowed, is loaded.
 * Pressing it stops that polling and shows the loading overlay, then plays an interstitial or a
 * rewarded ad; with ads off it revives directly. Ad and dialog callbacks resume polling when the
 * player backs out, and a closed interstitial runs StartRevival then RewardCloseToRetry in order.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class GameOverManager : ResultBase
{
	bool isUpdateButtonRevival = false;
	bool isAllowInterstitial = false; //指定のタイプの広告を許可するか
	[SerializeField]
	GameObject buttonRevival;

	protected override void Awake ()
    {
        base.Awake ();

		// タイトルに強制遷移するダイアログ
		// 自作ではなくあらかじめ用意されたPrefabを生成するのでawake
		if (titleNoticePrefab != null) {
			titleNoticeObject = Instantiate(titleNoticePrefab, transform, false);
		}

		// コールバック関数登録
		titleNoticeObject.GetComponent<DialogManager> ().RegisterDialogCallback (OnTitleNoticeCallback);
    }

	protected override void OnEnable()
	{
		base.OnEnable ();
		// カウントダウン開始
		isUpdateButtonRevival = true;

		// リワード or 指定タイプの広告を利用できるか
		if (AdmobManager.Instance.IsLoadedReward ()) {
			// リワード動画を先に
			isAllowInterstitial = false;
		} else {
			// Interstitials are allowed only if no rewarded ad was loaded when the screen opened,
			// keeping the reward preferred.
			isAllowInterstitial = true;
		}
	}
    protected override void ChangeUIColor()
    {
        UIColorController.SetColor(GameUIColorMode.DEAD);
    }

	public override void OnButtonTweet ()
	{
        // ボタン SE
        AudioManager.Instance.OnPlaySE("OK_Button");

		string imgUrl = ScreenShotter.Save ();
		string text = BaseText.data [192].text.GetText ();  //コンティニューノートツイート
		SendTweet(ReplaceTweetText(text), imgUrl);
	}

	protected void Start()
	{
		// リワードの読み込み状態
		CheckLoadedReward ();
	}

	protected void Update()
	{
		if (isUpdateButtonRevival) {
			// Polled every frame while the flag is set, so the button follows ad load state as it
			// changes.
			CheckLoadedReward ();
		}
	}
	// リワードの受信状態確認
	protected void CheckLoadedReward()
	{
		// リワード or インターステイシャル
		string unitID = HP1Admob.GetIntersitialUnitId ();
		if (AdmobManager.Instance.IsLoadedReward ()
			|| ((isAllowInterstitial == true)
			&& AdmobManager.Instance.IsLoadedInterstitial (unitID))) {
			// activeSelf checks skip SetActive calls when the button already has the wanted state.
			if (buttonRevival.activeSelf == false) {
				buttonRevival.SetActive (true);
			}
		} else {
			if (buttonRevival.activeSelf) {
				buttonRevival.SetActive (false);

			}
		}
	}

	public override void OnButtonRevival ()
    {
		//カウントダウン停止
		isUpdateButtonRevival = false;

		base.OnButtonRevival();

		// ボタン SE
		AudioManager.Instance.OnPlaySE ("OK_Button");

        // 広告OFFの場合スルー
		if(AdmobManager.Instance.IsUseAds() == false)
        {
			StartCoroutine (StartRevival());
			return;
		}

        // 広告待機中は出しておく
        adLoadingObject.SetActive(true);
        adLoadingDialogObject.SetActive(true);

		// 広告
		// 指定のタイプの広告が使えるならその広告を優先して再生する
		if (isAllowInterstitial && AdmobManager.Instance.IsLoadedReward () == false) {
			// 指定のタイプの広告
			string unitID = HP1Admob.GetIntersitialUnitId ();
			// The reward is checked again here: one loaded since OnEnable wins even if
			// interstitials were allowed.
			adsCorutine = StartCoroutine (AdmobManager.Instance.ShowInterstitial (unitID, OnRevivalInterstitialCallback, false));

		} else {
			//リワード
			adsCorutine = StartCoroutine (AdmobManager.Instance.ShowReward (OnRewardedCallback));
		}
    }

	// コールバック関数
	protected override void OnRevivalInterstitialCallback(object sender, BaseAds.InterstitialResponseCode responseCode)
	{
		base.OnRevivalInterstitialCallback (sender, responseCode);

		// 広告の状態
		switch (responseCode)
		{
		case BaseAds.InterstitialResponseCode.Begin:
			// Interstitials have no reward step, so isRewarded is cleared here and set on close
			// only while the loading overlay is still up.
			isRewarded = false;
			EventSystemManager.Add (this); //EventSystem無効化

			// 広告を出しはじめたらダイアログと表示してたら消す
			adLoadingDialogObject.SetActive(false);

			break;

		// 閉じたらリトライ可能状態にする
		case BaseAds.InterstitialResponseCode.Closed:
			EventSystemManager.Remove (this); //EventSystem有効化
			if(adLoadingObject.activeSelf)
			{
				isRewarded = true;
				StartCoroutine(OnRevivalInterstitialCoroutine());
			}
			break;
		}
	}

	/// <summary>
	/// 周りの処理が完了しきってからReStartへ（シークエンス処理）
	/// </summary>
	IEnumerator OnRevivalInterstitialCoroutine()
	{

		// Yielding on each keeps StartRevival finished before RewardCloseToRetry starts.
		yield return StartRevival();
		yield return RewardCloseToRetry();
	}

	protected override void OnButtonAdsCancel(object sender, DialogManagerCallbackType type)
	{
		base.OnButtonAdsCancel (sender, type);

		//CANCELならカウントダウン再開
		if (type == DialogManagerCallbackType.CANCEL) {
			// Only CANCEL resumes polling; other dialog results leave the button unmonitored.
			isUpdateButtonRevival = true;
		}

	}
	protected override void OnRewardedCallback(object sender, BaseAds.RewardResponseCode responseCode)
	{
		base.OnRewardedCallback (sender, responseCode);

		switch (responseCode)
		{
		case BaseAds.RewardResponseCode.Closed:
			// isRewarded still false on close means no reward was recorded, so polling resumes and
			// the button can be offered again.
			if (isRewarded == false) {
				
				// 広告を見る前に閉じたので、カウントダウン再開
				isUpdateButtonRevival = true;
			}
			break;
		}
	}
}
