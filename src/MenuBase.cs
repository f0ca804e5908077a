using UnityEngine;
using System.Collections;
using System.Text;

using UnityEngine.UI;
using UnityEngine.SceneManagement;

using System.Collections.Generic;

/// <summary>
/// メニュー基底クラス
/// </summary>
public class MenuBase : MonoBehaviour
{	
	/// <summary>
	/// タイトル確認ダイアログオブジェクト
	/// </summary>
	protected GameObject titleNoticeObject;

	/// <summary>
	/// リトライ確認ダイアログオブジェクト
	/// </summary>
	protected GameObject retryNoticeObject;

	/// <summary>
	/// バトルエフェクトオブジェクト
	/// </summary>
	protected GameObject battleEffectObject;

	/// <summary>
	/// フェードアウト用の黒塗りオブジェクト
	/// </summary>
	protected GameObject blackOutImageObject;

	/// <summary>
	/// 広告ローディングオブジェクト
	/// </summary>
	protected GameObject adLoadingObject;

	/// <summary>
	/// 広告ローディングダイアログ部オブジェクト
	/// </summary>
	protected GameObject adLoadingDialogObject;

	/// <summary>
	/// アンロックチェックオブジェクト
	/// </summary>
	protected GameObject unlockCheckObject;

	/// <summary>
	/// ステージ選択オブジェクト
	/// </summary>
	protected GameObject stageSelectObject;

	/// <summary>
	/// ステージ選択画面のヘッダー
	/// </summary>
	protected GameObject headerObject;
	
	/// <summary>
	/// タイトル確認ダイアログプレハブ
	/// </summary>
	[SerializeField] protected GameObject titleNoticePrefab;
	
	/// <summary>
	/// バトルエフェクトプレハブ
	/// </summary>
	[SerializeField] protected GameObject battleEffectPrefab;
	
	/// <summary>
	/// フェードアウト用の黒塗りプレハブ
	/// </summary>
	[SerializeField] protected GameObject blackOutImagePrefab;	
	
	/// <summary>
	/// アンロックチェックプレハブ
	/// </summary>
	[SerializeField] protected GameObject unlockCheckPrefab;

	/// <summary>
	/// ステージ選択プレハブ
	/// </summary>
	[SerializeField] protected GameObject stageSelectPrefab;

	/// <summary>
	/// ステージ選択画面のヘッダー
	/// </summary>
	[SerializeField] protected GameObject headerPrefab;

	/// <summary>
	/// 広告ローディングプレハブ
	/// </summary>
	[Header("広告用")]
	[SerializeField] protected GameObject adLoadingPrefab;
	
	/// <summary>
	/// 広告表示を一時停止するコルーチン
	/// </summary>
	protected Coroutine adsCorutine;

	/// <summary>
	/// 報酬広告で視聴完了したかどうか
	/// </summary>
	protected bool isRewarded;

	protected bool V = true;	// 実機UnityEngine.Debug.Log
	protected bool D = true;	// エディタUnityEngine.Debug.Log

#region mono
	protected virtual void Awake()
	{
		if( D ) UnityEngine.Debug.Log( "[MenuBase] Awake()" );

		// タイトル確認ダイアログ生成
		titleNoticeObject = Instantiate( titleNoticePrefab, transform );


		// リトライ確認ダイアログ生成
		retryNoticeObject = Instantiate( titleNoticePrefab, transform );

		// バトルエフェクト生成
		if( battleEffectPrefab != null )
		{
			battleEffectObject = Instantiate( battleEffectPrefab, transform.parent.transform );
		}
		
		// フェードアウト用の黒塗り生成	
		if( blackOutImagePrefab != null )
		{
			blackOutImageObject = Instantiate( blackOutImagePrefab, transform.parent.transform );
		}

		// 広告ローディング生成
		if( adLoadingPrefab != null )
		{
			adLoadingObject = Instantiate( adLoadingPrefab, transform );
			adLoadingObject.name = adLoadingPrefab.name;
			adLoadingDialogObject = adLoadingObject.transform.Find( "MainDialog" ).gameObject;
			adLoadingObject.GetComponent<DialogManager>().RegisterDialogCallback( OnButtonAdsCancel );
		}

		// アンロックチェック生成
		if( unlockCheckPrefab != null )
		{
			unlockCheckObject = Instantiate( unlockCheckPrefab, transform.parent.transform );
		}

		// ヘッダー生成
		if( headerPrefab != null )
		{
			headerObject = Instantiate( headerPrefab, transform.parent.transform );
		}
		
		// ステージ選択生成
		if( stageSelectPrefab != null )
		{
			stageSelectObject = Instantiate( stageSelectPrefab, transform.parent.transform );
		}

		titleNoticeObject.GetComponent<DialogManager>().RegisterDialogCallback( OnTitleNoticeCallback );
		retryNoticeObject.GetComponent<DialogManager>().RegisterDialogCallback( OnRetryNoticeCallback );
	}

