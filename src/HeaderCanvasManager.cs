/*
 * Controls the shared header bar, which holds the menu button and the total star count. Awake
 * creates the menu dialog, hidden, under targetParent, or under this object's parent when none is
 * set. Start fills in the star total and notes whether the active scene is Title or Battle. Each
 * frame the menu button is hidden while the title image is up, and Escape opens the menu under the
 * same conditions that would let the button be tapped. Other scripts use the public methods to
 * show, hide or disable the button and text, and to hook the menu dialog's callbacks.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Library の header に配置する
/// </summary>
public class HeaderCanvasManager : MonoBehaviour {

	[SerializeField]
	private GameObject menuDialogPrefab;
	[SerializeField]
	private Button menuButton;
	[SerializeField]
	private Text menuButtonText;
	[SerializeField]
	private Text starNumText;
	
	[Header("親を指定する必要がある場合のみ使用(以下任意)")]
	[SerializeField]
	private Transform targetParent;
	[SerializeField]
	private GameObject menuDialogObject;
	
	private EventSystem eventSystem;
	
	private bool isTitleScene = false;
	private bool isBattleScene = false;
	
	private void Awake() {
		// A dialog already assigned in the inspector is used as is and not recreated.
		if (menuDialogPrefab != null && menuDialogObject == null) {
			if (targetParent == null) {
				targetParent = transform.parent.transform;
			}
			menuDialogObject = Instantiate(menuDialogPrefab, targetParent);
			menuDialogObject.SetActive(false);			
		}
		eventSystem = Object.FindObjectOfType<EventSystem>();
	}

	private void Start() {
		starNumText.text = "" + StarCalc.GetAllStarNum();
		string scName = SceneManager.GetActiveScene().name;
		switch (scName) {
			case "Title":
				isTitleScene = true;
				break;
			case "Battle":
				isBattleScene = true;
				break;
			default:
				break;
		}
	}
	
	/// <summary>
	/// 毎フレーム呼ばれる
	/// </summary>
	private void Update() {
		if (isTitleScene) {
			if (TitleManager.isActiveTitle) {
				if (menuButton.gameObject.activeSelf) {
					menuButton.gameObject.SetActive(false);
				}
			} else {
				if (!menuButton.gameObject.activeSelf) {
					menuButton.gameObject.SetActive(true);
				}
			}
		}
		if (Input.GetKeyDown(KeyCode.Escape)) {
			// Escape is ignored while the EventSystem is disabled.
			if(!eventSystem.enabled) {
				return;
			}
			// バトル終了画面なら戻れない
			if(isBattleScene && BattleManager.isNotCtrl) {
				return;
			}
			// Escape opens the menu only if the button is shown, interactable and has its
			// component enabled, so DisableButtonMenu also blocks the key.
			if(menuButton.gameObject.activeSelf && menuButton.interactable && menuButton.enabled) {
				ShowMenu();
			}
		}
	}
	
	#region "UIのon/off切り替えメソッド群"
	/// <summary>
	/// 前画面に戻るボタンを押した
	/// </summary>
	public void OnButtonMenu() {
		ShowMenu();
	}

	/// <summary>
	/// While Hp1HeroDialogManager reports a dialog showing, returns false and does nothing;
	/// otherwise plays the sound, shows the menu and returns true.
	/// </summary>
	public bool ShowMenu() {
		// ダイアログ表示中は表示しない
		bool isDialoging = Hp1HeroDialogManager.IsShowDialog();
		if (isDialoging == false) {
			AudioManager.Instance.OnPlaySE("OK_Button");
			menuDialogObject.SetActive(true);
			return true;
		}
		return false;
	}

	public void RegisterMenuDialogCallback(DialogManagerCallback action) {
		// Null callbacks and a missing menu dialog are ignored.
		if (action != null && menuDialogObject != null) {
			menuDialogObject.GetComponent<DialogManager>().RegisterDialogCallback(action);
		}
	}

	public void UnRegisterMenuDialogCallback(DialogManagerCallback action) {
		if (action != null && menuDialogObject != null) {
			menuDialogObject.GetComponent<DialogManager>().UnRegisterDialogCallback(action);
		}
	}

	/// <summary>
	/// 星数のテキストを更新
	/// </summary>
	/// <param name="num">Number.</param>
	public void UpdateStarText(int num) {
		starNumText.text = "" + num;
	}

	/// <summary>
	/// テキストを隠す
	/// </summary>
	public void HideAllText() {
		menuButtonText.enabled = false;
		starNumText.enabled = false;
	}

	/// <summary>
	/// テキストを出す
	/// </summary>
	public void ShowAllText() {
		menuButtonText.enabled = true;
		starNumText.enabled = true;
	}

	/// <summary>
	/// ボタンを隠す
	/// </summary>
	public void HideButtonMenu() {
		menuButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// ボタンを出す
	/// </summary>
	public void ShowButtonMenu() {
		menuButton.gameObject.SetActive(true);
	}
	
	public void DisableButtonMenu() {
		menuButton.enabled = false;
	}
	
	public void EnableButtonMenu() {
		menuButton.enabled = true;
	}
	#endregion
}
