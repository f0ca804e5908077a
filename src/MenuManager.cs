/*
 * Extends the base menu so its buttons fit the current scene. Each time it is enabled it records
 * whether the active scene is "Battle". It hides the retry button outside battle and the privacy
 * policy button inside it, and hides the title and option buttons while the title screen is
 * active. The battle flag then decides whether Title and Retry ask first through the notice
 * dialogs built in the base Awake, and which text the tweet uses.
 */
using UnityEngine;
using System.Text;
using System.Security.Cryptography;


using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// メニュー管理クラス
/// </summary>
public class MenuManager : MenuBase
{
	/// <summary>
	/// コンフィグオブジェクト
	/// </summary>
	private GameObject		configObject	= null;
	/// <summary>
	/// Created on the first OnButtonDebug and reused by later presses.
	/// </summary>
	private GameObject		debugObj	= null;


	/// <summary>
	/// リトライボタンオブジェクト
	/// </summary>
	[Header( "" )]
	[SerializeField] private GameObject retryButtonObject;

	/// <summary>
	/// タイトルボタンオブジェクト
	/// </summary>
	[SerializeField] private GameObject titleButtonObject;

	/// <summary>
	/// オプションボタンオブジェクト
	/// </summary>
	[SerializeField] private GameObject optionButtonObject;

	/// <summary>
	/// プライバシーポリシーボタンオブジェクト
	/// </summary>
	[SerializeField] private GameObject privacyButtonObject;

	/// <summary>
	/// デバッグボタンオブジェクト
	/// </summary>
	[SerializeField] private GameObject debugButtonObject;

	/// <summary>
	/// コンフィグオブジェクトのプレハブ
	/// </summary>
	[SerializeField] private GameObject configObjectPrefab;
	[SerializeField]
	private GameObject		debugObjectPrefab	= null;


	/// <summary>
	/// バトルシーンかどうか
	/// </summary>
	private bool isSceneBattle;

#region mono
	protected override void Awake()
	{
		// The base setup must run first because it creates the title and retry notice dialogs that
		// the battle branches below show.
		base.Awake();
		// コンフィグ生成
		configObject = Instantiate( configObjectPrefab, transform );
		// Dialogコールバック
		GetComponent<DialogManager>().RegisterDialogCallback( OnDialogButton );
	}

	protected override void OnEnable()
	{
		// バトルシーンの場合
		isSceneBattle = false;
		// The flag is reset on every enable, so it follows the scene the menu is shown in. Buttons
		// hidden below are not shown again by this class.
		if( SceneManager.GetActiveScene().name == "Battle" )
		{
			isSceneBattle = true;
		}

		// シーンに適するようにボタン制限
		if( isSceneBattle == false )
		{
			// バトルシーンではない場合
			HideRetryButton();
		}
		else
		{
			// バトルシーンではある場合
			HidePrivacyPolicyButton();
		}

		// タイトル表示時は混乱を防ぐため、一部操作を外す
		if( TitleManager.isActiveTitle )
		{
			// Both buttons stay hidden while TitleManager.isActiveTitle is true, in any scene.
			HideTitleButton();
			HideOptionButton();
		}

		base.OnEnable();

		// スクリーンショット更新
		StartCoroutine( ScreenShotter.CreateCoroutine(false) );
	}	
#endregion mono
#region callback
	/// <summary>
	/// 設定ボタンを押したとき
	/// </summary>
	public void OnButtonConfig()
	{
		AudioManager.Instance.OnPlaySE( "OK_Button" );
		configObject.SetActive( true );
	}

	/// <summary>
	/// リトライボタンを非表示にする
	/// </summary>
	private void HideRetryButton()
	{
		retryButtonObject.SetActive( false );
	}
		
	/// <summary>
	/// タイトルボタンを非表示にする
	/// </summary>
	public void HideTitleButton()
	{
		titleButtonObject.SetActive( false );
	}
	
	/// <summary>
	/// プライバシーポリシーボタンを非表示にする
	/// </summary>
	public void HidePrivacyPolicyButton()
	{
		privacyButtonObject.SetActive( false );
	}
	/// <summary>
	/// オプションボタンを非表示にする
	/// </summary>
	public void HideOptionButton()
	{
		optionButtonObject.SetActive( false );
	}

	/// <summary>
	/// ダイアログボタンコールバック
	/// </summary>
	/// <param name="sender">Sender.</param>
	/// <param name="type">Type.</param>
	private void OnDialogButton(object sender, DialogManagerCallbackType type)
	{
		switch (type)
		{
		// OK and CANCEL both close whichever dialog sent the callback. Other types are ignored.
		case DialogManagerCallbackType.OK:
		case DialogManagerCallbackType.CANCEL:
			// OKの場合もCANCELの場合もクローズ
			((DialogManager)sender).OnDialogClose ();
			break;
		default:
			break;
		}

	}
#endregion callback
#region handler_button
	public override void OnButtonTitle()
	{
		AudioManager.Instance.OnPlaySE( "OK_Button" );
		// In battle the title notice asks first. Its OK callback in the base class starts the fade
		// back to the title.
		if( isSceneBattle )
		{
			// バトルシーンにいる場合
			titleNoticeObject.SetActive( true );
			return;
		}
		StartCoroutine( StartTitleEffect() );
	}

	/// <summary>
	/// リトライボタンを押したとき
	/// </summary>
	public override void OnButtonRetry()
	{
		AudioManager.Instance.OnPlaySE( "OK_Button" );
		// In battle the retry notice asks first. Its OK callback closes it and then calls OnRetry.
		if( isSceneBattle )
		{
			// バトルシーンにいる場合
			retryNoticeObject.SetActive( true );
			return;
		}
		// Outside battle, OnRetry decides straight away whether an interstitial ad plays before
		// the retry.
		OnRetry();
	}
	
	/// <summary>
	/// プライバシーポリシーボタンを押したとき
	/// </summary>
	public void OnButtonPrivacyPolicy()
	{
		string url = BaseParam.Instance.GetString( "PRIVACY_POLICY_URL" );
		Application.OpenURL( url );
	}

	/// <summary>
	/// Tweetボタンを押したとき
	/// </summary>
	public void OnButtonTweet()
	{
		AudioManager.Instance.OnPlaySE( "OK_Button" );

		// The saved screenshot path is shared as the tweet image.
		string imagePath = ScreenShotter.Save();

		string tweetMsg;
		// 状況に応じてツイート文を分岐させる
		if( isSceneBattle )
		{
			// バトルシーンにいる場合
			tweetMsg = BaseText.data[ 194 ].text.GetText();
		}
		else
		{
			// それ以外の場合
			tweetMsg = BaseText.data[ 193 ].text.GetText();
		}

		// The chosen text has its placeholders, such as [enemy] and [stage_turn], filled in before
		// it is shared.
		SendTweet( ReplaceTweetText( tweetMsg ), imagePath );
	}


	/// <summary>
	/// デバッグボタンを押したとき
	/// </summary>
	public void OnButtonDebug()
	{
		AudioManager.Instance.OnPlaySE( "OK_Button" );

		if( debugObj == null )
		{
			// デバッグオブジェクト生成
			debugObj = Instantiate( debugObjectPrefab, transform );
		}
		debugObj.SetActive( true );
	}
#endregion handler_button
}
