// The Battle scene, built as its scene file would hold it: BattleManager, BaseEnemy and
// BulletManager on one object with the enemy scripts (src/Data/Enemy), the enemy with its
// information, damage text and damage effect, the message box, the field with the laser template and
// the hero, the hero's texts, the muteki toggle (it shows the invincibility), the tutorial icons, the
// last battle's and staff roll's objects, the header with its menu, and the stage clear, game over
// and review dialogs.
// Layout (1 unit = 1 pixel, the canvas centred on the camera): the field is 260x150 below the
// enemy; the hero starts 35 above its bottom edge.
// The Title's stage select sets BaseEnemy.enemyNumber before it loads Battle.
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.U2D;
using UnityEngine.Rendering;

static class BattleScene
{
	public static void Build()
	{
		var canvas = Common.Build();
		var atlas = new SpriteAtlas();

		var header = UnityEngine.Object.Instantiate(Prefabs.Header(), canvas.transform);
		header.name = "Header";
		header.SetActive(true);
		var headerManager = header.GetComponent<HeaderCanvasManager>();

		var root = Kit.Go("BattleRoot", canvas, typeof(ShakeTransform));
		Kit.Stretch(root);
		var camShake = Shaker(root);

		// 敵
		var enemyArea = Kit.Go("EnemyArea", root);
		Kit.Place(enemyArea, 120, 120, 0, 110);
		var enemyImage = Kit.Image("EnemyImage", enemyArea);
		Kit.Place(enemyImage.gameObject, 120, 120);
		Shaker(enemyImage.gameObject);
		var ghost = Kit.Image("EnemyGhost", enemyArea);
		Kit.Place(ghost.gameObject, 120, 120);
		ghost.gameObject.SetActive(false);

		var info = Kit.Go("EnemyInfo", root, typeof(CanvasGroup));
		Kit.Place(info, 260, 50, 0, 210);
		Shaker(info);
		var enemyName = Kit.Label("EnemyName", info);
		var hp = Kit.Go("EnemyHP", info, typeof(Slider)).GetComponent<Slider>();
		Kit.Place(hp.gameObject, 200, 10, 0, -15);
		hp.interactable = false;
		var signs = Kit.Go("HPSigns", info);
		Kit.Place(signs, 200, 10, 0, -15);
		var sign = Kit.Image("Sign", signs);
		Kit.Place(sign.gameObject, 2, 10, -100, 0);
		sign.gameObject.SetActive(false);

		var damage = Kit.Label("EnemyDamage", root);
		Kit.Place(damage.gameObject, 200, 40, 0, 110);
		Shaker(damage.gameObject);

		var effect = Kit.Go("DamageEffect", root);
		Kit.Place(effect, 120, 120, 0, 110);
		var slashes = new GameObject[2];
		for (int i = 0; i < 2; i++) slashes[i] = Kit.Go("Slash" + i, effect, typeof(Image), typeof(Animator));
		var needles = Kit.Go("Needles", effect, typeof(DamageNeedleParent));
		var needle = Kit.Go("Needle", needles, typeof(Image), typeof(DamageNeedle));
		var n = needle.GetComponent<DamageNeedle>();
		Kit.Set(n, "image", needle.GetComponent<Image>());
		Kit.Set(n, "alphaCurve", AnimationCurve.Linear(0, 0, 1, 1));
		Kit.Set(n, "scaleCurve", AnimationCurve.Linear(0, 0, 1, 1));
		Kit.Set(n, "stopCurve", AnimationCurve.Linear(0, 1, 1, 0));
		needle.SetActive(false);
		Kit.Set(needles.GetComponent<DamageNeedleParent>(), "needleChild", needle);
		effect.AddComponent<EnemyDamageEffect>();
		Kit.Set(effect.GetComponent<EnemyDamageEffect>(), "objs", slashes);

		// メッセージ
		var messageBox = Kit.Image("MessageBox", root);
		Kit.Place(messageBox.gameObject, 296, 29, 0, 20);
		var message = Kit.Label("MessageText", messageBox.gameObject);
		message.gameObject.SetActive(false);
		var nextIcon = Kit.Image("NextIcon", messageBox.gameObject);
		Kit.Place(nextIcon.gameObject, 10, 10, 140, -8);
		nextIcon.gameObject.SetActive(false);
		messageBox.gameObject.SetActive(false);

		// フィールドと自機
		var field = Kit.Go("Field", root);
		Kit.Place(field, 260, 200, 0, -120);
		var battlefield = Kit.Image("BattleField", field);
		Kit.Place(battlefield.gameObject, 260, 150);
		var mask = Kit.Go("LaserMask", battlefield.gameObject).AddComponent<SpriteMask>();
		var lastfield = Kit.Place(Kit.Go("LastField", field), 260, 200, 0, 15);
		var pclast = Kit.Place(Kit.Go("PCLastPosition", field), 0, 0, 0, -65);
		var pcPosition = Kit.Go("PCPosition", field);
		Kit.Place(pcPosition, 0, 0, 0, -40);
		var hero = Kit.Go("Hero", pcPosition, typeof(Image), typeof(Animator), typeof(ShakeTransform));
		Kit.Place(hero, 32, 32);
		Shaker(hero);
		var sword = Kit.Image("Sword", pcPosition);
		var anim = hero.AddComponent<PlayerAnimation>();
		anim.atlas = atlas;
		anim.sword = sword;
		var dot = Kit.Go("EffectDot", field, typeof(ParticleSystem), typeof(FollowHero));
		Kit.Set(dot.GetComponent<FollowHero>(), "pc", pcPosition.transform);
		var icons = new GameObject[3];
		for (int i = 0; i < 3; i++)
		{
			icons[i] = Kit.Image("Icon" + (i + 1), i < 2 ? field : root).gameObject;
			icons[i].SetActive(false);
		}
		Kit.Place(icons[0], 40, 40, 0, -40);
		Kit.Place(icons[1], 20, 20, 60, -40);
		Kit.Place(icons[2], 40, 40, -120, -270);

		// 自機の情報
		var pcInfo = Kit.Go("PCInfo", root);
		Kit.Place(pcInfo, 296, 30, 0, -240);
		var pcInfoShake = Shaker(pcInfo);
		var pcName = Kit.Label("PCNameText", pcInfo);
		var hpText = Kit.Label("HPText", pcInfo, "HP: 1");
		var power = Kit.Label("PowerText", root);
		Kit.Place(power.gameObject, 296, 30, 0, -270);
		var turn = Kit.Label("TurnText", root);
		Kit.Place(turn.gameObject, 296, 30, 0, -300);
		var frame = Kit.Image("HUDFrame", root);
		Kit.Place(frame.gameObject, 296, 100, 0, -270);
		var muteki = Kit.Go("MutekiToggle", root, typeof(Toggle)).GetComponent<Toggle>();
		Kit.Place(muteki.gameObject, 30, 30, 0, -360);
		muteki.isOn = false;
		muteki.interactable = false;
		muteki.graphic = Kit.LangLabel("Checkmark", muteki.gameObject, 22001);
		muteki.graphic.enabled = false;

		var laser = Laser("Laser", battlefield.gameObject, pcPosition.transform, pcInfoShake);

		// 最後の戦いとスタッフロール
		var lastFrame = Kit.Image("LastFrame", root);
		Kit.Place(lastFrame.gameObject, 296, 60, 0, -255);
		lastFrame.gameObject.SetActive(false);
		var omoide = Kit.Image("Omoide", root);
		var omoideWhite = Kit.Image("OmoideWhite", root);
		var cut1 = Kit.Image("Cut1", root).gameObject;
		var cut2 = Kit.Image("Cut2", root).gameObject;
		foreach (var g in new[] { omoide.gameObject, omoideWhite.gameObject, cut1, cut2 }) { Kit.Stretch(g); g.SetActive(false); }

		var staffBlack = Kit.Image("StaffBlack", root);
		Kit.Stretch(staffBlack.gameObject);
		staffBlack.gameObject.SetActive(false);
		var staffField = Kit.Go("StaffField", root);
		Kit.Place(staffField, 540, 400);
		var staffLaser = Laser("StaffLaser", staffField, pcPosition.transform, pcInfoShake);

		var logo = Kit.Go("TitleLogo", root, typeof(CanvasGroup));
		Kit.Place(logo, 400, 200, 0, 100);
		var logoImage = Kit.Image("LogoImage", logo);
		logo.SetActive(false);

		var ending = Kit.Go("Ending", root, typeof(CanvasGroup));
		Kit.Stretch(ending);
		var endroll = Kit.Go("EndRoll", ending);
		Kit.Place(endroll, 400, 1200, 0, -1080);
		for (int i = 0; i < 4; i++)
			Kit.Place(Kit.LangLabel("Staff" + i, endroll, 22010 + i).gameObject, 400, 40, 0, 500 - i * 200);
		var dev = Kit.Go("Dev", endroll);
		Kit.Place(dev, 400, 80, 0, -560);
		Kit.LangLabel("DevText", dev, 22014);
		var tapMark = Kit.Go("TapMark", dev, typeof(Image), typeof(FlashImage));
		Kit.Place(tapMark, 40, 20, 0, -40);
		endroll.SetActive(false);
		var hanareru = Kit.Go("HanareruLogo", ending);

		var skip = Kit.Button("SkipButton", root);
		Kit.Set(skip.transform.Find("Text").GetComponent<TextMultiLang>(), "m_isUseCsv", true);
		Kit.Set(skip.transform.Find("Text").GetComponent<TextMultiLang>(), "m_textId", 22007);
		skip.gameObject.AddComponent<CanvasGroup>();
		Kit.Place(skip.gameObject, 100, 40, 200, 300);
		skip.gameObject.SetActive(false);
		var black = Kit.Image("Black", root);
		Kit.Stretch(black.gameObject);
		black.color = Color.black;

		var be = UnityEngine.Object.Instantiate(Prefabs.BattleEffect(), canvas.transform);
		be.name = "BattleEffect";
		be.SetActive(true);

		// 結果画面
		var stageClear = StageClear(canvas, atlas);
		var gameover = GameOver(canvas);
		var review = Review(canvas);

		// バトル
		var battle = new GameObject("Battle");
		var bm = battle.AddComponent<BattleManager>();
		var enemy = battle.AddComponent<BaseEnemy>();
		var bullets = battle.AddComponent<BulletManager>();

		bm.muteki = muteki;
		bm.reviewDialog = review;
		bm.gameover = gameover;
		bm.pcPosition = pcPosition.transform;
		bm.pc = hero;
		bm.moverect = (RectTransform)battlefield.transform;
		bm.battlefield = (RectTransform)battlefield.transform;
		bm.battlefieldImage = battlefield;
		bm.lastfield = lastfield;
		bm.pclastposition = pclast;
		bm.colors = new[] { frame.gameObject, pcName.gameObject, hpText.gameObject, power.gameObject, turn.gameObject };
		bm.colors_lastbattle = new[] { lastFrame.gameObject, pcName.gameObject, hpText.gameObject, tapMark };
		bm.powerText = power;
		bm.hpText = hpText;
		bm.turnText = turn;
		bm.messageText = message;
		bm.pcnameText = pcName;
		bm.enemyImage = enemyImage;
		bm.blackImage = black;
		bm.messageRectTransform = (RectTransform)messageBox.transform;
		bm.canvas = root.transform;
		bm.pcparent = field.transform;
		bm.effectdot = dot.GetComponent<ParticleSystem>();
		bm.starNum = Kit.Get<Text>(headerManager, "starNumText");
		Kit.Set(bm, "headerManager", headerManager);
		bm.menuButton = Kit.Get<Button>(headerManager, "menuButton");
		bm.nearRateCurve = AnimationCurve.Linear(0, 0, 1, 1);
		bm.endroll = ending.GetComponent<CanvasGroup>();
		bm.camShake = camShake;

		enemy.boss_in = Prefabs.Sprites("boss_in_", 8);
		enemy.boss_out = Prefabs.Sprites("boss_out_", 8);
		enemy.boss_out2 = Prefabs.Sprites("boss_out2_", 8);
		enemy.csvTutorial = Kit.Data("Data/Enemy/Tutorial.csv");
		enemy.csvEnemy1 = Kit.Data("Data/Enemy/Enemy1.csv");
		enemy.csvEnemy2 = Kit.Data("Data/Enemy/Enemy2.csv");
		enemy.csvEnemy3 = Kit.Data("Data/Enemy/Enemy3.csv");
		enemy.csvEnemy4 = Kit.Data("Data/Enemy/Enemy4.csv");
		enemy.csvEnemy5 = Kit.Data("Data/Enemy/Enemy5.csv");
		enemy.csvEnd = Kit.Data("Data/Enemy/End.csv");
		enemy.omoide = omoide;
		enemy.omoide_white = omoideWhite;
		enemy.cut1 = cut1;
		enemy.cut2 = cut2;
		enemy.endroll = (RectTransform)endroll.transform;
		enemy.dev = (RectTransform)dev.transform;
		enemy.hanareruLogo = hanareru.transform;
		enemy.laserMask = mask;
		enemy.mask2 = Sprite.Create("mask2");
		enemy.enemyInfo = info.GetComponent<CanvasGroup>();
		enemy.atlas = atlas;
		enemy.hpSlider = hp;
		enemy.enemyDamage = damage;
		enemy.enemyName = enemyName;
		enemy.enemyMessage = message;
		enemy.enemyImage = enemyImage;
		enemy.enemyGhost = ghost;
		enemy.iconImage = nextIcon;
		enemy.stageResult = stageClear;
		enemy.signParent = signs.transform;
		enemy.sign = sign;
		enemy.playerPosition = pcPosition.transform;
		enemy.playerImage = hero.GetComponent<Image>();
		enemy.soseiSprite = Prefabs.Sprites("sosei_", 2);
		enemy.staff_black = staffBlack;
		enemy.staff_laser = staffLaser;
		enemy.enemyDamageEffectObj = effect;
		enemy.skipButton = skip.GetComponent<CanvasGroup>();
		skip.onClick.AddPersistentListener(enemy, "StaffSkip");
		enemy.logos = new[] { logo.GetComponent<CanvasGroup>() };
		enemy.logoImage = logoImage;
		enemy.en_Logo = Sprite.Create("logo_en");
		enemy.jp_Logo = Sprite.Create("logo_jp");
		enemy.ch_Logo = Sprite.Create("logo_ch");
		enemy.icon1 = icons[0];
		enemy.icon2 = icons[1];
		enemy.icon3 = icons[2];
		enemy.be = be.GetComponent<BattleEffector>();
		var next = Kit.Button("NextButton", messageBox.gameObject, enemy, "OnNext", "▼");
		Kit.Stretch(next.gameObject);

		bullets.pc = pcPosition;
		bullets.laser = laser;
		bullets.moverect = (RectTransform)battlefield.transform;
	}

