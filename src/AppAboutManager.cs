/*
 * Runs the about screen. Awake creates the license dialog next to this object and hooks this
 * screen's dialog so that OK or cancel closes it. Escape also closes it while it is showing. The
 * two public buttons open the license dialog or the privacy policy page for the current language.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// アプリの情報を表示するクレジットのスクリプト。
/// </summary>
public class AppAboutManager : MonoBehaviour {

	private EventSystem eventSystem;
	[SerializeField]
	private GameObject licenseDialogPrefab;
	private GameObject licenseDialogObj;

	private void Awake() {
		if (licenseDialogObj == null) {
			// Created once as a sibling under the same parent, then kept for later OnButtonLicense
			// calls.
			licenseDialogObj = Instantiate(licenseDialogPrefab, transform.parent.transform);
		}
		Hp1HeroDialogManager dm = GetComponent<Hp1HeroDialogManager>();
		dm.RegisterDialogCallback(OnButtonCallback);
	}
	
	private void Start () {
		eventSystem = Object.FindObjectOfType<EventSystem>();
	}
	
	private void Update() {
		if(Input.GetKeyDown(KeyCode.Escape) && eventSystem.enabled) {
			// Escape is ignored unless this screen's dialog is showing.
			if(!GetComponent<Hp1HeroDialogManager>().IsActiveDialog()) {
				return;
			}

			AudioManager.Instance.OnPlaySE("OK_Button");
			DialogManager dm = GetComponent<DialogManager>();
			dm.OnDialogClose();
		}
	}

	/// <summary>
	/// プライバシーポリシーページを開く
	/// </summary>
	public void OnButtonPrivacyPolicy() {
		string urlKey;
		// Only Japanese and the two Chinese variants have their own key; every other language
		// falls back to the English one.
		switch (SystemConfig.GetLanguage()) {
		case MyTextLanguage.Japanese:
			urlKey = "PRIVACY_POLICY_URL_JP";
			break;
		case MyTextLanguage.SimplifiedChinese:
			urlKey = "PRIVACY_POLICY_URL_SC";
			break;
		case MyTextLanguage.TraditionalChinese:
			urlKey = "PRIVACY_POLICY_URL_TC";
			break;
		default:
			urlKey = "PRIVACY_POLICY_URL_EN";
			break;
		}
		string url = BaseParam.Instance.GetString(urlKey);

		Application.OpenURL(url);
	}

	/// <summary>
	/// ライセンス表示ダイアログを開く
	/// </summary>
	public void OnButtonLicense() {
		AudioManager.Instance.OnPlaySE("OK_Button");
		licenseDialogObj.SetActive (true);
	}

	private void OnButtonCallback(object sender, DialogManagerCallbackType type) {
		switch (type) {
		case DialogManagerCallbackType.OK:
		case DialogManagerCallbackType.CANCEL:
			DialogManager dm = (DialogManager)sender;
			dm.OnDialogClose();
			break;
		}
	}
}
