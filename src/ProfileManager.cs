/*
 * Fills the profile dialog with saved statistics each time it is enabled and refreshes the play
 * time every frame while it is shown. Awake registers for the dialog's buttons and creates the
 * about dialog beside this one, under the same parent. OK opens that dialog, and Cancel or Escape
 * closes the profile.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Assertions;
using UnityEngine.EventSystems;

public class ProfileManager : MonoBehaviour
{
    [SerializeField] private Text playerNameText;
    [SerializeField] private Text playTimeText;
    [SerializeField] private Text totalRetryText;
    [SerializeField] private Text totalTurnText;
    [SerializeField] private Text totalDamageText;
    [SerializeField] private Text versionText;
    [SerializeField] private Text starText;
    [SerializeField] GameObject appAboutDialogPrefab;

    private float playTime;
    private EventSystem eventSystem;

    private GameObject appAboutDialogObj = null;

    private void Awake()
    {
        var manager = GetComponent<DialogManager>();
        manager.RegisterDialogCallback(OnDialogButton);

        eventSystem = FindObjectOfType<EventSystem>();
        if (appAboutDialogObj == null)
        {
            // Created once per instance and reused on every OK press; until then it keeps whatever
            // active state the prefab has.
            appAboutDialogObj = Instantiate(appAboutDialogPrefab, transform.parent.transform);
        }
    }

    private void OnDialogButton(System.Object sender, DialogManagerCallbackType type)
    {
        switch (type)
        {
            case DialogManagerCallbackType.OK:
                appAboutDialogObj.SetActive(true);
                break;
            case DialogManagerCallbackType.CANCEL:
                GetComponent<DialogManager>().OnDialogClose();
                break;
            default:
                break;
        }
    }

    private void OnEnable()
    {
        playerNameText.text = SaveData.Instance.main.GetPlayerName();
        totalRetryText.text = SaveData.Instance.main.totalRetry.ToString();
        totalTurnText.text = SaveData.Instance.main.totalTurn.ToString();
        totalDamageText.text = SaveData.Instance.main.totalDamage.ToString();
        // The star text is optional; the other labels must all be assigned.
        if( starText != null)
        {
            starText.text = StarCalc.GetAllStarNum().ToString();
        }
            

        versionText.text = Application.version; //アプリケーションのバージョンを取得するコード
    }

    private void Update()
    {
        // Escape closes only when the event system is enabled and this dialog is topmost; the play
        // time update below still runs on that frame.
        if (Input.GetKeyDown(KeyCode.Escape) && eventSystem.enabled)
        {
            // 新たにUIが追加されたときにEscapeが押されたと同時に閉じる動作とならないように
            if (GetComponent<Hp1HeroDialogManager>().IsActiveDialog() == false)
                return;

            AudioManager.Instance.OnPlaySE("OK_Button");

            var dialog = GetComponent<DialogManager>();
            dialog.OnDialogClose();
        }

        playTime = SaveData.Instance.main.GetPlayTime();
        // The seconds are split into parts: 3725 gives 1 hour, 2 minutes and 5 seconds, shown as
        // 1:02:05, while 125 gives 02:05; hours are never padded.
        var hour = (int)Mathf.Floor(playTime / (60 * 60));
        var minute = (int)Mathf.Floor((playTime % (60 * 60)) / 60);
        var second = (int)Mathf.Floor((playTime % 60));
        var colon = ":";

        if( hour > 0 )
            playTimeText.text = string.Format("{0}" + colon + "{1:00}" + colon + "{2:00}", hour, minute, second);
        else
            playTimeText.text = string.Format("{0:00}" + colon + "{1:00}", minute, second);
    }
}
