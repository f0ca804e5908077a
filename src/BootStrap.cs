/*
 * Runs the boot sequence after the engine splash screen: it opens the boot logo dialog, runs an
 * optional version check, closes the logo and loads the Title scene. OK, timeout and error results
 * all set isFinishVersionCheck, so the sequence goes on. FAILED shows the version dialog and
 * leaves the flag unset, so the sequence waits until SetFinishVersionCheck or a later callback
 * sets it.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

[RequireComponent(typeof(VersionCheck))]
public class BootStrap : MonoBehaviour {

	[SerializeField]
	private GameObject bootObj;

	public GameObject versionDialogObject;

	private bool isFinishVersionCheck = false;

	/// <summary>
	/// Config loading and dialog registration happen here so they are in place before Start's
	/// coroutine runs.
	/// </summary>
	public void Awake() {

		// iOS/Android向けに設定を読み込み
		SystemConfig.LoadConfig();

		// ダイアログイベント登録
		versionDialogObject.GetComponent<DialogManager>().RegisterDialogCallback(this.OnVersionFailedDialogCallback);
	}

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitUntil(() => UnityEngine.Rendering.SplashScreen.isFinished == true);

		// 演出を呼び出す
		StartCoroutine(OnStartBootLogo());
	}

	private IEnumerator OnStartBootLogo() {

		// 起動演出オブジェクト有効
		this.bootObj.SetActive(true);

		// 起動演出開始
		var dm = bootObj.GetComponent<Hp1HeroDialogManager>();

		// SE(ハンマーの音)
		AudioManager.Instance.OnPlaySE("level_up");

		// オープン演出
		yield return dm.OpenCoroutine();
		yield return new WaitForSecondsRealtime(0.5f);

		// The check is turned on by a parameter; without it, a fixed 1 s pause takes its place.
		if (BaseParam.Instance.GetBoolean("IS_VERSION_CHECK") == true)
		{
			// バージョンチェック
			var vc = GetComponent<VersionCheck>();
			vc.RegisterVersionCallback(this.OnVersionCallback);
			vc.StartVersionCheck();

			// 判定が終わるまで待つ
			yield return new WaitUntil(() => this.isFinishVersionCheck == true);
			yield return new WaitForSecondsRealtime(0.5f);
		}
		else
		{
			yield return new WaitForSecondsRealtime(1.0f);
		}

		// クローズ演出
		yield return dm.CloseCoroutine();
		yield return new WaitForSecondsRealtime(0.5f);

        var save = SaveData.Instance;

        SceneManager.LoadScene("Title");
	}

	private void OnVersionCallback(VersionCheckCallbackType type) {
		switch (type)
		{
			case VersionCheckCallbackType.OK:
				this.isFinishVersionCheck = true;
				break;
			case VersionCheckCallbackType.FAILED:
				this.versionDialogObject.SetActive(true);
				break;
			case VersionCheckCallbackType.TIMEOUT:
			case VersionCheckCallbackType.ERROR:
				this.isFinishVersionCheck = true;
				break;
		}
	}

	void OnVersionFailedDialogCallback(object sender, DialogManagerCallbackType type) {
		// Only the OK choice opens the store URL read from BaseParam.
		if (type == DialogManagerCallbackType.OK) {
			string nativeURL = BaseParam.Instance.GetString("ANDROID_STORE_URL");
			Application.OpenURL(nativeURL);
		}
	}

	public void SetFinishVersionCheck() {
		this.isFinishVersionCheck = true;
	}
}