	protected virtual void OnEnable()
	{
	}

	protected virtual void OnDisable()
	{
		EventSystemManager.Remove( this );
	}
#endregion mono

#region callback
	/// <summary>
	/// 広告表示を一時停止するコールバック
	/// </summary>
	/// <param name="sender">送信元のDialogManager</param>
	/// <param name="type">キャンセルタイプ</param>
	protected virtual void OnButtonAdsCancel( object sender , DialogManagerCallbackType type )
	{
		if( D ) UnityEngine.Debug.Log( "OnButtonAdsCancel()" );

		if( type != DialogManagerCallbackType.CANCEL )
		{
        	if( V ) UnityEngine.Debug.Log( "  not Canceled  >> " + type.ToString());
			return;
		}
        if( V ) UnityEngine.Debug.Log( "  CANCEL!" );
		if( adsCorutine != null )
		{
			StopCoroutine( adsCorutine );
		}
		adLoadingObject.GetComponent<DialogManager>().OnDialogClose();
	}

	/// <summary>
	/// タイトルに戻るコールバック
	/// </summary>
	/// <param name="sender">送信元のDialogManager</param>
	/// <param name="type">ダイアログ閉じるタイプ OK/CANCEL</param>
	protected virtual void OnTitleNoticeCallback( object sender , DialogManagerCallbackType type )
	{	
		if( D ) UnityEngine.Debug.Log( "OnTitleNoticeCallback()" );
		switch( type )
		{
		case DialogManagerCallbackType.OK:
			StartCoroutine( StartTitleEffect() );
			break;
		case DialogManagerCallbackType.CANCEL:
			titleNoticeObject.GetComponent<DialogManager>().OnDialogClose();
			break;
		}
	}

	/// <summary>
	/// リトライするコールバック
	/// </summary>
	/// <param name="sender">送信元のDialogManager</param>
	/// <param name="type">ダイアログ閉じるタイプ OK/CANCEL</param>
	protected virtual void OnRetryNoticeCallback( object sender , DialogManagerCallbackType type )
	{
		if( D ) UnityEngine.Debug.Log( "OnRetryNoticeCallback()" );
		switch( type )
		{
		case DialogManagerCallbackType.OK:
			retryNoticeObject.GetComponent<DialogManager>().OnDialogClose();
			OnRetry();

			break;
		case DialogManagerCallbackType.CANCEL:
			retryNoticeObject.GetComponent<DialogManager>().OnDialogClose();
			break;
		}
	}

		
	/// <summary>
	/// 戦闘準備画面に行く前のインタースティシャル広告コールバック
	/// </summary>
	/// <param name="sender">送信者</param>
	/// <param name="responseCode">応答コード</param>
	protected virtual void OnInterstitialCallback( object sender, BaseAds.InterstitialResponseCode responseCode )
	{
		if( D ) UnityEngine.Debug.Log( "OnInterstitialCallback()" );
		switch( responseCode )
		{
		case BaseAds.InterstitialResponseCode.Begin:
			// 広告表示中はイベントを止める
			EventSystemManager.Add( this );
			adLoadingDialogObject.SetActive( false );
			break;
		case BaseAds.InterstitialResponseCode.Closed:
			// 広告表示が終了した
			EventSystemManager.Remove( this );
			if( adLoadingObject.activeSelf )
			{
				StartCoroutine( AdCloseToRetry() );
			}
			break;
		}
	}
	protected virtual void OnInterstitialCallbackGoTitle( object sender, BaseAds.InterstitialResponseCode responseCode )
	{
		if( D ) UnityEngine.Debug.Log( "OnInterstitialCallbackGoTitle()" );
		switch( responseCode )
		{
		case BaseAds.InterstitialResponseCode.Begin:
			// 広告表示中はイベントを止める
			EventSystemManager.Add( this );
			adLoadingDialogObject.SetActive( false );
			break;
		case BaseAds.InterstitialResponseCode.Closed:
			// 広告表示が終了した
			EventSystemManager.Remove( this );
			if( adLoadingObject.activeSelf )
			{
				StartCoroutine( AdCloseToTitle() );
			}
			break;
		}
	}

