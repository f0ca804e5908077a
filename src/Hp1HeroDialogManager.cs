/*
 * Extends the base dialog manager so every enabled dialog registers itself in two static
 * registries that all instances share. One is a list of open dialogs, skipping those marked
 * isUseMenuBtn. The other maps a Canvas sorting order to its dialog. OnEnable adds to both and
 * OnDisable removes from both, so together they track the dialogs currently shown, and
 * IsActiveDialog reads the map to tell whether this dialog sits on top. Awake finds the OK and
 * Cancel buttons under the button layout for HideButton and ShowButton, while Start and the
 * colour-change callback reapply layout colours to every child, inactive ones included.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

[DefaultExecutionOrder(-1)]
public class Hp1HeroDialogManager : DialogManager
{
    private static List<object> showDialogs = new List<object>();
    /// <summary>
    /// Keyed by sortingOrder, so when two dialogs share an order the map keeps only the first, and
    /// disabling either of them removes the entry.
    /// </summary>
    private static Dictionary<int, GameObject> layersCache = new Dictionary<int, GameObject>();
    [Header("Menuが押せるダイアログとして認識させるか")]
    [SerializeField] bool isUseMenuBtn = false;

    [Header("")]
    [SerializeField] GameObject buttonLayoutObject;

    GameObject okButtonObject;
    GameObject cancelButtonObject;

    enum DialogButtonType
    {
        Single,
        Double,
        None,
        Custom,
    }
    [Header("ボタンのレイアウト種類")]
    [SerializeField] DialogButtonType dialogButtonType = DialogButtonType.Double;

    protected override void Awake()
    {
        base.Awake();

        if( buttonLayoutObject != null)
        {
            cancelButtonObject = buttonLayoutObject.transform.Find("CancelButton").gameObject;
            okButtonObject = buttonLayoutObject.transform.Find("OKButton").gameObject;
        }
    }

    public bool IsActiveDialog()
    {
        // True unless another registered dialog has a strictly higher sorting order: at order 10,
        // a map holding 5, 10 and 20 gives false, while a map holding 5 and 10 gives true.
        int layer = gameObject.GetComponent<Canvas>().sortingOrder;

        foreach(var x in layersCache)
        {
            if (x.Key > layer)
                return false;
        }

        return true;
    }

    void AddLayerCache()
    {
        int layer = gameObject.GetComponent<Canvas>().sortingOrder;

        if ( !layersCache.ContainsKey(layer))
            layersCache.Add(layer, gameObject);
    }
    void RemoveLayerCache()
    {
        int layer = gameObject.GetComponent<Canvas>().sortingOrder;

        if (layersCache.ContainsKey(layer))
            layersCache.Remove(layer);
    }

    protected override void OnEnable()
    {
        if ( isUseMenuBtn == false)
            showDialogs.Add(this);

        UIColorController.RegisterChangedColorCallback(OnChangeColor);

        AddLayerCache();

        base.OnEnable();
    }

    protected override void OnDisable()
    {
        if ( isUseMenuBtn == false)
            showDialogs.Remove(this);

        UIColorController.UnRegisterChangedColorCallback(OnChangeColor);

        RemoveLayerCache();

        base.OnDisable();
    }

    public static bool IsShowDialog()
    {
        return showDialogs.Count > 0 ? true : false;
    }

    void OnChangeColor()
    {
        UIColorController.UpdateLayoutColor(GetComponentsInChildren<Transform>(true));
    }

    protected void Start()
    {
        OnChangeColor();
    }

    public void HideButton()
    {
        if (okButtonObject != null)
        {
            okButtonObject.GetComponent<Image>().enabled = false;
            okButtonObject.GetComponent<Button>().enabled = false;
            okButtonObject.transform.GetChild(0).gameObject.SetActive(false);  // テキストを消す
        }

        // Unlike the OK button, Cancel is used without a check, so buttonLayoutObject must be
        // assigned for Awake to have found it.
        cancelButtonObject.GetComponent<Image>().enabled = false;
        cancelButtonObject.GetComponent<Button>().enabled = false;
        cancelButtonObject.transform.GetChild(0).gameObject.SetActive(false);  // テキストを消す
    }

    public void ShowButton()
    {
        if (okButtonObject != null)
        {
            okButtonObject.GetComponent<Image>().enabled = true;
            okButtonObject.GetComponent<Button>().enabled = true;
            okButtonObject.transform.GetChild(0).gameObject.SetActive(true);  // テキストを出す
        }

        cancelButtonObject.GetComponent<Image>().enabled = true;
        cancelButtonObject.GetComponent<Button>().enabled = true;
        cancelButtonObject.transform.GetChild(0).gameObject.SetActive(true);  // テキストを出す
    }
}