	/// <summary>A ShakeTransform's two movement curves (index 0 and 1).</summary>
	static ShakeTransform Shaker(GameObject go)
	{
		var s = go.GetComponent<ShakeTransform>() ?? go.AddComponent<ShakeTransform>();
		s.moveCurve = new[]
		{
			new AnimationCurve(new Keyframe(0, 0), new Keyframe(0.25f, 1), new Keyframe(0.5f, -1), new Keyframe(0.75f, 0.5f), new Keyframe(1, 0)),
			new AnimationCurve(new Keyframe(0, 1), new Keyframe(0.2f, -1), new Keyframe(0.4f, 0.6f), new Keyframe(0.6f, -0.3f), new Keyframe(1, 0)),
		};
		return s;
	}

	/// <summary>
	/// A laser template (inactive): the red warning line from its start along its rotation, the white
	/// beam as its first child, the sorting group the sparks go under, and the sparks prefab. Its
	/// anchor is the parent's bottom-left corner, as BulletCreate2 places it from there.
	/// </summary>
	static GameObject Laser(string name, GameObject parent, Transform pcPosition, ShakeTransform pcInfo)
	{
		var go = Kit.Go(name, parent, typeof(Image), typeof(SortingGroup), typeof(LaserManager));
		var rt = (RectTransform)go.transform;
		rt.anchorMin = rt.anchorMax = Vector2.zero;
		rt.pivot = new Vector2(0, 0.5f);
		rt.sizeDelta = new Vector2(500, 0);
		var white = (RectTransform)Kit.Image("White", go).transform;
		white.anchorMin = white.anchorMax = white.pivot = new Vector2(0, 0.5f);
		white.sizeDelta = new Vector2(0, 8);
		var m = go.GetComponent<LaserManager>();
		m.pcPositon = pcPosition;
		m.pcInfoShake = pcInfo;
		m.particleAnimationCurve = AnimationCurve.Linear(0, 0, 1, 1);
		Kit.Set(m, "sortGrp", go.GetComponent<SortingGroup>());
		Kit.Set(m, "particlePrefab", Runtime.CreateAsset("Sparks", s => new GameObject("Sparks2", typeof(ParticleSystem)).transform.SetParent(s.transform, false), typeof(ParticleSystem)));
		go.SetActive(false);
		return go;
	}