	protected virtual void OnRewardedCallback( object sender, BaseAds.RewardResponseCode responseCode )
	{
		if( D ) UnityEngine.Debug.Log( "OnRewardedCallback()" );
		switch( responseCode )
		{
		case BaseAds.RewardResponseCode.Begin:
			isRewarded = false;
			// 広告表示中はイベントを止める
			EventSystemManager.Add( this );
			adLoadingDialogObject.SetActive( false );
			break;
		case BaseAds.RewardResponseCode.Closed:
			if( D ) UnityEngine.Debug.Log( "OnRewardedCallback() : ClOSED" );
			// 広告表示が終了した
			EventSystemManager.Remove( this );
			if( adLoadingObject.activeSelf )
			{
				StartCoroutine( RewardCloseToRetry() );
			}
			break;
		case BaseAds.RewardResponseCode.Rewarded:
			if( D ) UnityEngine.Debug.Log( "OnRewardedCallback() : REWARDED" );
			isRewarded = true;
			// 広告視聴完了時にリトライ
			StartCoroutine( StartRevival() );
			break;
		}
	}
#endregion callback

#region coroutine
	/// <summary>
	/// 広告をスキップするコルーチン
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	protected IEnumerator AdSkip()
	{
		yield return new WaitForSecondsRealtime( 1.0f );

		EventSystemManager.Remove( this );
		StartCoroutine( AdCloseToRetry() );
	}
	
	/// <summary>
	/// タイトルに戻るコルーチン(広告あり)
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	protected IEnumerator StartTitleEffect()
	{
		yield return StartTitleEffect( false );	// 広告フラグ	false:あり true:なし
	}
	protected IEnumerator StartTitleEffect( bool isNoAds = false )
	{
		// ネットワーク広告
		yield return StartTitleEffect( isNoAds ? BackTitleAdsMode.NOADS : BackTitleAdsMode.AUTO );
	}
	protected IEnumerator StartTitleEffect( BackTitleAdsMode _backTitleAdsMode = BackTitleAdsMode.AUTO )
	{
		if( D ) UnityEngine.Debug.Log( "StartTitleEffect()" );
		blackOutImageObject.SetActive( true );
		ImageColorEffector imgEff = blackOutImageObject.GetComponent<ImageColorEffector>();
		imgEff.SetEffect( ImageColorEffectType.Fade );
		AudioManager.Instance.OnFadeOutBGM( imgEff.effectTime );
		yield return imgEff.OnEffect();

		SaveData.Instance.Save();

		// テスト
		AudioManager.Instance.OnStopBGM();

		bool adFlag = false;
		string unitId;
		switch( _backTitleAdsMode )
		{
		case BackTitleAdsMode.NOADS:
			adFlag = false;
			unitId = null;
			break;
		case BackTitleAdsMode.FORCE_MOVIE:
			adFlag = true;
			unitId = HP1Admob.GetIntersitialUnitId();
			break;
		case BackTitleAdsMode.FORCE:
			adFlag = true;
			unitId = HP1Admob.GetIntersitialNonMovieUnitId();
			break;
		default:
			// 広告表示するかどうか
			unitId = HP1Admob.GetIntersitialNonMovieUnitId();
			if( AdmobManager.Instance.IsUseAds() == false || AdmobManager.Instance.GetTimeElpasedInterstitialAll() < BaseParam.Instance.GetInt( "ADMOB_INTERSTITIAL_INTERVAL" ) )
			{
				adFlag = false;
			}
			else
			{
				adFlag = true;
			}
			break;
		}
		if( adFlag == false )
		{
			// 広告無しの場合
			SceneManager.LoadScene( "Title" );
			yield break;
		}

		// 広告表示の場合
		adLoadingObject.SetActive( true );
		adLoadingDialogObject.SetActive( true );
		adLoadingObject.GetComponent<DialogManager>().RegisterDialogCallback( OnAdloadingCallbackGoTitle );
		adsCorutine = StartCoroutine( AdmobManager.Instance.ShowInterstitial( unitId, OnInterstitialCallbackGoTitle, true ) );	// 動画広告のみ
	}

