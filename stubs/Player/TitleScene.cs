// The Title scene, built as its scene file would hold it: the title (TitleManager on a dialog under
// the base canvas) with its Start button and its header with Config and Profile, the settings
// and profile dialogs, and the prefabs the title instantiates (the shared ones from Prefabs, the
// stage select with its enemy panels and lock dialog, the about and licence dialogs).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Builds the Title scene from the base canvas that Common.Build returns. The title dialog (order
/// 10, fade 1 s) has its own button row hidden and carries a TitleManager with the Start, Config
/// and Profile buttons; the Config and Profile dialogs sit at order 30. The profile pairs seven
/// labels with headings whose text ids run 21050 to 21056, and its About prefab (40) holds the
/// License prefab (50), which loads each JSON file in Data/License in name order. The enemy panel
/// and lock dialog prefabs are built before the stage select that stores them, and WireMenuBase
/// then sets the shared prefabs and the stage select on the manager.
/// </summary>
static class TitleScene
{
	public static void Build()
	{
		var canvas = Common.Build();

		var title = Kit.Dialog<Hp1HeroDialogManager>("Title", canvas, 10, true);
		Kit.Set(title, "fadeTime", 1f);
		title.transform.Find("MainDialog/ButtonLayout").gameObject.SetActive(false);
		var manager = title.gameObject.AddComponent<TitleManager>();
		Kit.Set(manager, "titleImageObject", Kit.Image("TitleImage", Kit.Body(title)));
		Kit.Set(manager, "titleImages", Prefabs.Sprites("title_", 3));
		Prefabs.Button("StartButton", Kit.Body(title), manager, "OnButtonStart", 21010);

		var header = Kit.Go("TitleHeader", Kit.Body(title));
		Prefabs.Button("ConfigButton", header, manager, "OnButtonConfig", 21011);
		Prefabs.Button("ProfileButton", header, manager, "OnButtonProfile", 21012);
		Kit.Set(manager, "titleHeaderObject", header);

		var config = Kit.Dialog<Hp1HeroDialogManager>("Config", canvas, 30);
		Prefabs.Config(config);
		Kit.Set(manager, "configCanvasObject", config.gameObject);

		var profile = Kit.Dialog<Hp1HeroDialogManager>("Profile", canvas, 30);
		Profile(profile);
		Kit.Set(manager, "profileCanvasObject", profile.gameObject);

		Prefabs.WireMenuBase(manager, StageSelect());
	}

	/// <summary>Fills the profile dialog: the saved statistics with their headings (LocalizeManager) and the about dialog prefab.</summary>
	static void Profile(Hp1HeroDialogManager d)
	{
		var p = d.gameObject.AddComponent<ProfileManager>();
		var body = Kit.Body(d);
		string[] fields = { "playerNameText", "playTimeText", "totalRetryText", "totalTurnText", "totalDamageText", "versionText", "starText" };
		string[] names = { "PlayerName", "PlayTime", "TotalRetry", "TotalTurn", "TotalDamage", "Version", "Star" };
		var headings = new List<LocalizeData>();
		for (int i = 0; i < fields.Length; i++)
		{
			headings.Add(new LocalizeData { targetText = Kit.Label(names[i] + "Label", body), textId = 21050 + i });
			Kit.Set(p, fields[i], Kit.Label(names[i], body));
		}
		Kit.Set(d.gameObject.AddComponent<LocalizeManager>(), "localizeDataList", headings);

		var license = Prefabs.Dialog<Hp1HeroDialogManager>("License", 50, l =>
		{
			var m = l.gameObject.AddComponent<LicenseManager>();
			Kit.LangLabel("LicenseTitle", Kit.Body(l), 21062);
			var scroll = Kit.Go("LicenseList", Kit.Body(l), typeof(ScrollRect)).GetComponent<ScrollRect>();
			scroll.content = (RectTransform)Kit.Go("Content", scroll.gameObject, typeof(VerticalLayoutGroup)).transform;
			Kit.Set(m, "scrollRect", scroll);
			Kit.Set(m, "licenseTexts", Directory.GetFiles(Path.Combine(Kit.SrcDir, "Data/License"), "*.json")
				.OrderBy(f => f).Select(f => Kit.Data("Data/License/" + Path.GetFileName(f))).ToArray());
			Kit.Set(m, "elementObj", Runtime.CreateAsset("LicenseItem", e =>
			{
				Kit.Place(e, 440, 0);
				var item = e.GetComponent<LicenseItem>();
				Kit.Set(item, "nameText", Kit.Place(Kit.Label("Name", e).gameObject, 440, 0).GetComponent<Text>());
				Kit.Set(item, "bodyText", Kit.Place(Kit.Label("Body", e).gameObject, 440, 0).GetComponent<Text>());
			}, typeof(RectTransform), typeof(VerticalLayoutGroup), typeof(LicenseItem)));
		});
		var about = Prefabs.Dialog<Hp1HeroDialogManager>("About", 40, a =>
		{
			var m = a.gameObject.AddComponent<AppAboutManager>();
			Kit.LangLabel("AboutTitle", Kit.Body(a), 21060);
			Prefabs.Button("PrivacyPolicyButton", Kit.Body(a), m, "OnButtonPrivacyPolicy", 21024);
			Prefabs.Button("LicenseButton", Kit.Body(a), m, "OnButtonLicense", 21061);
			Kit.Set(m, "licenseDialogPrefab", license.gameObject);
		});
		Kit.Set(p, "appAboutDialogPrefab", about.gameObject);
	}

