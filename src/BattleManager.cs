/*
 * Runs one battle scene: the intro sequence, dragging the player's piece, charging attack power,
 * and the death and revival sequences. Start picks the normal or last-battle intro coroutine. Each
 * intro keeps input off through the static isNotCtrl flag and sets BaseEnemy.isStart when it ends.
 * Update moves pcPosition by the per-frame drag delta, clamps it inside moverect and spawns tinted
 * afterimage copies that FixedUpdate fades out. Static turn and damage counters outlive the scene
 * until Init resets them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class BattleManager : MonoBehaviour {
	public Toggle muteki;
	[HideInInspector]
	public static int turnCnt;
	[HideInInspector]
	public static int turnCntStage;

	/// <summary>
	/// Per-instance sum of power snapshots taken by AddTotalPowerSub; AddTotalPower adds it into
	/// the static totalDamage.
	/// </summary>
	private int totalDamageSub;

	/// <summary>
	/// Highest truncated power seen by GetPower; static, so it carries across scene loads until
	/// Init.
	/// </summary>
	public static int maxDamage;

	//総額威力
	public static int totalDamage = 0;

	public GameObject reviewDialog;
	public Transform pcPosition;

	public GameObject pc;
	public ParticleSystem effectdot;
	public RectTransform moverect;
	Vector3 StartPos, EndPos;


	public GameObject[] colors_lastbattle;
	public GameObject[] colors;
	/// <summary>
	/// Packed colour values in the formats GetRgbColor reads; SetColor applies one of them to every
	/// element of colors.
	/// </summary>
	uint clearColor = UIColorController.CLEAR_COLOR;
	uint normalColor = UIColorController.NORMAL_COLOR;
	uint deadColor = UIColorController.DEAD_COLOR;

	public Text powerText;
	public Text hpText;
	public Text turnText;
	public Text messageText;
	public Text pcnameText;

	public Image battlefieldImage;
	public RectTransform battlefield;
	public RectTransform lastfield;

	public Image enemyImage;

	public Image whiteImage;
	public Image blackImage;

	public RectTransform pclastposition;
	public RectTransform messageRectTransform;
	/// <summary>
	/// Kept as float so small per-frame gains from Time.deltaTime accumulate; shown and returned
	/// truncated to int, capped at 9999999 by AddPower and floored at 0 by PowerDown.
	/// </summary>
	private float power;

	public Transform canvas;
	public Transform pcparent;

	/// <summary>
	/// Assigned in Start; Revival and Death reach the scene's instance through it.
	/// </summary>
	public static BattleManager main = null;
	/// <summary>
	/// Grows by elapsed seconds each AddPower call, so the gain speeds up the longer power is
	/// charged; PowerInit puts it back to 1.
	/// </summary>
	private float powerRate = 1.0f;

	private float afterimageCnt = 0;

	public Text starNum;

	/// <summary>
	/// Id of the first touch when a drag began; Update ends the drag once the current first touch
	/// has a different id.
	/// </summary>
	private int fingerID = -1;

	//残像用
	List<GameObject> afterimage = new List<GameObject>();
	/// <summary>
	/// Parallel to afterimage: the same index holds that copy's remaining life in seconds, so both
	/// lists must be added to and removed from together.
	/// </summary>
	List<float> afterimagetime = new List<float>();
	private const float afterimageLife = 1.0f;

	private Camera mainCamera;

	[SerializeField]
	private HeaderCanvasManager headerManager;

	/// <summary>
	/// Key into BaseText.data for the shown message, kept so a language change can render it again.
	/// </summary>
	int messageID = 0;

	public bool isMutekiBreak = false;

	public GameObject menu;
	public GameObject gameover;
	public Button menuButton;

	/// <summary>
	/// Set only by the last-battle intro; locks dragging to the horizontal axis and is what
	/// GetLastBattle reports.
	/// </summary>
	bool isOnlyX = false;

	bool isEndTap = false;
	[HideInInspector]
	public bool isTutorial = false;
	/// <summary>
	/// Set by AddPower in frames where power is charged; Update compares it with the previous
	/// frame's value to put back the walk sprite once charging stops.
	/// </summary>
	bool isPCAddPower = false;
	bool isPCAddPowerOld = false;

	/// <summary>
	/// Advanced by AddPower and wrapped to 0 by Update once past 1; the near-walk sprite is forced
	/// only while it is below 0.5, which makes the sprite flicker.
	/// </summary>
	float pikaTime = 0;

	public AnimationCurve nearRateCurve;

	public CanvasGroup endroll;

	/// <summary>
	/// Keeps NextTitle from starting more than once.
	/// </summary>
	bool isNextScene = false;

	/// <summary>
	/// Fills the message box from messageID, replacing the [enemy] placeholder with the enemy's
	/// name text; an unknown messageID leaves the box unchanged.
	/// </summary>
	private void MessageUpdate() {

		if (!BaseText.data.ContainsKey(this.messageID)) {
			return;
		}

		string messageText = BaseText.data[this.messageID].text.GetText();
		messageText = messageText.Replace("[enemy]", BaseText.data[this.GetComponent<BaseEnemy>().GetNameID()].text.GetText());

		this.messageText.text = "" + messageText;
	}

    public void TutorialColor()
    {
        SetColor(clearColor);
    }


    public void Revival(DialogManager dialog)
    {
        StartCoroutine(RevivalCoroutine(dialog));
    }

    /// <summary>
    /// Waits for the dialog to close before restoring play: control back on, normal time scale, an
    /// invincibility period, enemy revival, normal colours and menu, HP shown as 1. Clearing
    /// isTouch means a fresh press is needed before dragging resumes.
    /// </summary>
    public IEnumerator RevivalCoroutine(DialogManager dialog)
    {
        yield return dialog.OnDialogCloseCoroutine();
        isNotCtrl = false;
        isDeath = false;
        TimeScaleManager.SetRate(1.0f);
        StartCoroutine(Muteki());
        GetComponent<BaseEnemy>().Revival();
        main.SetHinshiColor();
        main.menuButton.enabled = true;
        GetComponent<BattleManager>().hpText.text = "HP: " + 1;
        isTouch = false;
        GetComponent<BulletManager>().ReStart();
    }

	/// <summary>
	/// Turns the muteki toggle on and swaps between walk and near-walk sprites every 0.1 s until
	/// the toggle is turned off or isMutekiBreak is set. WaitForSeconds follows scaled time, so the
	/// blinking halts while the time scale is 0.
	/// </summary>
	IEnumerator Muteki() {
		pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.nearwalk);

		print("無敵");

		BattleManager.main.isMutekiBreak = false;
		muteki.isOn = true;
		int  cntF = 0;
		while (muteki.isOn) {
			if (cntF % 2 == 0) {
				pc.GetComponent<PlayerAnimation>().ChengeSprite(PlayerAnimation.Type.walk, 0);
			} else {
				pc.GetComponent<PlayerAnimation>().ChengeSprite(PlayerAnimation.Type.nearwalk, 0);
			}

			if (isMutekiBreak) {
				break;
			}

			cntF++;
			yield return new WaitForSeconds(0.1f);
		}

		muteki.isOn = false;

		print("無敵解除");
		pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.walk);
	}

	/// <summary>
	/// イベント登録
	/// </summary>
	void OnEnable()
	{
		// イベント登録
		SystemConfig.RegisterChangeLanguageCallback(this.OnUpdateLanguage);
		// Run once right away so the texts show the current language before any change event
		// arrives.
		this.OnUpdateLanguage();
		this.headerManager.RegisterMenuDialogCallback(this.OffMenuCallback);
	}

	/// <summary>
	/// イベント解除
	/// </summary>
	void OnDisable()
	{
		// イベント解除
		SystemConfig.UnRegisterChangeLanguageCallback(this.OnUpdateLanguage);
		this.headerManager.UnRegisterMenuDialogCallback(this.OffMenuCallback);
	}

    private void OnUpdateLanguage()
    {
        this.MessageUpdate();
        // テキスト更新
        this.powerText.text = "" + BaseText.data[11101].text.GetText() + ": " + (int)this.power;
        this.pcnameText.text = SaveData.Instance.main.GetPlayerName();
        TurnTextUpdate();
	}

    private void TurnTextUpdate()
    {
        // Turn count followed by the suffix text from BaseText.
        this.turnText.text = "" + BattleManager.turnCnt + BaseText.data[11100].text.GetText();
    }

    // Use this for initialization
    void Start () {

		// The control flags are static and keep their values from the previous scene, so each
		// battle clears them first.
		isNotMoveCtrl = false;
		isNotCtrl = false;
		isDeath = false;

		pcnameText.text = SaveData.Instance.main.GetPlayerName();
		main = this;

		mainCamera = Camera.main;
		SaveData.Instance.rush.StartCountPlayTime();

		this.starNum.text = "" + StarCalc.GetAllStarNum();

		SetColor(normalColor);

		//ターンを1進める
		AddTurnCnt();

		// Input stays blocked until the intro coroutine clears isNotCtrl.
		isNotCtrl = true;

		if (!GetComponent<BaseEnemy>().CheckLastBattle()) {
			StartCoroutine(StartEffect());
		} else {
			StartCoroutine(StartEffectLastBattle());
		}

		TimeScaleManager.SetRate(1.0f);

		if (GetComponent<BaseEnemy>().CheckTutorial() == true)
		{
			UIColorController.SetColor(GameUIColorMode.CLEAR);
            isTutorial = true;
		}
		else
		{
			UIColorController.SetColor(GameUIColorMode.NORMAL);
		}
	}

    public void OnMenu()
    {
        this.headerManager.ShowMenu();
    }

    /// <summary>
    /// The game is frozen by a time scale of 0 while the menu dialog is open; on close, speed is
    /// restored and the player name is read again.
    /// </summary>
    private void OffMenuCallback(object sender, DialogManagerCallbackType type) {
        switch (type) {
            case DialogManagerCallbackType.OPEN:
                TimeScaleManager.SetRate(0.0f);
                break;
            case DialogManagerCallbackType.CLOSED:
                this.pcnameText.text = SaveData.Instance.main.GetPlayerName();
                TimeScaleManager.SetRate(1.0f);
                break;
        }
    }

    public void OnGameover()
    {
        gameover.SetActive(true);
    }

    public void OnSwipe()
    {

    }

	public void SetDestroyPosition() {
		pcPosition.localPosition = new Vector3(0, 90, 0);
	}

    //PCの位置を初期化
    public void SetLastBattlePosition(float cnt, float firstY, float timemax)
    {
        float x = pcPosition.localPosition.x;

        if (cnt > timemax) {
			pcPosition.localPosition = new Vector3(x, 90, 0);
			return;
		}

        // Moves y in a straight line from firstY to 90 over timemax and keeps x; with firstY 0,
        // cnt 1 and timemax 4, y is 22.5, and past timemax it snaps to 90.
        pcPosition.localPosition = new Vector3(x, firstY + (90 - firstY) * (cnt / timemax), 0);
	}

    public void HideMessage()
    {
        messageRectTransform.gameObject.SetActive(false);
    }

    public bool GetLastBattle()
    {
        return isOnlyX;
    }

	public IEnumerator StartEffectLastBattle() {
		this.enemyImage.gameObject.SetActive(false);
		pc.SetActive(false);
		blackImage.gameObject.SetActive(false);

		for (int i = 0; i < colors.Length; i++) {
			colors[i].SetActive(false);
		}

		// The battlefield takes lastfield's position and size, and the piece starts at
		// pclastposition.
		battlefield.anchoredPosition = lastfield.anchoredPosition;
		battlefield.sizeDelta = lastfield.sizeDelta;
		pcPosition.GetComponent<RectTransform>().anchoredPosition = pclastposition.anchoredPosition;

		// Realtime waits keep the intro running at any time scale.
		yield return new WaitForSecondsRealtime(0.5f);

		pcPosition.transform.SetParent(canvas, true);

		//PCの出現演出終わり
		pc.SetActive(true);

		yield return new WaitForSecondsRealtime(0.5f);

		enemyImage.color = new Color(1, 1, 1, 0);
		this.enemyImage.gameObject.SetActive(true);

		// isNotMoveCtrl is still set when this coroutine ends, so Update's drag code stays off
		// until other code clears it.
		isNotMoveCtrl = true;
		isOnlyX = true;

		print("敵出現");

		messageRectTransform.gameObject.SetActive(true);

		// Grows the message box width from 0 to 296 in 13 steps, one per 1/60 s: 0, about 24.7,
		// and so on up to 296.
		for (int i = 0; i <= 12; i++) {
			float rate = 0f;

			if (i > 0) rate = (float)i / 12f;

			messageRectTransform.sizeDelta = new Vector2(rate * 296f, 29f);
			yield return new WaitForSecondsRealtime(1f / 60f);
		}

		messageText.gameObject.SetActive(true);

		//No11400: KaiWaDate: 敵登場メッセージ
		messageID = 11400;
		MessageUpdate();

		yield return new WaitForSecondsRealtime(0.5f);

		foreach (var a in colors_lastbattle) {
			// Images without a FlashImage come first; texts follow 0.2 s later.
			if (a.GetComponent<Image>() && a.GetComponent<FlashImage>() == null) {
				a.SetActive(true);
			}
		}

		battlefieldImage.enabled = false;

		yield return new WaitForSecondsRealtime(0.2f);

		foreach (var a in colors_lastbattle) {
			if (a.GetComponent<Text>()) {
				a.SetActive(true);
			}
		}

		// The piece was placed under canvas for the intro with its world position kept, and is now
		// put back under pcparent.
		pcPosition.transform.SetParent(pcparent, true);

		//敵リバイバル
		yield return GetComponent<BaseEnemy>().EnemyRevival();

		yield return new WaitForSecondsRealtime(1f);

		isNotCtrl = false;
		// isStart is set only after control is back and the enemy revival has finished.
		GetComponent<BaseEnemy>().isStart = true;
	}

	public void SetBoolEndTap() {
		isEndTap = true;
	}

	/// <summary>
	/// Hides the same images and texts that the last-battle intro showed.
	/// </summary>
	public void HideButton() {
		foreach (var a in colors_lastbattle) {
			if (a.GetComponent<Image>() && a.GetComponent<FlashImage>() == null) {
				a.SetActive(false);
			}
		}

		foreach (var a in colors_lastbattle) {
			if (a.GetComponent<Text>()) {
				a.SetActive(false);
			}
		}
	}

	/// <summary>
	/// The parameter hides the isTutorial field; Start calls this without an argument, so the fade
	/// path runs there.
	/// </summary>
	public IEnumerator StartEffect(bool isTutorial = false) {
		this.enemyImage.gameObject.SetActive(false);
        pc.SetActive(false);
        blackImage.gameObject.SetActive(false);

		for (int i = 0; i < colors.Length; i++) {
			colors[i].SetActive(false);
		}
        yield return new WaitForSecondsRealtime(0.5f);
        pcPosition.transform.SetParent(canvas);

        //PCの出現演出終わり
        pc.SetActive(true);

        yield return new WaitForSecondsRealtime(0.5f);

        enemyImage.color = new Color(1, 1, 1, 0);
        this.enemyImage.gameObject.SetActive(true);
        if (isTutorial) {
            BaseEnemy be = this.GetComponent<BaseEnemy>();

            enemyImage.color = new Color(1, 1, 1, 1);
            for (int i = 0; i < be.boss_in.Length; i++) {
                enemyImage.sprite = be.boss_in[i];
                // Spreads 1.4 s over Length - 1 gaps but waits after every frame; with 8 frames
                // each waits 0.2 s, 1.6 s in all.
                yield return new WaitForSecondsRealtime(1.4f / (be.boss_in.Length - 1));
            }
        }

        else
        {
            // Fades the enemy in over 13 steps of 0.05 s, about 0.65 s, then forces full opacity.
            for (int i = 0; i <= 12; i++)
            {
                float rate = 0f;
                if (i > 0) rate = (float)i / 12f;
                enemyImage.color = new Color(1, 1, 1, rate);
                yield return new WaitForSecondsRealtime(0.05f);
            }
            enemyImage.color = new Color(1, 1, 1, 1f);
        }

        messageRectTransform.gameObject.SetActive(true);

		for (int i = 0; i <= 12; i++) {
			float rate = 0f;

			if (i > 0) rate = (float)i / 12f;

			messageRectTransform.sizeDelta = new Vector2(rate * 296f, 29f);
			yield return new WaitForSecondsRealtime(1f / 60f);
		}

		messageText.gameObject.SetActive(true);

		//11202: KaiWaDate: 敵登場メッセージ
		messageID = 11202;
		MessageUpdate();

		yield return new WaitForSecondsRealtime(0.5f);

		foreach (var a in colors) {
			if (a.GetComponent<Image>() && a.GetComponent<FlashImage>() == null) {
				a.SetActive(true);
			}
		}

		yield return new WaitForSecondsRealtime(0.2f);

		foreach (var a in colors) {
			if (a.GetComponent<Text>()) {
				a.SetActive(true);
			}
		}

		//PCを元の位置に戻す
		pcPosition.transform.SetParent(pcparent);

		// Unlike the last-battle intro, control returns 1 s before isStart is set.
		isNotCtrl = false;
		yield return new WaitForSecondsRealtime(1f);

		GetComponent<BaseEnemy>().isStart = true;
	}

	//ターンを進めて表示を更新
	public void AddTurnCnt() {
		turnCntStage++;
		turnCnt++;
        TurnTextUpdate();
	}

	public void SetDead() {
		hpText.text = "HP: 0";
		this.menuButton.enabled = false;
	}

	/// <summary>
	/// Gain per call is deltaTime * 140 * powerRate * (curve(nearRate) + 1), quartered while the
	/// enemy is in its pause position. With deltaTime 0.02, powerRate 1 and a curve value of 1,
	/// that is 5.6.
	/// </summary>
	public void AddPower(float nearRate) {
        float add = (Time.deltaTime * 140.0f * (powerRate));
        add *= (nearRateCurve.Evaluate(nearRate) + 1f);

        if (BaseEnemy.main.isPausePosition)
        {
            add /= 4;
        }

        this.power += add;
		powerRate += Time.deltaTime;
		if (power > 9999999) power = 9999999;

        powerText.text = "" + BaseText.data[11101].text.GetText() + ": " + (int)this.power;

        // The step is capped at 0.49, so one frame moves the flicker phase by less than half of
        // its cycle.
        float pik = Time.deltaTime * nearRateCurve.Evaluate(nearRate) * 15f;
        if (pik > 0.49f) pik = 0.49f;
        pikaTime += pik;
        if (pikaTime < 0.5f)
        {
            isPCAddPower = true;
            pc.GetComponent<PlayerAnimation>().ChengeSprite(PlayerAnimation.Type.nearwalk, 0);
        }

    }

	/// <summary>
	/// Clears the static counters, which otherwise survive scene loads.
	/// </summary>
	public static void Init() {
		maxDamage = 0;
		turnCntStage = 0;
		totalDamage = 0;
		turnCnt = 0;
		BaseEnemy.enemyNumber = 0;
		Debug.Log("static 初期化");
	}

	public void AddTotalPower() {
		totalDamage += totalDamageSub;

		print("総合コウゲキ " + totalDamage);
	}

	public void AddTotalPowerSub() {
		totalDamageSub += (int)power;
		print("総合コウゲキ(仮) " + totalDamageSub);
	}

	/// <summary>
	/// Reading the power also records it as the new maxDamage when it is higher.
	/// </summary>
	public int GetPower() {
		//max威力更新
		if (maxDamage < (int)power) {
			maxDamage = (int)power;
		}

		return (int)power;
	}

	public void PowerDown(int amount) {
		power -= amount;

		if (power < 0) {
			power = 0;
		}

		powerText.text = "" + BaseText.data[11101].text.GetText() + ": " + (int)this.power;
	}

	public void PowerInit() {
		this.powerRate = 1;
		this.power = 0;
		powerText.text = "" + BaseText.data[11101].text.GetText() + ": " + (int)power;
	}

    public void SetHinshiColor()
    {
        SetColor(normalColor);
        UIColorController.SetColor(GameUIColorMode.NORMAL);
    }

    public void SetDeathColor()
    {
        SetColor(deadColor);
        UIColorController.SetColor(GameUIColorMode.DEAD);
    }

	IEnumerator NextTitle() {
		//フェードアウト
		for (int i = 0; i < 20; i++) {
			// Alpha drops by 1/19 per step, reaching exactly 0 at i = 19; the 0.05 s waits use
			// scaled time.
			endroll.alpha = 1.0f - 1f / 19f * i;
			yield return new WaitForSeconds(0.05f);
		}

		reviewDialog.SetActive(true);
	}

	// Update is called once per frame
	void Update () {
		// Checked before the control guards so the end tap works while control is blocked.
		if (isEndTap && !this.isNextScene && Input.GetMouseButtonDown(0)) {
			this.isNextScene = true;
			StartCoroutine(NextTitle());
		}

		if (isNotCtrl) {
			return;
		}

		if (isNotMoveCtrl) {
			return;
		}




		// Restores the walk sprite on the first frame after AddPower stops being called.
		if (isPCAddPower==false && isPCAddPowerOld == true)
        {
            pc.GetComponent<PlayerAnimation>().ChengeSprite(PlayerAnimation.Type.walk, 0);

        }

        isPCAddPowerOld = isPCAddPower;
        isPCAddPower = false;
        if (pikaTime > 1)
        {
            pikaTime = 0;
        }

		// Local id of the current first touch, -1 when only the mouse is in use; it shadows the
		// field it is compared against.
		int fingerID = -1;
		Vector3 input = Input.mousePosition;
		if (Input.touchCount > 0) {
			fingerID = Input.touches[0].fingerId;
			input = Input.touches[0].position;
		}

		if (Input.GetMouseButtonDown(0) && !isTouch) {
			StartPos = mainCamera.ScreenToWorldPoint(input);


			NewAfterimage();
			afterimageCnt = 0;

			isTouch = true;

			if (Input.touchCount > 0) {
				this.fingerID = Input.touches[0].fingerId;
			}
		}
		// With the mouse only, both ids stay -1, so only a release ends the drag.
		if (Input.GetMouseButtonUp(0) || this.fingerID != fingerID) {
			isTouch = false;
		}
		// Moves only while time is running and the enemy is not in its pause position.
		if (Input.GetMouseButton(0) && isTouch && Time.timeScale > 0 && !BaseEnemy.main.isPausePosition) {

			EndPos = mainCamera.ScreenToWorldPoint(input);
			float y = pcPosition.position.y;
			// StartPos is reset after each move, so the delta is this frame's finger motion times
			// the sensitivity: 0.2 units moved at sensitivity 1.5 gives 0.3.
			pcPosition.position += (EndPos - StartPos) * SystemConfig.GetMoveSense();
			if (isOnlyX) {
				pcPosition.position = new Vector3(pcPosition.position.x, y, pcPosition.position.z);
			}
			StartPos = mainCamera.ScreenToWorldPoint(input);

			Vector2 v = pcPosition.position;
			// World corners come in the order bottom-left, top-left, top-right, bottom-right, so
			// indexes 0 and 2 give the clamp minimum and maximum.
			Vector3[] corners = new Vector3[4];
			moverect.GetWorldCorners(corners);
			v.x = Mathf.Clamp((v.x), corners[0].x, corners[2].x);
			v.y = Mathf.Clamp((v.y), corners[0].y, corners[2].y);
			// Assigning a Vector2 sets the z of the position to 0.
			pcPosition.position = v;

			afterimageCnt += Time.deltaTime;
			// One new afterimage for every 0.1 s of dragging.
			if (afterimageCnt > 0.1f) {
				afterimageCnt = 0f;
				NewAfterimage();
			}
		}
	}

    /// <summary>
    /// Each copy's alpha is its remaining life share times 0.4: 0.4 when new, 0.2 at 0.5 s left. At
    /// most one expired copy is destroyed per step before the loop stops.
    /// </summary>
    void FixedUpdate()
    {
        //残像を消す
        for(int i = 0; i < afterimage.Count; i++)
        {
            //時間が経過したら消す
            afterimagetime[i] -= Time.deltaTime;

            if(afterimagetime[i] < 0)
            {
                Destroy(afterimage[i]);
                afterimage.Remove(afterimage[i]);
                afterimagetime.Remove(afterimagetime[i]);
                break;
            }

            Color c = afterimage[i].GetComponent<Image>().color;
            c.a = (afterimagetime[i] / afterimageLife) * 0.4f;
            afterimage[i].GetComponent<Image>().color = c;
        }
    }

    void NewAfterimage()
	{
		// A copy of the piece becomes the first sibling so it draws behind, and losing
		// PlayerAnimation leaves it frozen on the current sprite.
		GameObject afterimageObject = Instantiate(pc, pcparent, true);
		afterimage.Add(afterimageObject);
		afterimagetime.Add(afterimageLife);
		afterimageObject.transform.SetSiblingIndex(0);
		Destroy(afterimageObject.GetComponent<PlayerAnimation>());


		// Counting up before the modulo gives the tints in the order cyan, magenta, yellow.
		cntAfter++;
		cntAfter = cntAfter % 3;
		if (cntAfter == 0) afterimageObject.GetComponent<Image>().color = new Color(1, 1, 0);
		if (cntAfter == 1) afterimageObject.GetComponent<Image>().color = new Color(0, 1, 1);
		if (cntAfter == 2) afterimageObject.GetComponent<Image>().color = new Color(1, 0, 1);
	}

	private int cntAfter = 0;

	/// <summary>
	/// Static flags shared with other code; Start clears them for each battle.
	/// </summary>
	public static bool isNotMoveCtrl = false;
	public static bool isNotCtrl = false;

    public static bool isDeath = false;

    /// <summary>
    /// Values above 0xFFFFFF are read as RRGGBBAA and all others as RRGGBB with alpha 1; 0xFF000080
    /// gives red 1 and alpha about 0.5. An RRGGBBAA value whose red byte is 0 falls in the RRGGBB
    /// range.
    /// </summary>
    static public Color GetRgbColor(uint color)
	{
		float r, g, b, a;

		var colH = 1.0f / 0xFF;

		if(color > 0xffffff)
		{
			r = (float)((color >> 24) & 0xff) * colH;
			g = (float)((color >> 16) & 0xff) * colH;
			b = (float)((color >> 8) & 0xff) * colH;
			a = (float)(color & 0xff) * colH;
		}
		else
		{
			r = (float)((color >> 16) & 0xff) * colH;
			g = (float)((color >> 8) & 0xff) * colH;
			b = (float)(color & 0xff) * colH;
			a = 1.0f;
		}

		return new Color(r,g,b,a);
	}

	/// <summary>
	/// Text is checked before Image, so an element with both gets only its text coloured.
	/// </summary>
	void SetColor(uint color) {

		foreach (var a in colors) {
			if (a.GetComponent<Text>()) {
				a.GetComponent<Text>().color = GetRgbColor(color);
			} else if (a.GetComponent<Image>()) {
				a.GetComponent<Image>().color = GetRgbColor(color);
			}
		}
	}

	public void HitLaserDeath() {
		StartCoroutine(Death());
	}

    /// <summary>
    /// BGM sample position saved when the player dies; RevivalBGM seeks back to it.
    /// </summary>
    int timeCntBGM = 0;

    public void RevivalBGM()
    {
        AudioManager.Instance.SetBGMTimeSamples(timeCntBGM);
    }

    /// <summary>
    /// Stops the enemy, plays the hit effect, shakes the camera and slows time to a quarter. The
    /// tutorial then plays the death animation without saving; other battles save first. Both wait
    /// for the animation to finish, take a screenshot, and outside the tutorial show the game-over
    /// panel.
    /// </summary>
    public IEnumerator Death() {
        timeCntBGM = AudioManager.Instance.GetBGMTimeSamples();

		this.GetComponent<BaseEnemy>().OnGameOverStop();
		AudioManager.Instance.OnPlaySE("Hit_enemy_atk");

		main.SetDead();

		pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.hit);

		yield return new WaitForFixedUpdate();
		TimeScaleManager.SetRate(1f);
        camShake.Shake(1.0f, 9.0f);
        TimeScaleManager.SetRate(.25f);

        if (main.isTutorial)
        {
            yield return new WaitForSecondsRealtime(2.0f);

            isDeath = true;

            pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.death);
            TimeScaleManager.SetRate(1f);

            yield return new WaitForSecondsRealtime(1.0f);
        }

        else
        {
            isDeath = true;

            SaveData.Instance.Save();

            yield return new WaitForSecondsRealtime(1.0f);

            TimeScaleManager.SetRate(1f);
        }

        while (true) {
			if (pc.GetComponent<PlayerAnimation>().Fin()) {
				break;
			}

			yield return null;
		}

        StartCoroutine(ScreenShotter.CreateCoroutine(false));

        if (!main.isTutorial)
        {

            AudioManager.Instance.OnOneShotPlayBGM("gameover", 1);

            main.OnGameover();
        }
    }

	bool isTouch = false;

    public ShakeTransform camShake;

}