	private void OnAdloadingCallbackGoTitle( object sender , DialogManagerCallbackType type )
	{
		if( type != DialogManagerCallbackType.CANCEL )
		{
			return;
		}
		// 広告のローディング中にキャンセルされた場合
		EventSystemManager.Remove( this );
		if( adLoadingObject.activeSelf )
		{
			StartCoroutine( AdCloseToTitle() );
		}
	}
	
	/// <summary>
	/// タイトルに戻るコルーチン(広告なし)
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	protected IEnumerator StartTitleEffectNoAds()
	{
		if( D ) UnityEngine.Debug.Log( "StartTitleEffectNoAds()" );
		yield return StartTitleEffect( true );	// 広告フラグ	false:あり true:なし
	}
	
	/// <summary>
	/// リトライトルに戻るコルーチン
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	protected IEnumerator StartRetry()
	{
		if( D ) UnityEngine.Debug.Log( "StartRetry()" );

		int enemyNumber = BaseEnemy.enemyNumber;	// ステージ選択時に設定された値を確保

		BattleManager.Init();

		BaseEnemy.enemyNumber = enemyNumber;	// BaseEnemyのstaticな色情報を復元

		SaveData.Instance.main.totalRetry++;
		yield return StartNextStage();
	}
	
	protected IEnumerator StartRevival()
	{
		if( D ) UnityEngine.Debug.Log( "StartRevival()" );
		// セーブのインクリメント
		SaveData.Instance.main.totalRetry++;
		SaveData.Instance.Save ();

		// フレームをまたぐ
		yield return null;

		// 次バトルへ
		BattleManager.main.Revival(this.GetComponent<DialogManager> ());
	}

	/// <summary>
	/// 次のバトルに行くコルーチン
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	protected IEnumerator StartNextStage()
	{
		if( D ) UnityEngine.Debug.Log( "StartNextStage()" );
		BattleEffector be = battleEffectObject.GetComponent<BattleEffector>();
		battleEffectObject.SetActive( true );
		yield return be.OnEffect();

		SaveData.Instance.Save();
		SceneManager.LoadScene( "Battle" );
	}
#endregion coroutine
#region coroutine_ad
	/// <summary>
	/// 広告閉じてリトライするコルーチン
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	private IEnumerator AdCloseToRetry()
	{
		if( D ) UnityEngine.Debug.Log( "AdCloseToRetry()" );

		// 待ちの間にクリックされると面倒なのでクリックをロク
		EventSystemManager.Add( this );

		yield return adLoadingObject.GetComponent<DialogManager>().OnDialogCloseCoroutine();
		adLoadingObject.SetActive( false );
		StartCoroutine( StartRetry() );

		// ロックを解除
		EventSystemManager.Remove( this );
	}
	
	/// <summary>
	/// 広告閉じてタイトルに戻るコルーチン
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	private IEnumerator AdCloseToTitle()
	{
		if( D ) UnityEngine.Debug.Log( "AdCloseToTitle()" );

		// 待ちの間にクリックされると面倒なのでクリックをロク
		EventSystemManager.Add( this );

		yield return adLoadingObject.GetComponent<DialogManager>().OnDialogCloseCoroutine();
		adLoadingObject.SetActive( false );
		EventSystemManager.Remove( this );

		SceneManager.LoadScene( "Title" );
	}
	
