// The prefabs the Title and Battle scenes share, as the prefab files would hold them: the
// confirmation dialog, the battle effect, the black fade-out, the ad-loading dialog, the unlock
// check with its dialogs, and the header with its menu, settings and debug screen. Each is an asset
// (never awake), cloned by the game's Instantiate. Canvas layers: the black fade-out 200 (201 once
// faded, left in place), the stage select 205 and its header 206 above it, the lock dialog 210, the
// unlock and ending dialogs 212 and 214, the menu 220 with its settings and debug 230, the settings'
// error 240, the confirmation 250, the ad loading 260.
using System;
using UnityEngine;
using UnityEngine.UI;

static class Prefabs
{
	/// <summary>A dialog prefab: an inactive canvas root laid out as Kit.Dialog lays out a scene's dialog.</summary>
	public static T Dialog<T>(string name, int sortingOrder, Action<T> build = null) where T : DialogFade
	{
		T d = null;
		Runtime.CreateAsset(name, root =>
		{
			root.GetComponent<Canvas>().sortingOrder = sortingOrder;
			Kit.Stretch(root);
			root.SetActive(false);
			d = Kit.DialogOn<T>(root);
			if (build != null) build(d);
		}, typeof(RectTransform), typeof(Canvas));
		return d;
	}

	/// <summary>A button (Kit.Button) whose label is the text table's row textId.</summary>
	public static Button Button(string name, GameObject parent, UnityEngine.Object target, string method, int textId)
	{
		var b = Kit.Button(name, parent, target, method);
		var label = b.transform.Find("Text").GetComponent<TextMultiLang>();
		Kit.Set(label, "m_isUseCsv", true);
		Kit.Set(label, "m_textId", textId);
		return b;
	}

	/// <summary>A dialog that has only its OK button.</summary>
	public static void OkOnly(Component dialog)
	{
		dialog.transform.Find("MainDialog/ButtonLayout/CancelButton").gameObject.SetActive(false);
	}

	/// <summary>Blank placeholder sprites named prefix0, prefix1, ...</summary>
	public static Sprite[] Sprites(string prefix, int count)
	{
		var list = new Sprite[count];
		for (int i = 0; i < count; i++) list[i] = Sprite.Create(prefix + i);
		return list;
	}

	/// <summary>The confirmation dialog (return to the title, retry).</summary>
	public static GameObject TitleNotice()
	{
		return Dialog<Hp1HeroDialogManager>("TitleNotice", 250, d => Kit.LangLabel("Message", Kit.Body(d), 21001)).gameObject;
	}

	/// <summary>The battle start effect: flashes, hearts and the closing black.</summary>
	public static GameObject BattleEffect()
	{
		return Runtime.CreateAsset("BattleEffect", root =>
		{
			Kit.Place(root, Screen.width, Screen.height);
			root.SetActive(false);
			var e = root.GetComponent<BattleEffector>();
			e.whiteImage = Kit.Image("White", root);
			e.whiteImage.enabled = false;
			e.heartParent = Kit.Go("Hearts", root).transform;
			e.heartModel = Kit.Go("Heart", e.heartParent, typeof(Image), typeof(Animator));
			e.heartModel.SetActive(false);
			e.blackImage = Kit.Image("Black", root);
			e.blackImage.color = Color.black;
			e.blackImage.transform.localScale = Vector3.zero;
			e.animeImage = Kit.Image("Anime", root);
			e.animeImage.gameObject.SetActive(false);
			e.animeSprites = Sprites("battle_anime_", 4);
			e.isOnEnableStart = false;
		}, typeof(RectTransform), typeof(BattleEffector));
	}

	/// <summary>The black image that fades the screen out.</summary>
	public static GameObject BlackOut()
	{
		return Runtime.CreateAsset("BlackOut", root =>
		{
			Kit.Stretch(root);
			root.GetComponent<Canvas>().sortingOrder = 200;
			root.GetComponent<Image>().color = new Color(0, 0, 0, 0);
			var e = root.GetComponent<ImageColorEffector>();
			e.beforeColor = new Color(0, 0, 0, 0);
			e.afterColor = Color.black;
			e.effectTime = 0.5f;
			root.SetActive(false);
		}, typeof(RectTransform), typeof(Canvas), typeof(Image), typeof(ImageColorEffector));
	}

	/// <summary>The dialog shown while an ad loads; its Cancel stops waiting.</summary>
	public static GameObject AdLoading()
	{
		return Dialog<DialogManager>("AdLoading", 260, d =>
		{
			Kit.LangLabel("Message", Kit.Body(d), 21006);
			d.transform.Find("MainDialog/ButtonLayout/OKButton").gameObject.SetActive(false);
		}).gameObject;
	}

