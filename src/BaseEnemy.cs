/*
 * Runs a scripted boss battle or cutscene from CSV data. Awake uses the static enemyNumber to pick
 * one of seven CSV assets, and turns each row into a Data whose first cell names a command and
 * whose payload class parses the other cells. FixedUpdate starts the Run coroutine whenever none
 * is running. Each Run pass executes the command at index, chaining further only through zero-wait
 * attacks, then advances index with wrap-around and ends, so the script moves forward one command
 * per pass. Commands share state through fields such as index, hpnow, gid and isAnimeStop, while
 * defeat, skip and game-over pause and resume stop or restart the current pass.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.SceneManagement;

[DefaultExecutionOrder(0)]
public class BaseEnemy : DataBase
{
	//Baseと大体同じですが、終盤で隅っこからイベントが始まるので継承してません
	//Baseだけでよくない感あるけどない

	public static int enemyNumber = 2;
	/// <summary>
	/// Script rows keyed by position. Run, GoRabel and the scanning methods read data[0] through
	/// data[Count-1], so the keys must run consecutively from 0.
	/// </summary>
	public static Dictionary<int, Data> data = new Dictionary<int, Data>();

	public Sprite[] boss_in;
	public Sprite[] boss_out;
	public Sprite[] boss_out2;

	public TextAsset csvTutorial;
	public TextAsset csvEnemy1;
	public TextAsset csvEnemy2;
	public TextAsset csvEnemy3;
	public TextAsset csvEnemy4;
	public TextAsset csvEnemy5;
	public TextAsset csvEnd;

	/// <summary>
	/// One script row. func holds the first cell, and only the payload field for that command is
	/// filled; the others stay null, which Run checks before using them.
	/// </summary>
	public class Data
	{
		//ファンクションごとのデータを持っておく
		public int id;
		public string func;
		public DataName dataname;
		public DataMessage datames;
		public DataJump datajump;
		public DataJumpif datajumpif;
		public DataJumpif2 datajumpif2;
		public DataJumpif3 datajumpif3;
		public DataAttack dataattack;
		public DataAttackFront dataattackfront;
		public DataGraphic datagraphic;
		public DataHP datahp;
		public DataMuteki datamuteki;

		/// <summary>
		/// Static counter shared by all Data instances; each constructor takes its current value as
		/// id and then increments it.
		/// </summary>
		static int cnt = 0;

		public Data()
		{
			//それぞれのファンクションを読み込む
			id = cnt;
			func = "" + row[0];
			switch (func)
			{
				case "@muteki":
					datamuteki = new DataMuteki();
					break;
				case "@hp":
					datahp = new DataHP();
					break;
				case "@graphic":
					datagraphic = new DataGraphic();
					break;
				case "@flash":
					break;

				case "@name":
					dataname = new DataName();
					break;
				case "@message":
					datames = new DataMessage();
					break;
				case "@jump":
					datajump = new DataJump();
					break;
				case "@jump_if":
					datajumpif = new DataJumpif();
					break;
				case "@jump_if2":
					datajumpif2 = new DataJumpif2();
					break;
				case "@jump_if3":
					datajumpif3 = new DataJumpif3();
					break;

				case "@attack":
					dataattack = new DataAttack();
					break;
				case "@attack_front":
					dataattackfront = new DataAttackFront();
					break;
			}
			cnt++;
		}
	}

	/// <summary>
	/// Each payload class reads its own columns of the current row in its constructor, so it must
	/// be built while row still holds that line; column 0 is always the command name.
	/// </summary>
	public class DataName
	{
		public int textID;
		public DataName()
		{
			textID = CsvReader.Int(row[1]);
		}
	}
	public class DataMessage
	{
		public int textID;
		public int type;
		public DataMessage()
		{
			textID = CsvReader.Int(row[1]);
			type = CsvReader.Int(row[2]);
		}
	}
	public class DataJump
	{
		public string text;
		public DataJump()
		{
			text = "" + row[1];
		}
	}
	public class DataHP
	{
		public int hp;
		public DataHP()
		{
			hp = CsvReader.Int(row[1]);
		}
	}
	public class DataMuteki
	{
		public int muteki;
		public DataMuteki()
		{
			muteki = CsvReader.Int(row[1]);
		}
	}

	public class DataGraphic
	{
		public int gid;
		public DataGraphic()
		{
			gid = CsvReader.Int(row[1]);
		}
	}
	public class DataAttack
	{
		public int type;
		public int sideDir;
		public int sidePos;
		public int sidePosAdd;
		public int bulletDir;
		public int bulletDirAdd;
		public float wait;
		public float speedrate;
		public int weight;
		public int length;
		/// <summary>
		/// Columns 1 to 10 are read in declared order. wait is the number of seconds Run pauses
		/// after firing, and zero or less lets the next row run in the same pass.
		/// </summary>
		public DataAttack()
		{
			type = CsvReader.Int(row[1]);
			sideDir = CsvReader.Int(row[2]);
			sidePos = CsvReader.Int(row[3]);
			sidePosAdd = CsvReader.Int(row[4]);
			bulletDir = CsvReader.Int(row[5]);
			bulletDirAdd = CsvReader.Int(row[6]);
			wait = CsvReader.Float(row[7]);
			speedrate = CsvReader.Float(row[8]);
			weight = CsvReader.Int(row[9]);
			length = CsvReader.Int(row[10]);
		}
	}
	public class DataAttackFront
	{
		public int weight;
		public int length;
		public float speedrate;
		public float left;
		public float right;
		public int max;
		public int order;
		public int pc;
		public float wait;

		/// <summary>
		/// wait comes from column 8 and pc from column 9, so the CSV column order differs from the
		/// field order here.
		/// </summary>
		public DataAttackFront()
		{
			weight = CsvReader.Int(row[1]);
			length = CsvReader.Int(row[2]);
			speedrate = CsvReader.Float(row[3]);
			left = CsvReader.Float(row[4]);
			right = CsvReader.Float(row[5]);
			max = CsvReader.Int(row[6]);
			order = CsvReader.Int(row[7]);
			wait = CsvReader.Float(row[8]);
			pc = CsvReader.Int(row[9]);
		}
	}

	public class DataJumpif
	{
		//確率で分岐
		public int min;
		public int max;
		public List<string> rabel = new List<string>();
		public List<float> percent = new List<float>();

		public DataJumpif()
		{
			// Columns 1 and 2 hold "key=value%" cells; only the part after '=' is used, with '%'
			// removed, so a cell like "x=20%" gives 20.
			string[] buff = (row[1] as string).Split('=');
			min = int.Parse(buff[1].Replace("%", string.Empty));
			buff = (row[2] as string).Split('=');
			max = int.Parse(buff[1].Replace("%", string.Empty));

			// Options start at column 3 and stop at the first empty cell; the final column is
			// never read because the bound is Count-1. A cell "attackJ=50%" adds label "attackJ"
			// with weight 50.
			for (int i = 3; i < row.Count - 1; i++)
			{
				if ("" + row[i] == string.Empty) break;
				buff = (row[i] as string).Split('=');
				rabel.Add(buff[0]);
				percent.Add(int.Parse(buff[1].Replace("%", string.Empty)));
			}
		}
	}
	public class DataJumpif2
	{
		//確率で分岐
		public List<string> rabel = new List<string>();
		public List<float> percent = new List<float>();

		public DataJumpif2()
		{
			string[] buff;


			// Same option format as DataJumpif, but starting at column 1 and with no HP range.
			for (int i = 1; i < row.Count - 1; i++)
			{
				if ("" + row[i] == string.Empty) break;
				buff = (row[i] as string).Split('=');
				rabel.Add(buff[0]);
				percent.Add(int.Parse(buff[1].Replace("%", string.Empty)));
			}
		}
	}
	public class DataJumpif3
	{
		public string rabel;

		public DataJumpif3()
		{
			// Label to jump to once GetFinishLastAttack reports that the final-run timer has
			// passed lastBattleTime.
			rabel = row[1] as string;
		}
	}



	/// <summary>
	/// Set in Awake so other components can reach the current instance; after GoBoss reloads the
	/// scene, the new instance's Awake overwrites it.
	/// </summary>
	public static BaseEnemy main;
	public Image omoide;
	public Image omoide_white;
	public GameObject cut1;
	public GameObject cut2;
	public RectTransform endroll;
	public RectTransform dev;

	public Transform hanareruLogo;

	public SpriteMask laserMask;
	public Sprite mask2;

	[HideInInspector]
	public bool isStart = false;

	public CanvasGroup tutorialCanvasGroup;
	public CanvasGroup enemyInfo;

	public SpriteAtlas atlas;
	public Sprite bossSprite;
	public Slider hpSlider;
	public Text enemyDamage;
	public Text enemyName;
	public Text enemyMessage;
	public Image enemyImage;
	public Image enemyGhost;
	public Image iconImage;
	public GameObject stageResult;
	public Transform signParent;
	public Image sign;

	public Transform playerPosition;
	public Image playerImage;
	public Sprite[] soseiSprite;

	public Image staff_black;
	public GameObject staff_laser;

	List<Sprite> enemySprite = new List<Sprite>();
	int hpmax = 10000;
	int hpnow = 10000;

	public GameObject enemyDamageEffectObj;

	/// <summary>
	/// Cache behind GetSprite, keyed by atlas sprite name.
	/// </summary>
	Dictionary<string, Sprite> clonesprite = new Dictionary<string, Sprite>();

	/// <summary>
	/// Stage BGM indexed by enemyNumber. "none" at index 6 means Start plays nothing and Revival
	/// plays "ending" instead.
	/// </summary>
	string[] bgm = { "battle0" ,"battle1", "battle2", "battle3", "battle4", "battle5", "none" };

	/// <summary>
	/// Tutorial HP shown in hpText; PlayerDamage counts it down.
	/// </summary>
	int life = 999;

	/// <summary>
	/// Length in seconds of the final run. FixedUpdate passes it to BattleManager together with
	/// lastAttackCnt, and GetFinishLastAttack compares against it.
	/// </summary>
	float lastBattleTime = 39f;


	private void Awake()
	{
		main = this;
		TextAsset[] csv = { csvTutorial, csvEnemy1, csvEnemy2, csvEnemy3, csvEnemy4, csvEnemy5,csvEnd };

		// The array order must match enemyNumber's meaning; csvText is inherited and read by
		// LoadData2.
		csvText = csv[enemyNumber];
		data = new Dictionary<int, Data>();
		LoadData2<Data>(csvText, data);

		// Stores the first "@name" ID so OnEnable, which Unity calls after Awake, can show the
		// enemy name right away.
		GetNameInitID();

		enemyDamage.enabled = false;
		enemyDamageEffectObj.SetActive(false);

		index = 0;
		// Sprite naming: each graphic ID owns seven slots starting at gid*7. +0/+1 are idle
		// frames, +2/+3 low-HP frames, +4 the defeat frame, +5/+6 flash frames at high/low HP. For
		// example, gid 3 uses enemy_21 to enemy_27.
		enemyImage.sprite = GetSprite("enemy_" + GetGraphicID() * 7);

	}
	//敵画像を全てキャッシュするようにする
	Sprite GetSprite(string keyname)
	{
		// Whatever the atlas returns for a name is stored, so each name is looked up in the atlas
		// at most once.
		if (clonesprite.ContainsKey(keyname))
		{
			return clonesprite[keyname];
		}
		else
		{
			Sprite v = atlas.GetSprite(keyname);
			clonesprite.Add(keyname, v);
			return v;
		}
	}

	//英語切り替え
	private void OnEnable()
	{
		// Registered first and then applied once, so the current language takes effect
		// immediately.
		SystemConfig.RegisterChangeLanguageCallback(OnUpdateLanguage);
		OnUpdateLanguage();
	}
	private void OnDisable()
	{
		SystemConfig.UnRegisterChangeLanguageCallback(OnUpdateLanguage);
	}
	void OnUpdateLanguage()
	{
		print(BaseText.data[GetNameID()].text.GetText());
		enemyName.text = BaseText.data[GetNameID()].text.GetText();
		MessageUpdate();
		// English and Japanese have their own logo; any other language uses ch_Logo.
		if (TextLocalize.GetCurrentLanguage() == MyTextLanguage.English)
		{
			logoImage.sprite = en_Logo;

		}
		else if (TextLocalize.GetCurrentLanguage() == MyTextLanguage.Japanese)
		{
			logoImage.sprite = jp_Logo;
		}
		else
		{
			logoImage.sprite = ch_Logo;
		}
	}

	//負けるとこから復帰
	public void Revival()
	{
		// Resumes the stage BGM, or for the ending script, where the entry is "none", plays
		// "ending" once.
		if (bgm[enemyNumber] != "none")
		{
			AudioManager.Instance.OnPlayBGM(bgm[enemyNumber]);
		}
		else
		{
			AudioManager.Instance.OnOneShotPlayBGM("ending");
		}

		BattleManager.main.RevivalBGM();
		//なんでこんな変な風になってるんだ
		if (runcoroutine != null)
		{
			// Restarting the same enumerator stopped in OnGameOverStop continues it from its last
			// yield, not from the top of Run.
			StartCoroutine(runcoroutine);
			print("敵再開");
		}
		print("敵再開_CODE2 " + runcoroutine);
		// Clearing this lets the attack waits in Run count time again.
		isGameOverStop = false;
	}
	//負けるとこで停止
	public void OnGameOverStop()
	{
		// In the tutorial the script keeps running through a game over.
		if (!isTutorial)
		{
			// Read by the attack waits in Run, whose timers do not advance while it is set.
			isGameOverStop = true;

			if (runcoroutine != null)
			{
				StopCoroutine(runcoroutine);
				print("敵停止");
			}
		}
	}

	private void Start()
	{
		//ステージごとのBGMを開始
		if (bgm[enemyNumber] != "none")
		{
			AudioManager.Instance.OnPlayBGM(bgm[enemyNumber]);
		}

		// These LaserManager flags are static, so they survive a scene reload and are reset here
		// for each new battle.
		LaserManager.isHitCollision = true;
		LaserManager.isYokokuPause = false;
		LaserManager.isPitch = false;
		LaserManager.isSokushiNot = false;




		// Sets gid and enables the idle animation that FixedUpdate plays.
		GetGid();
		BattleManager.turnCntStage = 0;
		BattleManager.maxDamage = 0;
	}

	int index;
	bool isGameOverStop;
	bool isAnimeStop;
	float animeCnt;

	public bool CheckTutorial()
	{
		for (var i = 0; i < data.Count; i++)
		{
			if ("@tutorial"==data[i].func)
			{
				GetComponent<BattleManager>().TutorialColor();
				GetComponent<BattleManager>().hpText.text = "HP: " + life;
				isTutorial = true;
				return true;
			}
		}
		return false;
	}

	public bool CheckLastBattle()
	{
		for (var i = 0; i < data.Count; i++)
		{
			if ("@lastbattle" == data[i].func)
			{
				isLastbattle = true;
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Makes the enemy image visible again and raises it from 100 units below its current position
	/// at 30 units per second, which takes about 3.3 seconds.
	/// </summary>
	public IEnumerator EnemyRevival()
	{
		enemyImage.color = new Color(1, 1, 1, 1);
		enemyImage.enabled = true;
		enemyImage.gameObject.SetActive(true);

		var nowpos = enemyImage.transform.position;
		float dis = 100;
		float sp = 30;
		while (true)
		{
			enemyImage.transform.position = nowpos + Vector3.down * dis;
			dis -= Time.deltaTime * sp;
			if (dis < 0)
			{
				break;
			}
			yield return null;
		}
	}

	int enemyNameTempID = 0;
	public int GetNameID()
	{
		return enemyNameTempID;
	}
	public int GetNameInitID()
	{
		for (var i = 0; i < data.Count; i++)
		{
			if (data[i].dataname != null)
			{
				enemyNameTempID = data[i].dataname.textID;
				return enemyNameTempID;
			}
		}
		return -1;
	}
	public int GetGraphicID()
	{
		for (var i = 0; i < data.Count; i++)
		{
			if (data[i].datagraphic != null)
			{
				return data[i].datagraphic.gid;
			}
		}
		return 0;
	}

	/// <summary>
	/// Sets index to the first row whose command cell equals the label. Run then increments index,
	/// so execution resumes on the row after the label. An unknown label leaves index on the jump
	/// row, so the script simply continues after it.
	/// </summary>
	void GoRabel(string text)
	{
		print("GoRabel " + data.Count + " " + text);
		for (var i = 0; i < data.Count; i++)
		{
			if (text == data[i].func)
			{
				print("" + i + " go " + text);
				index = i;
				break;
			}
		}
	}

	IEnumerator CreateSigns()
	{
		yield return new WaitForEndOfFrame();
		for (var i = 0; i < data.Count; i++)
		{
			if ("@jump_if" == data[i].func)
			{
				if (data[i].datajumpif.min != 0)
				{
					var a = Instantiate(sign, signParent);
					signs.Add(a);
					a.gameObject.SetActive(true);
					var width = signParent.GetComponent<RectTransform>().rect.width;
					a.GetComponent<RectTransform>().position = sign.transform.position + Vector3.right * (width / 100) * data[i].datajumpif.min;
					print("bbab" + data[i].datajumpif.min + " " + width + "  " + width / 100 * data[i].datajumpif.min);
				}
			}
		}
	}

	bool isSign = false;

	List<Image> signs = new List<Image>();

	void Update()
	{
		if (isStart == false)
		{
			return;
		}

		// Signs are built once, on the first frame after start in which signParent is active.
		if (isSign == false && signParent.gameObject.activeInHierarchy == true)
		{
			isSign = true;
			StartCoroutine(CreateSigns());
		}

	}

	void FixedUpdate()
	{
		if (isStart == false)
		{
			if (isAnimeStop == false)
			{
				int hp = 0;
				if (hpnow > 0)
				{
					// HP percentage is truncated but kept at least 1 while hpnow is above 0: 25 of
					// 10000 gives 0.25, truncates to 0, and is raised to 1. Only 0 means defeated.
					// Above 30 uses the idle frames, otherwise the low-HP frames.
					hp = (int)((float)hpnow / (float)hpmax * 100);
					if (hp <= 0) hp = 1;
				}

				if (isGidUpdate == true)
				{
					if (hp > 30)
					{
						// animeCnt grows by 5 per second, so the frame alternates between +0 and
						// +1 every 0.2 seconds.
						enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + (int)(animeCnt % 2)));
					}
					else
					{
						enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + 2 + (int)(animeCnt % 2)));
					}
					animeCnt += Time.deltaTime * 5;
				}
			}
			// Before start, only the idle animation runs.
			return;
		}

		// Outside the tutorial, the script and animation halt while the player is dead, controls
		// are locked, or the enemy has no HP.
		if (BattleManager.isDeath || BattleManager.isNotCtrl || hpnow <= 0)
		{
			if (isTutorial == false)
			{
				return;
			}
		}

		// Each Run pass ends after one command, or a chain of zero-wait attacks, and clears isRun,
		// so this starts a new pass on every idle physics step. runcoroutine holds the pass that
		// OnGameOverStop and Revival act on.
		if (isRun == false)
		{
			runcoroutine = Run();
			StartCoroutine(runcoroutine);
		}



		{
			if (isAnimeStop == false)
			{
				int hp = 0;
				if (hpnow > 0)
				{
					hp = (int)((float)hpnow / (float)hpmax * 100);
					if (hp <= 0) hp = 1;
				}

				if (isGidUpdate == true)
				{
					if (hp > 30)
					{
						enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + (int)(animeCnt % 2)));
					}
					else
					{
						enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + 2 + (int)(animeCnt % 2)));
					}

					if (isLastAttack == true)
					{
						// During the final run the animation plays twice as fast.
						animeCnt += Time.deltaTime * 5 * 2;
					}
					else
					{
						animeCnt += Time.deltaTime * 5;
					}
				}
			}
		}

		if (isLastAttack == true)
		{
			if (BattleManager.isNotMoveCtrl == false)
			{
				// The timer advances only while movement is allowed. BattleManager positions the
				// final run from it, and once it passes lastBattleTime, GetFinishLastAttack
				// returns true.
				lastAttackCnt += Time.deltaTime;
				BattleManager.main.SetLastBattlePosition(lastAttackCnt, -65, lastBattleTime);
			}
		}


	}

	bool isLastAttack = false;
	float lastAttackCnt = 0f;

	/// <summary>
	/// Shows the defeat frame (+4) and waits one real-time second. It then slides the image down
	/// 100 units per second while the counter rises 90 per second to past 100, which takes about
	/// 1.1 seconds and covers about 111 units.
	/// </summary>
	IEnumerator EnemyOut()
	{
		float enemyDisapear = 0;
		isAnimeStop = true;
		enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + 4));
		yield return new WaitForSecondsRealtime(1f);
		AudioManager.Instance.OnPauseBGM();
		AudioManager.Instance.OnPlaySE("Down_enemy");
		enemyDamage.enabled = false;
		while (true)
		{
			enemyImage.transform.position += Vector3.down * Time.deltaTime * 100;
			enemyDisapear += Time.deltaTime * 90;
			if (enemyDisapear > 100)
			{
				break;
			}
			yield return null;
		}
	}

	/// <summary>
	/// Plays the enemy's defeat. It locks controls outside the tutorial, runs EnemyOut to
	/// completion, then the win jingle. After enemy 5 it switches to the clear BGM after 2 seconds;
	/// outside the tutorial it finally shows stageResult.
	/// </summary>
	IEnumerator Lose()
	{
		if (isTutorial == false)
		{
			BattleManager.isNotCtrl = true;
		}

		yield return EnemyOut();


		print("WinBGM");
		AudioManager.Instance.OnOneShotPlayBGM("Win");

		if (enemyNumber == 5)
		{
			yield return new WaitForSecondsRealtime(2f);

			AudioManager.Instance.OnPlayBGM("title_clear");
			print("全クリ");

		}
		else
		{
			yield return new WaitForSecondsRealtime(3f);
		}

		if (isTutorial == true)
		{

		}
		else
		{
			stageResult.SetActive(true);
		}
	}


	/// <summary>
	/// Sets the static stage number before reloading the scene, so the new instance's Awake loads
	/// that stage's script.
	/// </summary>
	public void GoBoss(int _enemyNumber)
	{
		enemyNumber = _enemyNumber;
		SceneManager.LoadScene("Battle");
	}

	/// <summary>
	/// Returns early when messageID has no text entry. Both "[playername]" and "[name]" become the
	/// player name, and "[enemy]" the current enemy name. It is also called on language change, so
	/// the shown line is re-translated.
	/// </summary>
	void MessageUpdate()
	{
		if (!BaseText.data.ContainsKey(messageID))
		{
			return;
		}
		string text = BaseText.data[messageID].text.GetText();
		text = text.Replace("[enemy]", BaseText.data[GetNameID()].text.GetText());
		text = text.Replace("[playername]", SaveData.Instance.main.GetPlayerName());
		text = text.Replace("[name]", SaveData.Instance.main.GetPlayerName());
		enemyMessage.text = text;
	}


	//最近テキストデータの仕様や作り方を変えたのでスゲー参考にならない気がする

	//勝利とか敗北とかは名前表示とセリフだけ変えたい
	IEnumerator Win()
	{
		yield return new WaitForSecondsRealtime(1.6f);

		messageID = 11201;
		MessageUpdate();
		yield return new WaitForSecondsRealtime(0.8f);
		if (isTutorial == false)
		{
			BattleManager.main.pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.down);
		}
		yield return new WaitForSecondsRealtime(1f);
	}

	public void OnNext()
	{
		isNextButton = true;
	}

	void GetGid()
	{
		for (var i = 0; i < data.Count; i++)
		{
			if (data[i].func == "@graphic")
			{
				if (data[i].datagraphic != null)
				{
					isGidUpdate = true;
					gid = data[i].datagraphic.gid;
					enemyImage.sprite = GetSprite("enemy_" + data[i].datagraphic.gid * 7);
					break;
				}
			}
		}
	}

	IEnumerator Run()
	{
		// Once Skip sets isStop, every later pass exits here, so no more commands run.
		if (isStop==true)
		{
			yield break;
		}

		// Prevents two passes from running at once.
		if (isRun == true)
		{
			yield break;
		}
		isRun = true;

		// The loop repeats only when a command sets isNext.
		bool isNext = true;
		while (isNext)
		{
			int hp = 0;
			if (hpnow > 0)
			{
				// Computed once per command, with the same rule as FixedUpdate; the cases below
				// compare it against 30 and the "@jump_if" range.
				hp = (int)((float)hpnow / (float)hpmax * 100);
				if (hp <= 0) hp = 1;
			}

			isNext = false;
			// Rows whose command matches no case, such as labels, do nothing and just advance
			// index.
			switch (data[index].func)
			{
				// Player's turn. It waits until BulletManager has no lasers, then 1.4 seconds,
				// turns muteki off and sets isMutekiBreak, shows text 11203, then plays the flash
				// and attack animations, waiting for each to finish.
				case "@turn_pc":
					//@turn_pc ターン変更
					//自機のアニメーション

					while (GetComponent<BulletManager>().lasers.Count > 0)
					{
						yield return null;
					}

					yield return new WaitForSeconds(1.4f);
					BattleManager.main.muteki.isOn = false;

					BattleManager.main.isMutekiBreak = true;
					yield return null;

					string textPlayerAttack = BaseText.data[11203].text.GetText();
					messageID = 11203;
					MessageUpdate();

					yield return new WaitForSeconds(1f);

					AudioManager.Instance.OnPlaySE("Turn_player");
					BattleManager.main.pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.flash);

					while (true)
					{
						if (BattleManager.main.pc.GetComponent<PlayerAnimation>().Fin())
						{
							break;
						}
						yield return null;
					}

					enemyDamageEffectObj.SetActive(true);
					AudioManager.Instance.OnPlaySE("Hit_player_atk");

					BattleManager.main.pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.attack);

					while (true)
					{
						if (BattleManager.main.pc.GetComponent<PlayerAnimation>().Fin())
						{
							break;
						}
						yield return null;
					}
					BattleManager.main.pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.walk);

					int damageTarget = BattleManager.main.GetPower();

					BattleManager.main.AddTotalPowerSub();

					// HP after the hit, clamped at 0; it is applied only after the count-up.
					int truehp = hpnow - damageTarget;
					if (truehp < 0)
					{
						truehp = 0;
					}

					int cutnum = damageTarget;
					// The count-up runs in at most 20 steps. With damageTarget 45, cutnum is 20
					// and each step subtracts int(2.25) = 2 from power and adds 2 to the display,
					// reaching 40, while the slider drops 2.25 per step for exactly 45. The
					// assignment after the loop then shows 45. A target of 0 gives no steps.
					if (cutnum > 20) cutnum = 20;

					float hpsub = hpnow;
					int hp2 = 0;
					if (truehp > 0)
					{
						hp2 = (int)((float)truehp / (float)hpmax * 100);
						if (hp2 <= 0) hp2 = 1;
					}

					// Uses a stronger, longer shake when HP after the hit is 30% or lower.
					if (hp2 > 30)
					{
						enemyImage.GetComponent<ShakeTransform>().Shake(1f, 15f, false);
						enemyInfo.GetComponent<ShakeTransform>().Shake(1f, 15f, false);
						enemyDamage.GetComponent<ShakeTransform>().Shake(1f, 15f, false);
					}
					else
					{
						enemyImage.GetComponent<ShakeTransform>().Shake(1.6f, 20f, false);
						enemyInfo.GetComponent<ShakeTransform>().Shake(1.6f, 20f, false);
						enemyDamage.GetComponent<ShakeTransform>().Shake(1.6f, 20f, false);
					}

					yield return new WaitForSeconds(0.5f);

					enemyDamage.enabled = true;
					float damage = 0;
					enemyDamage.text = "" + damage;

					// Freezes the animation on the pain frame (+2) while the damage counts up.
					isAnimeStop = true;

					enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + 2));

					StartCoroutine(TextAnime(enemyDamage));

					for (int i = 0; i < cutnum; i++)
					{
						BattleManager.main.PowerDown((int)((float)damageTarget / (float)cutnum));
						damage += (int)((float)damageTarget / (float)cutnum);
						if (damage > damageTarget) damage = damageTarget;
						enemyDamage.text = "" + (int)damage;
						hpsub -= (float)damageTarget / (float)cutnum;
						if (hpsub < 0) hpsub = 0;
						hpSlider.value = hpsub;

						yield return new WaitForSeconds(0.03f);
					}

					BattleManager.main.PowerInit();

					enemyDamage.text = "" + damageTarget;
					hpnow = truehp;
					hpSlider.value = hpnow;

					if (hpnow <= 0)
					{
						BattleManager.main.AddTotalPower();

						print("勝利");

						// turnCntStage+1 counts the winning turn, because AddTurnCnt runs only on
						// the non-winning path.
						SaveData.Instance.rush.SetDefeatTurn(enemyNumber, BattleManager.turnCntStage+1,false);
						SaveData.Instance.rush.SetMaxDamage(enemyNumber, BattleManager.maxDamage,false);
						SaveData.Instance.main.playTurn += BattleManager.turnCntStage+1;
						SaveData.Instance.main.totalDamage += BattleManager.totalDamage;

						if (isTutorial == true)
						{
							SaveData.Instance.main.SetFinishedTutorial();
						}

						SaveData.Instance.Save();

						// Lose and Win run side by side as separate coroutines.
						StartCoroutine(Lose());
						//勝利メッセージ
						StartCoroutine(Win());

						// In the tutorial, break leaves the switch after 3 seconds, skipping the
						// turn count, and the script continues with the next row. Otherwise this
						// pass stops with isRun still true and runcoroutine null, so neither
						// FixedUpdate nor Revival starts the script again.
						if (isTutorial == true)
						{
							yield return new WaitForSeconds(3f);
							break;
						}
						else
						{
							StopCoroutine(runcoroutine);
							//脱却
							runcoroutine = null;
							yield break;
						}
					}
					else
					{
						// If the enemy survives, the damage number and effect are hidden after 1.6
						// seconds.
						yield return new WaitForSeconds(1.6f);
						enemyDamage.enabled = false;
						enemyDamageEffectObj.SetActive(false);
						yield return null;
					}

					isAnimeStop = false;
					BattleManager.main.AddTurnCnt();
					break;
				case "@flash":
					//@flash
					//敵のアニメーション
					isAnimeStop = true;

					AudioManager.Instance.OnPlaySE("Turn_enemy");

					enemyGhost.gameObject.SetActive(true);
					enemyGhost.sprite = enemyImage.sprite;
					int div = 12;
					for (int i = 0; i < div; i++)
					{
						// Over 12 steps the ghost scales from 1 to 2.5 and fades out; at i = 11,
						// scale is 1 + 1.5 = 2.5 and alpha is 0.
						float scale = 1 + (1.5f / (div - 1) * i);
						enemyGhost.rectTransform.localScale = new Vector3(scale, scale, 1);
						enemyGhost.color = new Color(1, 1, 1, 1 - (1f / (div - 1) * i));
						yield return new WaitForSeconds(0.03f);
					}
					// Three blinks of 0.2 seconds each between the flash frame (+5 or +6) and the
					// matching base frame.
					for (int i = 0; i < 3; i++)
					{
						if (hp > 30)
						{
							enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + 5));
							yield return new WaitForSeconds(0.1f);
							enemyImage.sprite = GetSprite("enemy_" + gid * 7);
							yield return new WaitForSeconds(0.1f);
						}
						else
						{
							enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + 6));
							yield return new WaitForSeconds(0.1f);
							enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + 2));
							yield return new WaitForSeconds(0.1f);
						}
					}
					isAnimeStop = false;
					break;
				case "@wait_swipe":
					// Waits until the player has moved more than 10 units from where it stood when
					// the row started.
					Vector3 pos0 = playerPosition.position;
					while (true)
					{
						if (Vector2.Distance(pos0, playerPosition.position) > 10)
						{
							break;
						}
						yield return null;
					}
					print("@wait_swipe " + pos0);
					print("@wait_swipe " + playerPosition.position);
					print("@wait_swipe " + Vector2.Distance(pos0, playerPosition.position));

					break;
				case "@wait_approach":
					// Waits until the player is within 10 units of icon2, then snaps it onto icon2
					// (keeping z) and sets isPausePosition, which "@ctrl_start" clears 3 seconds
					// later.
					while (true)
					{
						if (Vector2.Distance(icon2.transform.position, playerPosition.position) < 10)
						{
							float tempz = playerPosition.position.z;
							float tempx = icon2.transform.position.x;
							float tempy = icon2.transform.position.y;
							playerPosition.position = new Vector3(tempx, tempy, tempz);
							isPausePosition = true;
							print(Vector2.Distance(icon2.transform.position, playerPosition.position));
							break;
						}
						yield return null;
					}
					break;
				case "@icon1":
					// Icon rows toggle: a visible icon hides after a delay (3 seconds for icon3, 1
					// second otherwise), and a hidden one appears at once.
					if (icon1.activeInHierarchy == true)
					{
						yield return new WaitForSeconds(1f);
						icon1.SetActive(false);
					}
					else
					{
						icon1.SetActive(true);
					}
					break;
				case "@icon2":
					if (icon2.activeInHierarchy == true)
					{
						yield return new WaitForSeconds(1f);
						icon2.SetActive(false);
					}
					else
					{
						icon2.SetActive(true);
					}
					break;
				case "@icon3":
					if (icon3.activeInHierarchy == true)
					{
						yield return new WaitForSeconds(3f);
						icon3.SetActive(false);
					}
					else
					{
						icon3.SetActive(true);
					}
					break;
				case "@ctrl_start":
					//@ctrl_start 操作再開
					yield return new WaitForSeconds(3f);
					isPausePosition = false;
					break;
				case "@pitch_no":
					//@pitch_no　プ音切る
					print("プ音切る");
					// isPitch is true after "@pitch_no" and false after "@pitch_yes".
					LaserManager.isPitch = true;
					break;
				case "@pitch_yes":
					//@pitch_yes プ音いれる
					print("プ音いれる");
					LaserManager.isPitch = false;
					break;
				case "@tutorial":
					//@tutorial チュートリアルの時に使う
					GetComponent<BattleManager>().TutorialColor();
					GetComponent<BattleManager>().hpText.text = "HP: " + life;
					// Also sets isSokushiNot, which "@boss_in" clears.
					LaserManager.isSokushiNot = true;
					isTutorial = true;
					break;
				// Boss entrance. It disables the menu button, plays the BattleEffector effect,
				// fades in the skip button, hides the HP markers and turn text, refills HP and
				// resets the sprite and position before BattleManager's start effect.
				case "@boss_in":
					//@boss_in ボス登場
					//完全に登場するまで次に進めない
					BattleManager.main.menuButton.enabled = false;
					yield return new WaitForSeconds(0.5f);
					yield return be.OnEffect();
					be.gameObject.SetActive(false);
					StartCoroutine(ViewSkip());

					enemyName.text = BaseText.data[GetNameID()].text.GetText();

					foreach (var x in signs)
					{
						x.gameObject.SetActive(false);
					}

					BattleManager.main.turnText.enabled = false;

					hpSlider.value = hpmax;
					print("@boss_in");

					//タイムを始める
					hpnow = hpmax;
					LaserManager.isSokushiNot = false;
					enemyImage.sprite = GetSprite("enemy_" + gid * 7);
					enemyImage.rectTransform.anchoredPosition = Vector3.zero;
					yield return BattleManager.main.StartEffect(true);

					// Always bgm[4], "battle4", whatever enemyNumber is.
					AudioManager.Instance.OnPlayBGM(bgm[4]);

					isAnimeStop = false;
					print("@boss_in end");
					break;
				case "@wait_death":
					//@wait_death

					while (BattleManager.isDeath == false)
					{
						yield return null;
					}
					break;
				case "@wait":
					//@wait

					yield return new WaitForSeconds(1f);
					break;

				case "@boss_out":
					//@boss_out

					print("@staff ppp");
					GetComponent<BattleManager>().hpText.text = "HP: " + 0;

					yield return new WaitForSeconds(1.5f);

					AudioManager.Instance.OnPlaySE("move");
					isAnimeStop = true;
					enemyImage.color = new Color(1, 1, 1, 1);
					for (int i = 0; i < boss_out.Length; i++)
					{
						// With 5 frames, enemyInfo alpha goes 1, 0.75, 0.5, 0.25, 0, with 0.25
						// seconds per frame.
						float cnt = (1f / (boss_out.Length - 1)) * i;
						enemyInfo.alpha = 1f - cnt;
						enemyImage.sprite = boss_out[i];
						yield return new WaitForSeconds(1f / (boss_out.Length - 1));

					}
					enemyInfo.alpha = 0f;
					enemyImage.color = new Color(1, 1, 1, 0);
					yield return new WaitForSeconds(1f);
					break;
				case "@boss_out2":
					//@boss_out2

					AudioManager.Instance.OnPlaySE("escape");
					isAnimeStop = true;
					enemyImage.color = new Color(1, 1, 1, 1);
					for (int i = 0; i < boss_out2.Length; i++)
					{
						enemyImage.sprite = boss_out2[i];
						yield return new WaitForSeconds(1f / (boss_out2.Length - 1));
					}
					enemyImage.color = new Color(1, 1, 1, 0);
					yield return new WaitForSeconds(1f);
					break;

				case "@endroll":
					BattleManager.main.isMutekiBreak = true;
					yield return null;

					BattleManager.isNotMoveCtrl = true;

					//パラ4とかで迂回される可能性あるので完全処理にしとく
					playerImage.GetComponent<PlayerAnimation>().speedRate = 1;

					omoide_white.gameObject.SetActive(true);
					omoide_white.color = new Color(1, 1, 1, 0);
					// Eight steps with alpha i/7 reach exactly 1 at i = 7.
					for (int i = 0; i < 8; i++)
					{
						float d = (1f/7)*i;
						omoide_white.color = new Color(1, 1, 1, d);
						yield return new WaitForSeconds(0.03f);
					}
					omoide.gameObject.SetActive(true);
					omoide.color = new Color(1, 1, 1, 0);
					for (int i = 0; i < 8; i++)
					{
						float d = (1f / 7) * i;
						omoide.color = new Color(1, 1, 1, d);
						yield return new WaitForSeconds(0.1f);
					}

					omoide_white.gameObject.SetActive(false);

					enemyImage.gameObject.SetActive(false);
					cut1.SetActive(true);
					cut2.SetActive(true);

					//ちょっと止める
					yield return new WaitForSeconds(2f);
					BattleManager.main.SetDestroyPosition();
					for (int i = 0; i < 8; i++)
					{
						float d = (1f / 7) * i;

						omoide.color = new Color(1, 1, 1, 1 - d);
						yield return new WaitForSeconds(0.1f);
					}
					omoide.gameObject.SetActive(false);

					AudioManager.Instance.OnPlaySE("Hit_player_atk");
					BattleManager.main.pc.GetComponent<PlayerAnimation>().isLastStop = true;
					BattleManager.main.pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.attack);
					while (true)
					{
						if (BattleManager.main.pc.GetComponent<PlayerAnimation>().Fin())
						{
							break;
						}
						yield return null;
					}
					for (int i = 0; i < 12; i++)
					{
						Vector3 pos = cut1.transform.localPosition;
						// cut1 slides to x = -20 in 12 steps, reaching it at i = 11.
						pos.x = -20f / 11f * i;
						cut1.transform.localPosition = pos;
						yield return new WaitForSeconds(0.2f);
					}
					yield return new WaitForSeconds(0.6f);

					float deg = 0;
					// deg is only a timer: at 20 per second it passes 30 after about 1.5 seconds,
					// while both cuts fall 100 units per second.
					while (true)
					{
						cut1.transform.position += Vector3.down * Time.deltaTime * 100;
						cut2.transform.position += Vector3.down * Time.deltaTime * 100;
						deg += Time.deltaTime * 20;
						if (deg > 30)
						{
							break;
						}
						yield return null;
					}
					for (int i = 0; i < 10; i++)
					{
						cut1.transform.position += Vector3.down * (1 / 0.3f);
						cut2.transform.position += Vector3.down * (1 / 0.3f);
						yield return new WaitForSeconds(0.04f);
					}



					yield return new WaitForSeconds(1f);

					playerImage.GetComponent<ShakeTransform>().Shake(1, 2, true);

					yield return new WaitForSeconds(1f);

					BattleManager.main.pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.down);

					yield return new WaitForSeconds(2f);
					BattleManager.main.pc.GetComponent<PlayerAnimation>().SetAnime(PlayerAnimation.Type.death);
					//もう一回倒れる

					yield return new WaitForSeconds(4f);

					// Scroll distance is the roll height plus 480, split into 685 steps over 70
					// seconds. A 2000-unit roll moves about 3.62 units every 0.102 seconds.
					float general = endroll.rect.height+480;
							
					float endrolltime =70f;
					float framemax = 685f;


					bool hanareru = false;

					endroll.gameObject.SetActive(true);

					BattleManager.main.HideButton();

					RectTransform pcpos = BattleManager.main.pcPosition.GetComponent<RectTransform>();

					// The second argument keeps the player's world position while changing its
					// parent.
					BattleManager.main.pcPosition.transform.SetParent(hanareruLogo, true);

					for (int i = 0; i < framemax; i++)
					{


						pcpos.anchoredPosition += Vector2.up * (general / framemax);
						endroll.anchoredPosition += Vector2.up * (general / framemax);
						yield return new WaitForSeconds(endrolltime/framemax);


						// Once dev's world y passes 0, it is reparented to hanareruLogo and end
						// tapping is enabled, only once.
						if (hanareru == false)
						{
							if (dev.position.y > 0)
							{
								hanareru = true;
								dev.gameObject.transform.SetParent(hanareruLogo, true);

								BattleManager.main.SetBoolEndTap();
							}
						}
					}
					break;
				case "@lastrun":
					//@lastrun

					isAnimeStop = false;

					//パラ4とかで迂回される可能性あるので完全処理にしとく
					playerImage.GetComponent<PlayerAnimation>().speedRate = 2;
					// Swaps the laser mask sprite for the final run.
					laserMask.sprite = mask2;

					yield return new WaitForSeconds(2f);
					// Fades the enemy in over eight steps of 1/7 second.
					for (int i = 0; i < 8; i++)
					{
						enemyImage.color = new Color(1, 1, 1, (1f / 7) * i);
						yield return new WaitForSeconds(1f / 7);
					}
					yield return new WaitForSeconds(1f);

					//都合上逆転停止で速度あげる
					playerImage.GetComponent<PlayerAnimation>().speedRate = 2;

					BattleManager.main.HideMessage();

					AudioManager.Instance.OnOneShotPlayBGM("ending");

					// Starts the FixedUpdate timer and the double-speed animation.
					isLastAttack = true;

					BattleManager.isNotMoveCtrl = false;
					break;
				case "@bgm_death":
					//@bgm_death

					AudioManager.Instance.OnPlayBGM("title_clear");
					yield return new WaitForSeconds(1f);
					break;
				case "@sosei":
					//@sosei
					playerImage.GetComponent<ShakeTransform>().Shake(1f,2, true);
					playerImage.GetComponent<PlayerAnimation>().enabled = false;
					playerImage.sprite = soseiSprite[1];

					GetComponent<BattleManager>().hpText.text = "HP: " + 1;
					BattleManager.main.SetHinshiColor();
					break;
				case "@puru":
					playerImage.GetComponent<PlayerAnimation>().enabled = false;
					playerImage.sprite = soseiSprite[0];

					Vector3 ppos = playerPosition.position;
					// Offsets of 0, 1, 0, 1, 0 units, so the player ends where it started.
					for (int i = 0; i < 5; i++)
					{
						playerPosition.position = ppos + Vector3.right * (i%2);
						yield return new WaitForSeconds(0.12f);
					}

					break;

				// This pass never ends and isRun stays true, so the script halts here for good.
				case "@stop":
					//@stop 暗転
					while (true)
					{
						yield return null;
					}
				case "@staff_logo_start":
					//@staff_logo_start
					LaserManager.isYokokuPause = true;
					BattleManager.main.pc.SetActive(false);
					// Each start/end pair works on logos[logonum], which "@staff_logo_end"
					// advances.
					logos[logonum].alpha = 0;
					logos[logonum].gameObject.SetActive(true);
					yield return new WaitForSeconds(2f);
					break;
				case "@staff_logo_end":
					//@staff_logo_end
					for (int i = 0; i < 13; i++)
					{
						// Thirteen steps of 1/12 second: alpha 0, then i/12, reaching 1 at i = 12.
						float alpha = 0;
						if (i > 0)
						{
							alpha = (float)i / 12f;
						}
						logos[logonum].alpha = alpha;
						yield return new WaitForSeconds(1f / 12);
					}
					yield return new WaitForSeconds(2f);
					LaserManager.isYokokuPause = false;

					for (int i = 0; i < 13; i++)
					{
						float alpha = 0;
						if (i > 0)
						{
							alpha = (float)i / 12f;
						}
						logos[logonum].alpha = 1 - alpha;
						yield return new WaitForSeconds(1f / 12);
					}
					// The next pair uses the next CanvasGroup in logos.
					logonum++;
					break;
				case "@sound_p":
					//@sound_p
					//チュートリアル前のやつ
					AudioManager.Instance.OnPlaySE("tutorial");
					break;
				case "@sound_p2":
					//@sound_p2
					AudioManager.Instance.OnPlaySE("ok_button");
					break;
				case "@staff_start":
					//@staff_start　スタッフ

					//ちょっと演出止める
					yield return new WaitForSeconds(2f);

					AudioManager.Instance.OnFadeOutBGM(1f);

					// Laser hits are turned off for the staff roll.
					LaserManager.isHitCollision = false;
							
					staff_black.gameObject.SetActive(true);
					staff_black.color = new Color(0, 0, 0, 0);
					print("@staff ");
					for (int i = 0; i < 13; i++)
					{
						float alpha = 0;
						if (i > 0)
						{
							alpha = (float)i / 12f;
						}
						staff_black.color = new Color(0, 0, 0, alpha);
						yield return new WaitForSeconds(1f / 12);
					}

					yield return new WaitForSeconds(2f);

					AudioManager.Instance.OnPlayBGM("OP");


					// Points BulletManager at staff_laser and its parent rect, so later attacks
					// use them.
					GetComponent<BulletManager>().moverect = staff_laser.transform.parent.GetComponent<RectTransform>();
					GetComponent<BulletManager>().laser = staff_laser;
					break;
				case "@staff_end":
					//@staff_end　スタッフ終わる
					yield return new WaitForSeconds(1f);
					AudioManager.Instance.OnFadeOutBGM(1f);
					yield return new WaitForSeconds(1f);

					stageResult.SetActive(true);
					break;
				case "@graphic":
					//@graphic 画像変更
					if (data[index].datagraphic != null)
					{
						isGidUpdate = true;
						gid = data[index].datagraphic.gid;
						enemyImage.sprite = GetSprite("enemy_" + data[index].datagraphic.gid * 7);
					}
					print("@graphic");
					break;
				case "@muteki":
					//@muteki 無敵時間
					if (data[index].datamuteki != null)
					{
						// 0 turns muteki off; any other value turns it on.
						if (data[index].datamuteki.muteki == 0)
						{
							GetComponent<BattleManager>().muteki.isOn = false;
						}
						else
						{
							GetComponent<BattleManager>().muteki.isOn = true;
						}
						print("@muteki");
					}
					break;
				case "@hp":
					//@hp HP初期化
					if (data[index].datahp != null)
					{
						// Also resets the slider range, so hpSlider.value matches hpnow.
						hpmax = data[index].datahp.hp;
						hpnow = hpmax;

						hpSlider.minValue = 0;
						hpSlider.maxValue = hpmax;
						hpSlider.value = hpnow;
					}
					break;
				case "@pause_yokoku":
					//@pause_yokoku 予告停止
					LaserManager.isYokokuPause = !LaserManager.isYokokuPause;
					break;
				case "@name":
					//@name
					enemyNameTempID = data[index].dataname.textID;
					break;
				case "@message":
					//@message メッセージ表示
					if (data[index].datames != null)
					{
						if (hp > 30)
						{
							enemyImage.sprite = GetSprite("enemy_" + gid * 7);
						}
						else
						{
							enemyImage.sprite = GetSprite("enemy_" + (gid * 7 + 2));
						}

						messageID = data[index].datames.textID;


						MessageUpdate();
						print("メッセージ ID "+index+" "+ messageID);

						iconImage.gameObject.SetActive(true);

						// Reset before waiting, so a press made earlier does not skip this
						// message.
						isNextButton = false;

						while (true)
						{
							// Type 1 continues immediately; any other type waits for OnNext.
							if (data[index].datames.type == 1)
							{
								break;
							}
							else
							{
								if (isNextButton == true)
								{
									break;
								}
							}
							yield return null;
						}

						iconImage.gameObject.SetActive(false);
					}
					break;
				case "@jump":
					//@jump ラベルにジャンプ
					if (data[index].datajump != null)
					{
						GoRabel(data[index].datajump.text);
					}
					break;
				case "@jump_if":
					//@jump_if@20%=attackJ
					//体力割合で
					if (data[index].datajumpif != null)
					{
						// The range is inclusive: with min 0 and max 30, hp 25 jumps and hp 31
						// falls through to the next row. The index returned by Choice.GetChoice
						// over the weights picks the label.
						if (data[index].datajumpif.min <= hp && data[index].datajumpif.max >= hp)
						{
							int choicenum = Choice.GetChoice(data[index].datajumpif.percent.ToArray());
							print("@jump_if >>" + data[index].datajumpif.rabel[choicenum]);
							GoRabel(data[index].datajumpif.rabel[choicenum]);
						}
					}
					break;
				case "@jump_if2":
					//@jump_if2
					//確率で
					if (data[index].datajumpif2 != null)
					{
						int choicenum = Choice.GetChoice(data[index].datajumpif2.percent.ToArray());
						GoRabel(data[index].datajumpif2.rabel[choicenum]);
					}
					break;
				case "@jump_if3":
					//@jump_if3
					//終盤くると終了
					if (data[index].datajumpif3 != null)
					{
						// Before the timer passes lastBattleTime, the row does nothing and the
						// script goes on to the next row.
						if (GetFinishLastAttack() == true)
						{
							yield return new WaitForSeconds(3f);
							GoRabel(data[index].datajumpif3.rabel);
						}
					}
					break;
				case "@attack":
					//@attack BulletManager参照
					if (data[index].dataattack != null)
					{
						GetComponent<BulletManager>().BulletCreate(data[index].dataattack.type, data[index].dataattack.sideDir, data[index].dataattack.sidePos, data[index].dataattack.sidePosAdd, data[index].dataattack.bulletDir, data[index].dataattack.bulletDirAdd, data[index].dataattack.speedrate, data[index].dataattack.weight, data[index].dataattack.length);
						// The wait does not advance while isGameOverStop is set. With zero wait,
						// isNext runs the next row in the same pass and frame, so attack rows with
						// waits 0, 0 and 1.5 fire three volleys together and then pause 1.5
						// seconds.
						if (data[index].dataattack.wait > 0)
						{
							float time = data[index].dataattack.wait;
							float waitTime = 0;
							while (true)
							{
								if (waitTime > time)
								{
									break;
								}
								else
								{
									if (isGameOverStop == true)
									{
										//止まっている時はタイマーをすすめない
									}
									else
									{
										waitTime += Time.deltaTime;
									}
									yield return null;
								}
							}
						}
						else
						{
							isNext = true;
						}
					}
					break;
				case "@attack_front":
					//@attack_front BulletManager参照
					if (data[index].dataattackfront != null)
					{
						GetComponent<BulletManager>().BulletCreate2(data[index].dataattackfront.left, data[index].dataattackfront.right, data[index].dataattackfront.max, data[index].dataattackfront.order, data[index].dataattackfront.pc, data[index].dataattackfront.speedrate, data[index].dataattackfront.weight, data[index].dataattackfront.length);
						if (data[index].dataattackfront.wait > 0)
						{
							float time = data[index].dataattackfront.wait;
							float waitTime = 0;
							while (true)
							{
								if (waitTime > time)
								{
									break;
								}
								else
								{
									if (isGameOverStop == true)
									{
										//止まっている時はタイマーをすすめない
									}
									else
									{
										waitTime += Time.deltaTime;
									}
									yield return null;
								}
							}
						}
						else
						{
							isNext = true;
						}
					}
					break;
			}

			index++;
			// Wraps to 0, so the script loops until something stops it.
			if (data.Count <= index)
			{
				index = 0;
			}
		}
		// Reached only when the loop ends normally; paths that end with yield break leave isRun
		// true.
		isRun = false;
		yield break;
	}

	bool isTutorial;
	bool isLastbattle;
	public void PlayerDamage()
	{
		life--;
		// Going below 0 resets life to 1.
		if (life < 0)
		{
			life = 1;
		}
		GetComponent<BattleManager>().hpText.text = "HP: " + life;
	}

	/// <summary>
	/// Stretches the text from (1.6, 0.1) to normal scale in 10 steps, about 0.3 seconds in total.
	/// </summary>
	IEnumerator TextAnime(Text text)
	{
		Vector3 startSize = new Vector3(1.6f, 0.1f, 1);
		float cnt = 0;
		text.transform.localScale = startSize;
		for (int i = 0; i < 10; i++)
		{
			cnt = (1f / 9) * i;
			text.transform.localScale = Vector3.Lerp(startSize, Vector3.one, cnt);
			yield return new WaitForSeconds(0.03f);

		}
	}
	public GameObject battleEffectCanvasObject;

	IEnumerator runcoroutine;

	public CanvasGroup skipButton;
	bool isStop = false;

	//スタッフスキップ
	public void StaffSkip()
	{
		StartCoroutine(Skip());
	}
	IEnumerator Skip()
	{
		// Disabling raycasts blocks a second tap. isStop makes the next Run pass exit; after the
		// fade, the result screen shows and all bullets are cleared.
		skipButton.blocksRaycasts = false;
		isStop = true;
		AudioManager.Instance.OnFadeOutBGM(1f);
		yield return new WaitForSeconds(1f);
		stageResult.SetActive(true);
		GetComponent<BulletManager>().AllDelete();
	}

	IEnumerator ViewSkip()
	{
		// The button is clickable at once and fades in over about 1.08 seconds.
		skipButton.blocksRaycasts = true;
		skipButton.alpha = 0;
		skipButton.gameObject.SetActive(true);

		for (int i = 0; i < 13; i++)
		{
			float alpha = 0;
			if (i > 0)
			{
				alpha = (float)i / 12f;
			}
			skipButton.alpha = alpha;
			yield return new WaitForSeconds(1f / 12);
		}
	}

	//最後のレーザーのやつ↓ーーーーーーー

	public CanvasGroup[] logos;
	int logonum = 0;

	public Image logoImage;
	public Sprite en_Logo;
	public Sprite jp_Logo;
	public Sprite ch_Logo;

	/// <summary>
	/// Text ID of the current enemy line; MessageUpdate re-reads it on language change.
	/// </summary>
	int messageID;
	bool isNextButton;

	bool isGidUpdate = false;
	int gid = 0;
	bool isRun = false;
	[HideInInspector]
	public bool isPausePosition = false;

	public GameObject icon1;
	public GameObject icon2;
	public GameObject icon3;

	public BattleEffector be;

	IEnumerator DummyBossIn()
	{
		yield break;
	}

	bool GetFinishLastAttack()
	{
		// True once the final-run timer passes lastBattleTime (39 seconds by default).
		if (lastAttackCnt > lastBattleTime)
		{
			return true;
		}
		return false;
	}
}