	/// <summary>
	/// 広告閉じてリトライするコルーチン
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	protected IEnumerator RewardCloseToRetry()
	{
		if( D ) UnityEngine.Debug.Log( "RewardCloseToRetry()" );
		
		// 待ちの間にクリックされると面倒なのでクリックをロク
		EventSystemManager.Add( this );
		
		yield return adLoadingObject.GetComponent<DialogManager>().OnDialogCloseCoroutine();
		adLoadingObject.SetActive( false );
		if( isRewarded == false )
		{
			// リワード広告が終了したが、タイミングずれで 広告視聴完了ではない
			if( D ) UnityEngine.Debug.Log ( "isRewarded == false" );
		}
		else
		{
			if( D ) UnityEngine.Debug.Log ( "isRewarded == true" );
		}
		
		// ロックを解除
		EventSystemManager.Remove( this );
	}
#endregion coroutine_ad
#region handler_button
	/// <summary>
	/// 次に進むボタンを押したとき
	/// </summary>
	public void OnButtonNext()
	{
		if( D ) UnityEngine.Debug.Log ( "OnButtonNext()" );
		AudioManager.Instance.OnPlaySE( "OK_Button" );
		StartCoroutine( StartNextStage() );
	}

	public virtual void OnButtonRevival()
	{
	}

	/// <summary>
	/// インタースティシャル広告表示完了時のコールバック
	/// </summary>
	/// <param name="sender">Message send</param>
	/// <param name="responseCode">Response code.</param>
	protected virtual void OnRevivalInterstitialCallback(object sender, BaseAds.InterstitialResponseCode responseCode)
	{
		
	}

	/// <summary>
	/// リトライボタンを押したとき
	/// </summary>
	public virtual void OnButtonRetry()
	{
		AudioManager.Instance.OnPlaySE( "OK_Button" );
		OnRetry();
	}
	protected virtual void OnRetry()
	{
		if( D ) UnityEngine.Debug.Log( "OnRetry()" );

		// 広告表示するかどうか
		string unitId = HP1Admob.GetIntersitialNonMovieUnitId();
		if( D ) UnityEngine.Debug.Log( "    >>> " + BaseParam.Instance.GetInt( "ADMOB_INTERSTITIAL_INTERVAL" ).ToString() );
		if( AdmobManager.Instance.IsUseAds() == false || AdmobManager.Instance.GetTimeElpasedInterstitialAll() < BaseParam.Instance.GetInt( "ADMOB_INTERSTITIAL_INTERVAL" ) )
		{
			// 広告無しの場合
			StartCoroutine( StartRetry() );
			return;
		}
		
		// 広告表示の場合
		adLoadingObject.SetActive( true );
		adLoadingDialogObject.SetActive( true );
		adsCorutine = StartCoroutine( AdmobManager.Instance.ShowInterstitial( unitId, OnInterstitialCallback, true ) );	// 動画広告のみ
	}

	/// <summary>
	/// タイトルボタンを押したとき
	/// </summary>
	public virtual void OnButtonTitle()
	{
		AudioManager.Instance.OnPlaySE( "OK_Button" );
		StartCoroutine( StartTitleEffect() );
	}
	public virtual void OnButtonTitleShowDialog()
	{
		AudioManager.Instance.OnPlaySE("OK_Button");
		titleNoticeObject.SetActive(true);
	}

	/// <summary>
	/// ステージ選択画面に戻る
	/// </summary>
	public void OnButtonStageSelect()
	{
		AudioManager.Instance.OnPlaySE("OK_Button");

		StartCoroutine( StartStageSelect() );
	}
	