	/// <summary>A result screen: its dialog with the manager T, wired as the other menus are but with no header of its own.</summary>
	static T ResultScreen<T>(string name, GameObject canvas) where T : ResultBase
	{
		var m = Kit.Dialog<DialogManager>(name, canvas, 60).gameObject.AddComponent<T>();
		Prefabs.WireMenuBase(m);
		Kit.Set(m, "headerPrefab", null);
		return m;
	}

	/// <summary>The stage clear dialog: enemy image and name, clear and best turn, three stars; OK shares, Cancel goes back.</summary>
	static GameObject StageClear(GameObject canvas, SpriteAtlas atlas)
	{
		var m = ResultScreen<StageClearManager>("StageClear", canvas);
		var body = Kit.Body(m);
		Kit.LangLabel("ClearText", body, 22002);
		Kit.Set(m, "starSprite", Sprite.Create("star"));
		Kit.Set(m, "shadowStarSprite", Sprite.Create("star_shadow"));
		Kit.Set(m, "atlas", atlas);
		var stars = new Image[3];
		for (int i = 0; i < 3; i++) stars[i] = Kit.Go("Star" + i, body, typeof(Image), typeof(Animator)).GetComponent<Image>();
		Kit.Set(m, "starObjects", stars);
		Kit.Set(m, "enemyImage", Kit.Image("EnemyImage", body));
		Kit.Set(m, "enemyNameText", Kit.Label("EnemyName", body));
		Kit.Set(m, "clearTurnText", Kit.Label("ClearTurn", body));
		Kit.Set(m, "minTurnText", Kit.Label("BestTurn", body));
		return m.gameObject;
	}

