/*
 * Shows the stage clear result. Awake reads the finished battle's turn count, max damage and enemy
 * id from static battle state, fills in the enemy image, name and turn texts, and hooks the result
 * dialog. When the dialog reports it has opened, stars light one by one for the rate earned in
 * this clear, then a screenshot is taken. OK tweets; cancel fades out, saves, runs the unlock
 * check and then returns to the title. A static flag lets other code ask whether the result is
 * active.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;

public class StageClearManager : ResultBase {

	// Gameobject
	[Header("Images")]
	[SerializeField] private UnityEngine.Sprite starSprite;
	[SerializeField] private UnityEngine.Sprite shadowStarSprite;
	[Header("Objects")]
	[SerializeField] private SpriteAtlas atlas;
	[SerializeField] private Image[] starObjects = new Image[3];
	[SerializeField] private Image enemyImage;
	[SerializeField] private Text enemyNameText;
	[SerializeField] protected Text clearTurnText;
	[SerializeField] protected Text minTurnText;


	protected int turnCntStage;
	
	protected int stageMaxDamage;

	protected int enemyId;

	protected DefeatScoreRate scoreRate;

	private const int SKIP_ENEMY_IMAGE = 7;

	private static bool _isActiveResult = false;
	

	// **********************************

	protected override void ChangeUIColor() {

	}

	protected override void Awake() {

		base.Awake();

		stageMaxDamage = BattleManager.maxDamage;
		// The turn count shown and rated is BattleManager.turnCntStage plus one.
		turnCntStage = BattleManager.turnCntStage + 1;
		enemyId = BaseEnemy.enemyNumber;

		int minTurn = SaveData.Instance.rush.GetDefeatTurn(enemyId);

		int skipNum;
		// Atlas sprite index: enemy 3 gives (3 - 1) * 7 = 14, so "enemy_14" is loaded; enemy 0
		// uses 35.
		if(enemyId >= 1) {
			skipNum = (enemyId - 1) * SKIP_ENEMY_IMAGE;
		} else {
			skipNum = 35;
		}
		enemyImage.sprite = atlas.GetSprite("enemy_" + skipNum);
		enemyNameText.text = LocalizeManager.GetText(1001 + enemyId);
		clearTurnText.text = string.Format(LocalizeManager.GetText(285), turnCntStage);
		minTurnText.text = string.Format(LocalizeManager.GetText(286), minTurn);

		DialogManager dm = GetComponent<DialogManager>();
		dm.RegisterDialogCallback(OnDialogCallback);

	}

	/// <summary>
	/// クリアスコアに応じて星を光らせる。
	/// </summary>
	/// <returns>The coroutine.</returns>
	private IEnumerator AnimationCoroutine(DefeatScoreRate rate) {

		// 星光らせアニメーション
		int rateInt = (int)rate;
		int id = 0;
		// Lights as many stars as the integer value of rate, up to three. For a value of 2, star 0
		// lights, a 0.3 s pause follows, star 1 lights, and the loop breaks without a further
		// pause. A value of 0 or less lights none.
		for(int i = 1; i <= 3; i++) {
			if(rateInt >= i) {
				starObjects[id].sprite = starSprite;
				Animator starAnime = starObjects[id].GetComponent<Animator>();
				starAnime.Play("GetStar");
				// One frame passes so the Animator has entered GetStar before its progress is
				// polled.
				yield return null;
				while(starAnime.GetCurrentAnimatorStateInfo(0).normalizedTime < 1.0f) {
					yield return null;
				}
				AudioManager.Instance.OnPlaySE("star_get");
				id += 1;

				if(rateInt == id) {
					break;
				}

				yield return new WaitForSecondsActiveTime(0.3f);
			} else {
				break;
			}
		}
		// The screenshot is taken after the last star is lit, and EventSystemManager.Remove pairs
		// with the Add made in OnEnable.
		yield return ScreenShotter.CreateCoroutine(false);
		EventSystemManager.Remove(this);
	}

	protected override void OnEnable() {

		_isActiveResult = true;

		EventSystemManager.Add(this);

		base.OnEnable();
	}

	protected override void OnDisable() {

		_isActiveResult = false;

		EventSystemManager.Remove(this);

		base.OnDisable();
	}

	public static bool IsActive() {
		return _isActiveResult;
	}

	// ボタンが押された時
	/**
	 *  ツイートする
	 */
	public override void OnButtonTweet() {

		AudioManager.Instance.OnPlaySE("OK_Button");

		string path = ScreenShotter.Save();
		
		string txt = BaseText.data[191].text.GetText();
		SendTweet(ReplaceTweetText(txt), path);
	}

	/// <summary>
	/// ダイアログを何か押された時
	/// </summary>
	protected void OnDialogCallback(object sender, DialogManagerCallbackType type) {
		switch(type) {
		case DialogManagerCallbackType.OPENED:
			// The rate comes from this clear's turn count, not from the saved best turn shown in
			// minTurnText.
			DefeatScoreRate rate = StarCalc.GetStar(enemyId, turnCntStage);
			StartCoroutine(AnimationCoroutine(rate));
			break;
		case DialogManagerCallbackType.OK:
			OnButtonTweet();
			break;
		case DialogManagerCallbackType.CANCEL:
			OnButtonTitle();
			break;
		}
	}

	/// <summary>
	/// タイトルへ戻る
	/// </summary>
	public override void OnButtonTitle() {

		AudioManager.Instance.OnPlaySE("OK_Button");
		StartCoroutine(StartUnlockCheck());
	}
	protected IEnumerator StartUnlockCheck(bool isFadeBGM = true) {

		GameObject blackOutImageObject = Instantiate(blackOutImagePrefab, transform.parent.transform);
		blackOutImageObject.SetActive(true);

		ImageColorEffector imgEff = blackOutImageObject.GetComponent<ImageColorEffector>();
		imgEff.SetEffect(ImageColorEffectType.Fade);

		if(isFadeBGM) {	// デフォでフェードアウト
			AudioManager.Instance.OnFadeOutBGM(imgEff.effectTime);
		}
		yield return imgEff.OnEffect();

		// フェードした後、フェード絵で上書きされるようにする
		gameObject.GetComponent<Canvas>().sortingOrder = 200;

		// 解放確認する前にセーブ
		SaveData.Instance.Save();
		// After saving, one frame passes before the overlay's sorting order is raised to 299,
		// above this canvas's 200, so the black fade image stays on top of the result while the
		// unlock check runs.
		yield return null;
		blackOutImageObject.GetComponent<Canvas>().sortingOrder = 299;

		// 解放ダイアログを表示
		unlockCheckObject.GetComponent<UnlockCheckManager>().RegisterUnlockCheckedCallback(BackTitle);
		// BackTitle is registered before activation, so the unlock check can call it when it
		// finishes and the forced-movie title transition starts.
		unlockCheckObject.SetActive(true);
	}

	private void BackTitle() {
		StartCoroutine(StartTitleEffect(MenuBase.BackTitleAdsMode.FORCE_MOVIE));
	}
}
