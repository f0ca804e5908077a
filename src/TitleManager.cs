/*
 * Runs the title screen. Awake loads the config, starts the main play-time count, stops the rush
 * one, and sets the normal UI colors before the MenuBase setup runs. While enabled, the screen
 * follows language changes to swap the title image and raises the static isActiveTitle flag that
 * the header reads. Start plays the title music after the dialog fade. OnButtonStart sends a
 * player who has not finished the tutorial straight into a battle with enemy 0, and everyone else
 * to stage select.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections.Generic;

/// <summary>
/// タイトル画面のスクリプト。
/// </summary>
public class TitleManager : MenuBase {
	
	[SerializeField]
	private Image titleImageObject;

	// 設定画面
	[SerializeField]
	private GameObject configCanvasObject;

	// プロフィール画面
	[SerializeField]
	private GameObject profileCanvasObject;
		
	[SerializeField]
	private GameObject titleHeaderObject;

	// 言語別Title画像
	[SerializeField]
	private Sprite[] titleImages = new Sprite[3];

	// タイトル画面が表示されているか
	private static bool m_isActiveTitle = false;
	public static bool isActiveTitle {
		get { return m_isActiveTitle; }
	}

	private void OnUpdateLanguage () {
		int language = (int)TextLocalize.CurrentLanguage;

		// Language values above 2 all use the third title image.
		language = Mathf.Min(language, 2);
		titleImageObject.sprite = titleImages[language];
	}

	/// <summary>
	/// 処理が始まる前に呼ばれる
	/// </summary>
	protected override void Awake() {
		
		SystemConfig.LoadConfig();
		SaveData sdIns = SaveData.Instance;
		sdIns.main.StartCountPlayTime(); // プレイ時間を計らせる
		sdIns.rush.StopCountPlayTime(); // おまけでplaytimeを止めておく
		UIColorController.SetColor (GameUIColorMode.NORMAL);
		base.Awake();
	}
    
    protected override void OnEnable () {
		base.OnEnable();
		SystemConfig.RegisterChangeLanguageCallback(OnUpdateLanguage);
		this.OnUpdateLanguage();
		m_isActiveTitle = true;
	}
	
	protected override void OnDisable () {
		base.OnDisable();
		SystemConfig.UnRegisterChangeLanguageCallback(OnUpdateLanguage);
		m_isActiveTitle = false;
	}
    
    IEnumerator Start () {
        DialogFade df = GetComponent<DialogFade>();
		float waittime = df.GetFadeTime(); // dialog演出として追加
		// The music starts 0.5 s before the fade time ends. Frames of 0.3 s or longer are not
		// counted, so a stall cannot use up the wait; with a 1.2 s fade, 0.7 s of short frames
		// must pass first.
		waittime -= 0.5f;
		if(waittime < 0) {
			waittime = 0.0f;
		}
		while(waittime > 0.0f) {
			if(TimeManager.unscaledDeltaTime >= 0.3f) {
				yield return null;
			} else {
				waittime -= TimeManager.unscaledDeltaTime;
				yield return null;
			}
		}
		AudioManager.Instance.OnPlayBGM("title_clear");
	}
	
	/// <summary>
	/// スタートを押した時
	/// </summary>
	public void OnButtonStart() {
		AudioManager.Instance.OnPlaySE("OK_Button");
		OnFinishTitle();
	}

	/// <summary>
	/// 設定画面を開く
	/// </summary>
	public void OnButtonConfig() {
		AudioManager.Instance.OnPlaySE("OK_Button");
		configCanvasObject.SetActive(true);
	}
	
	/// <summary>
	/// プロフィール画面を開く
	/// </summary>
	public void OnButtonProfile() {
		AudioManager.Instance.OnPlaySE("OK_Button");
		profileCanvasObject.SetActive(true);
	}

	/// <summary>
	/// タイトルを終了し次の画面へ
	/// </summary>
	private void OnFinishTitle() {
		if(!SaveData.Instance.main.IsFinishedTutorial()) {
			// Until the tutorial is finished, enemy 0 is unlocked and its battle starts directly.
			int enemyNum = 0;
			SaveData.Instance.rush.SetUnlocked(enemyNum, true);

			// 初期化してから戦う
			BattleManager.Init();
			BaseEnemy.enemyNumber = enemyNum;

			StartCoroutine(StartNextStage());
		} else {
			// Stage select is opened without fading the BGM.
			StartCoroutine(StartStageSelect(false));
		}
	}

	protected override IEnumerator StartStageSelect(bool isFadeBGM = true) {
		// The header is hidden only after the base transition has finished.
		yield return base.StartStageSelect(isFadeBGM); // BGMの停止のため
		titleHeaderObject.SetActive(false);
	}
}