	/// <summary>The unlock check with its unlock dialog and the ending dialog prefab.</summary>
	public static GameObject UnlockCheck()
	{
		var ending = Dialog<Hp1HeroDialogManager>("EndingDialog", 214, d =>
		{
			Kit.LangLabel("Message", Kit.Body(d), 21003);
			OkOnly(d);
		});
		return Runtime.CreateAsset("UnlockCheck", root =>
		{
			Kit.Stretch(root);
			root.SetActive(false);
			var dialog = Kit.Dialog<Hp1HeroDialogManager>("UnlockDialog", root, 212);
			OkOnly(dialog);
			var item = dialog.gameObject.AddComponent<UnlockDialogItem>();
			item.atlas = new UnityEngine.U2D.SpriteAtlas();
			Kit.Set(item, "image", Kit.Image("EnemyImage", Kit.Body(dialog)));
			Kit.Set(item, "messageText", Kit.LangLabel("Message", Kit.Body(dialog), 21002));
			var m = root.GetComponent<UnlockCheckManager>();
			Kit.Set(m, "unlockDialogObject", dialog.gameObject);
			Kit.Set(m, "endingDialogObjectPrefab", ending.gameObject);
		}, typeof(RectTransform), typeof(UnlockCheckManager));
	}

	/// <summary>The stage select's header: star count and the menu button with its menu prefab.</summary>
	public static GameObject Header()
	{
		var menu = Menu();
		return Runtime.CreateAsset("Header", root =>
		{
			Kit.Stretch(root);
			root.GetComponent<Canvas>().sortingOrder = 206;
			root.SetActive(false);
			var h = root.GetComponent<HeaderCanvasManager>();
			var button = Button("MenuButton", root, h, "OnButtonMenu", 21020);
			Kit.LangLabel("StarLabel", root, 21021);
			Kit.Set(h, "menuDialogPrefab", menu);
			Kit.Set(h, "menuButton", button);
			Kit.Set(h, "menuButtonText", button.transform.Find("Text").GetComponent<Text>());
			Kit.Set(h, "starNumText", Kit.Label("StarNum", root));
		}, typeof(RectTransform), typeof(Canvas), typeof(HeaderCanvasManager));
	}

	/// <summary>The menu: retry, title, settings, privacy policy, share, debug, screenshot share.</summary>
	static GameObject Menu()
	{
		var config = Dialog<Hp1HeroDialogManager>("Config", 230, d => Config(d)).gameObject;
		var debug = DebugScreen();
		var menu = Dialog<Hp1HeroDialogManager>("Menu", 220, d =>
		{
			var m = d.gameObject.AddComponent<MenuManager>();
			var body = Kit.Body(d);
			Kit.Set(m, "retryButtonObject", Button("RetryButton", body, m, "OnButtonRetry", 21022).gameObject);
			Kit.Set(m, "titleButtonObject", Button("TitleButton", body, m, "OnButtonTitle", 21023).gameObject);
			Kit.Set(m, "optionButtonObject", Button("OptionButton", body, m, "OnButtonConfig", 21011).gameObject);
			Kit.Set(m, "privacyButtonObject", Button("PrivacyButton", body, m, "OnButtonPrivacyPolicy", 21024).gameObject);
			Button("ShareButton", body, m, "OnButtonTweet", 21025);
			Kit.Set(m, "debugButtonObject", Button("DebugButton", body, m, "OnButtonDebug", 24001).gameObject);
			Button("ScreenShotButton", body, m, "OnButtonScreenShot", 21026);
			Kit.Set(m, "configObjectPrefab", config);
			Kit.Set(m, "debugObjectPrefab", debug);
			Kit.Set(m, "titleNoticePrefab", TitleNotice());
			Kit.Set(m, "battleEffectPrefab", BattleEffect());
			Kit.Set(m, "blackOutImagePrefab", BlackOut());
			Kit.Set(m, "adLoadingPrefab", AdLoading());
		}).gameObject;
		menu.SetActive(true);
		return menu;
	}

