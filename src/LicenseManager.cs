/*
 * Builds the licence list and closes it as a dialog. Awake parses each bundled text asset as JSON
 * with a title and a content field, clones the entry template under the scroll content and fills
 * it, then registers for the dialog's button events. Escape or either button closes the dialog,
 * and a static flag reports whether any instance is enabled.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LicenseManager : MonoBehaviour
{
    [SerializeField] private bool V;
    [SerializeField] private TextAsset[] licenseTexts; // インポートしたAssetのFieldを確保
    [SerializeField] ScrollRect scrollRect;

    private EventSystem eventSystem;

    /// <summary>
    /// Shared by all instances, so whichever one was enabled or disabled last decides what IsActive
    /// returns.
    /// </summary>
    private static bool status;

    [SerializeField] GameObject elementObj;

    void Start()
    {
        eventSystem = FindObjectOfType<EventSystem>();
    }

    public static bool IsActive()
    {
        return status;
    }
    
    void OnEnable()
    {
        status = true;
    }
    
    void OnDisable()
    {
        status = false;
    }

    void Awake()
    {
        for( int i = licenseTexts.Length, j = 0; i > j; ++j )
        {
            string str = licenseTexts[j].ToString();
            // Line breaks are dropped before parsing, including any inside the content text, so
            // each file is read as a single line.
            str = str.Replace("\r", string.Empty);    // 全ての \r をカラに置き換え   string.Empty   ""
            str = str.Replace("\n", string.Empty);    // 全ての \n をカラに置き換え

            LicenseJson license = JsonUtility.FromJson<LicenseJson>(str);
            GameObject element = Instantiate(elementObj, scrollRect.content.transform);

            LicenseItem item = element.GetComponent<LicenseItem>();
            item.SetTitle( license.title );
            item.SetBody( license.content );

            // Clones are activated explicitly, so entries show even if the template object is
            // inactive.
            element.SetActive(true);
        }

        var manager = GetComponent<Hp1HeroDialogManager>();
        manager.RegisterDialogCallback(OnButtonCallback);
    }

    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && eventSystem.enabled)
        {
            // 新たにUIが追加されたときにEscapeが押されたと同時に閉じる動作とならないように
            if (GetComponent<Hp1HeroDialogManager>().IsActiveDialog() == false)
                return;

            AudioManager.Instance.OnPlaySE("OK_Button");

            var dialog = GetComponent<DialogManager>();
            dialog.OnDialogClose();
        }
    }

    private void OnButtonCallback(System.Object sender, DialogManagerCallbackType type)
    {
        if( V)
        {
            Debug.Log("onButtonCallback.");
        }

        switch (type)
        {
            case DialogManagerCallbackType.OK:
            case DialogManagerCallbackType.CANCEL:
                (sender as DialogManager).OnDialogClose();

                break;
        }
    }
}

/// <summary>
/// The field names must match the JSON keys, since JsonUtility maps values to fields by name.
/// </summary>
[Serializable]
public class LicenseJson
{
    public string title;
    public string content;
}