	/// <summary>The stage select: a scroll list the enemy panels fill, its battle effect and lock dialog.</summary>
	static GameObject StageSelect()
	{
		var panel = Runtime.CreateAsset("EnemyPanel", root =>
		{
			Kit.Place(root, 440, 120);
			var item = root.GetComponent<EnemyButtonItem>();
			var button = root.GetComponent<Button>();
			button.targetGraphic = root.GetComponent<Image>();
			button.onClick.AddPersistentListener(item, "OnButtonBattle");
			Kit.Set(item, "starSprite", Sprite.Create("star"));
			Kit.Set(item, "shadowStarSprite", Sprite.Create("star_shadow"));
			Kit.Set(item, "enemyImage", Kit.Image("EnemyImage", root));
			Kit.Set(item, "enemyNameText", Kit.LangLabel("EnemyName", root));
			var unlock = Kit.Go("Unlock", root);
			unlock.SetActive(false);
			Kit.Set(item, "unlockObject", unlock);
			Kit.Set(item, "starObjects", new[] { Kit.Image("Star1", unlock), Kit.Image("Star2", unlock), Kit.Image("Star3", unlock) });
			var locked = Kit.Go("Lock", root);
			Kit.Set(item, "lockObject", locked);
			Kit.LangLabel("NeedStarLabel", locked, 21041);
			Kit.Set(item, "needStarText", Kit.Label("NeedStar", locked));
		}, typeof(RectTransform), typeof(Image), typeof(Button), typeof(ButtonManager), typeof(EnemyButtonItem));

		var lockDialog = Prefabs.Dialog<Hp1HeroDialogManager>("LockDialog", 210, d =>
		{
			var item = d.gameObject.AddComponent<LockDialogItem>();
			var needStar = Kit.Go("NeedStar", Kit.Body(d));
			Kit.LangLabel("Message", needStar, 21004);
			Kit.Set(item, "needStarObj", needStar);
			Kit.Set(item, "needStarText", Kit.Label("NeedStarNum", needStar));
			var needDefeat = Kit.Go("NeedDefeat", Kit.Body(d));
			Kit.LangLabel("Message", needDefeat, 21005);
			needDefeat.SetActive(false);
			Kit.Set(item, "needDefeatObj", needDefeat);
			Prefabs.OkOnly(d);
		});

		return Runtime.CreateAsset("StageSelect", root =>
		{
			Kit.Stretch(root);
			root.GetComponent<Canvas>().sortingOrder = 205;
			root.SetActive(false);
			Kit.LangLabel("StageSelectTitle", root, 21040);
			var scroll = Kit.Go("EnemyList", root, typeof(ScrollRect)).GetComponent<ScrollRect>();
			scroll.content = (RectTransform)Kit.Go("Content", scroll.gameObject, typeof(VerticalLayoutGroup)).transform;
			var m = root.GetComponent<EnemySelectButtonManager>();
			Kit.Set(m, "enemyPanelPrefab", panel);
			Kit.Set(m, "scrollRect", scroll);
			Kit.Set(m, "battleEffectPrefab", Prefabs.BattleEffect());
			Kit.Set(m, "lockDialogPrefab", lockDialog.gameObject);
			Kit.Set(m, "enemyTextures", Prefabs.Sprites("enemy_", 6));
			Kit.Set(m, "enemyShadowTextures", Prefabs.Sprites("enemy_shadow_", 6));
		}, typeof(RectTransform), typeof(Canvas), typeof(EnemySelectButtonManager));
	}
}