	/// <summary>
	/// Fills a dialog as the settings: name field, BGM, SE and sensitivity sliders, language
	/// dropdown, Reset and full reset, and the error dialog prefab.
	/// </summary>
	public static ConfigManagerV2 Config(Hp1HeroDialogManager d)
	{
		var c = d.gameObject.AddComponent<ConfigManagerV2>();
		var body = Kit.Body(d);
		Kit.LangLabel("NameLabel", body, 21030);
		var name = Kit.Go("NameField", body, typeof(Image), typeof(InputField)).GetComponent<InputField>();
		name.textComponent = Kit.Label("Text", name.gameObject);
		Kit.Set(c, "nameInputField", name);
		Kit.Set(c, "bgmSlider", Slider("BGMSlider", body, c, "OnSliderBGM", 21031, 10));
		var se = Slider("SESlider", body, c, "OnSliderSE", 21032, 10);
		se.gameObject.AddComponent<SliderEventHandler>().slidertype = SliderEventHandler.SliderTypes.SE;
		Kit.Set(c, "seSlider", se);
		Kit.Set(c, "senseSlider", Slider("SenseSlider", body, c, "OnSliderSense", 21033, 20));
		Kit.LangLabel("LanguageLabel", body, 21034);
		var lang = Kit.Go("LanguageDropdown", body, typeof(Image), typeof(Dropdown)).GetComponent<Dropdown>();
		lang.captionText = Kit.LangLabel("Label", lang.gameObject);
		Kit.Go("Dropdown List", lang.gameObject).SetActive(false);
		lang.onValueChanged.AddPersistentListener(c, "OnChangeLanguage");
		Kit.Set(c, "langDropdown", lang);
		Kit.Set(c, "resetButton", Button("ResetButton", body, c, "OnButtonReset", 21035));
		Kit.Set(c, "fullResetButton", Button("FullResetButton", body, c, "OnButtonFullReset", 21036));
		Kit.Set(c, "errorDialogPrefab", Dialog<Hp1HeroDialogManager>("ConfigError", 240, e =>
		{
			Kit.LangLabel("Message", Kit.Body(e), 21007);
			OkOnly(e);
		}).gameObject);
		return c;
	}

	static Slider Slider(string name, GameObject parent, UnityEngine.Object target, string method, int textId, float max)
	{
		Kit.LangLabel(name.Replace("Slider", "Label"), parent, textId);
		var s = Kit.Go(name, parent, typeof(Slider)).GetComponent<Slider>();
		s.wholeNumbers = true;
		s.maxValue = max;
		s.onValueChanged.AddPersistentListener(target, method);
		return s;
	}

	/// <summary>The debug screen: a line per enemy with its defeat turn and two buttons, and the full reset.</summary>
	static GameObject DebugScreen()
	{
		var item = Runtime.CreateAsset("DebugItem", root =>
		{
			Kit.Place(root, 440, 80);
			var i = root.GetComponent<DebugEnemyButtonItem>();
			Kit.Set(i, "enemyImage", Kit.Image("EnemyImage", root));
			Kit.Set(i, "turnText", Kit.Label("Turn", root));
			Kit.Button("MinusButton", root, i, "OnButtonMinusDefeatTurn", "-");
			Kit.Button("PlusButton", root, i, "OnButtonAddDefeatTurn", "+");
		}, typeof(RectTransform), typeof(DebugEnemyButtonItem));
		return Dialog<Hp1HeroDialogManager>("Debug", 230, d =>
		{
			var m = d.gameObject.AddComponent<DebugManager>();
			var body = Kit.Body(d);
			Kit.LangLabel("DebugTitle", body, 24001);
			var scroll = Kit.Go("EnemyList", body, typeof(ScrollRect)).GetComponent<ScrollRect>();
			scroll.content = (RectTransform)Kit.Go("Content", scroll.gameObject, typeof(VerticalLayoutGroup)).transform;
			Kit.Set(m, "item", item);
			Kit.Set(m, "scrollRect", scroll);
			Kit.Set(m, "enemyTextures", Sprites("enemy_", 6));
			Button("FullResetButton", body, m, "OnButtonFullReset", 24002);
		}).gameObject;
	}

	/// <summary>
	/// Sets the MenuBase prefab fields as the scenes' inspector does; the stage select only where
	/// the scene has one (stageSelect). Callers may then override single fields with Kit.Set.
	/// </summary>
	public static void WireMenuBase(MenuBase m, GameObject stageSelect = null)
	{
		Kit.Set(m, "titleNoticePrefab", TitleNotice());
		Kit.Set(m, "battleEffectPrefab", BattleEffect());
		Kit.Set(m, "blackOutImagePrefab", BlackOut());
		Kit.Set(m, "unlockCheckPrefab", UnlockCheck());
		Kit.Set(m, "headerPrefab", Header());
		Kit.Set(m, "adLoadingPrefab", AdLoading());
		if (stageSelect != null) Kit.Set(m, "stageSelectPrefab", stageSelect);
	}
}