	/// <summary>
	/// ステージ選択画面に戻る
	/// </summary>
	protected virtual IEnumerator StartStageSelect( bool isFadeBGM = true )
	{
		blackOutImageObject.SetActive(true);
		ImageColorEffector imgEff = blackOutImageObject.GetComponent<ImageColorEffector>();
		imgEff.SetEffect( ImageColorEffectType.Fade );
		if( isFadeBGM )
		{
			AudioManager.Instance.OnFadeOutBGM( imgEff.effectTime );
		}
		yield return imgEff.OnEffect();
		SaveData.Instance.Save();
		yield return null;	// その間に動かさない (これをキャンセルするとステージ選択画面が動くのが見えてしまう)
		gameObject.SetActive(false);
		blackOutImageObject.GetComponent<Canvas>().sortingOrder = 201;
		unlockCheckObject.GetComponent<UnlockCheckManager>().RegisterUnlockCheckedCallback( ShowStageSelect );
		unlockCheckObject.SetActive(true);
	}

	protected void ShowStageSelect()
	{
		stageSelectObject.SetActive(true);	// ここで動き出す
		headerObject.SetActive(true);
	}

	/// <summary>
	/// スクリーンショットボタンを押したとき
	/// </summary>
	public void OnButtonScreenShot()
	{
		StartCoroutine( ScreenShotCoroutine() );
	}

	/// <summary>
	/// スクリーンショットを取るコルーチン
	/// </summary>
	/// <returns>コルーチンの結果 YieldInstruction</returns>
	private IEnumerator ScreenShotCoroutine()
	{
		yield return ScreenShotter.CreateCoroutine ( false );
		yield return null;

		string path = ScreenShotter.Save();
		SocialConnector.SocialConnector.Share( "test", null, path);
	}
#endregion handler_button

#region util
	protected enum BackTitleAdsMode
	{
		AUTO = 0,
		NOADS = 1,
		FORCE = 2,
		FORCE_MOVIE = 3,
	}
	
	/// <summary>
	/// AndroidのストアURLをGoogleStageから取得
	/// </summary>
	/// <returns>AndroidのストアURL</returns>
	protected string GetAndroidStoreUrl()
	{
		return BaseParam.Instance.GetString( "ANDROID_STORE_URL" );
	}

	/// <summary>
	/// iOSのストアURLをGoogleStageから取得
	/// </summary>
	/// <returns>iOSのストアURL</returns>
	protected string GetIOSStoreUrl()
	{
		return string.Format( "https://itunes.apple.com/app/id{0}", BaseParam.Instance.GetString( "IOS_STORE_ID" ) );
	}

	/// <summary>
	/// ストアURLを取得
	/// </summary>
	/// <returns>ストアURL</returns>
	protected string GetStoreUrl()
	{
		string url = string.Empty;
#if UNITY_IOS
		url = GetIOSStoreUrl();
#else
		url = GetAndroidStoreUrl();
#endif
		return url;
	}

	/// <summary>
	/// つぶやきの文言を置き換える
	/// </summary>
	/// <param name="text">つぶやきの元</param>
	/// <returns>置き換えられたつぶやきの文言</returns>
	protected string ReplaceTweetText(string text)
	{
		int enemyNumber = BaseEnemy.enemyNumber;
		string enemyName = LocalizeManager.GetText(1001 + enemyNumber);
		text = text.Replace("[enemy]", enemyName);
		text = text.Replace("[enemyname]", enemyName);
		text = text.Replace("[ios_store_url]", GetIOSStoreUrl() );
		text = text.Replace("[android_store_url]", GetAndroidStoreUrl() );
		text = text.Replace("[stage_turn]", (BattleManager.turnCntStage + 1).ToString());
		text = text.Replace("[stage_maxdamage]", BattleManager.maxDamage.ToString());
		text = text.Replace("[all_maxdamage]", SaveData.Instance.rush.GetTotalDamageAll().ToString());
		text = text.Replace("[all_turn]", SaveData.Instance.rush.GetDefeatTurnAll().ToString());
		return text;
	}

	/// <summary>
	/// つぶやきを投稿する
	/// </summary>
	/// <param name="tweetMsg">つぶやき文言</param>
	/// <param name="imagePath">画像パス</param>
	protected void SendTweet( string tweetMsg, string imagePath = null )
	{
		SocialConnector.SocialConnector.Share( tweetMsg, string.Empty, imagePath );
	}
#endregion util
}