	/// <summary>The game over dialog: revival (shown while an ad is loaded), retry, title (asks first) and share.</summary>
	static GameObject GameOver(GameObject canvas)
	{
		var m = ResultScreen<GameOverManager>("GameOver", canvas);
		m.transform.Find("MainDialog/ButtonLayout").gameObject.SetActive(false);
		var body = Kit.Body(m);
		Kit.LangLabel("GameOverText", body, 22003);
		var revival = Prefabs.Button("RevivalButton", body, m, "OnButtonRevival", 22004);
		revival.gameObject.SetActive(false);
		Kit.Set(m, "buttonRevival", revival.gameObject);
		Prefabs.Button("RetryButton", body, m, "OnButtonRetry", 21022);
		Prefabs.Button("TitleButton", body, m, "OnButtonTitleShowDialog", 21023);
		Prefabs.Button("ShareButton", body, m, "OnButtonTweet", 21025);
		return m.gameObject;
	}

	/// <summary>The review dialog after the ending: review, share, and Cancel back to the title.</summary>
	static GameObject Review(GameObject canvas)
	{
		var m = ResultScreen<ReviewManager>("Review", canvas);
		m.transform.Find("MainDialog/ButtonLayout/OKButton").gameObject.SetActive(false);
		var body = Kit.Body(m);
		Kit.LangLabel("ReviewText", body, 22005);
		Prefabs.Button("ReviewButton", body, m, "OnButtonReview", 22006);
		Prefabs.Button("ShareButton", body, m, "OnButtonTweet", 21025);
		return m.gameObject;
	}
}
