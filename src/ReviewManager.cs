using UnityEngine;
using UnityEngine.SocialPlatforms;

/// <summary>
/// レビュー画面（特殊リザルト）
/// </summary>
public class ReviewManager : ResultBase
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
    }

    /// <summary>
    /// 	初期化
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        GetComponent<DialogManager>().RegisterDialogCallback(OnDialogCallback);
    }
    /// <summary>
    /// ダイアログのコールバック受取ります
    /// </summary>
    /// <param name="sender">Sender.</param>
    /// <param name="type">Type.</param>
    protected void OnDialogCallback(object sender, DialogManagerCallbackType type)
    {
        switch (type)
        {
            case DialogManagerCallbackType.OPENED:
                break;
            case DialogManagerCallbackType.OK:
                break;
            case DialogManagerCallbackType.CANCEL:
                OnButtonTitle();
                break;
        }
    }
    /// <summary>
    /// UIの色変更
    /// </summary>
    protected override void ChangeUIColor()
    {
        UIColorController.SetColor(GameUIColorMode.CLEAR);
    }

    /// <summary>
    /// タイトル：ボタン用
    /// ※Inspector上からも設定されています
    /// </summary>
    override public void OnButtonTitle()
    {
        StartCoroutine(StartTitleEffectNoAds());
    }
    /// <summary>
    /// ツイート：ボタン用
    /// ※Inspector上からも設定されています
    /// </summary>
    override public void OnButtonTweet()
    {
        string url = null;
        string message = BaseText.data[190].text.GetText();
        SendTweet(ReplaceTweetText(message), url);
    }

    /// <summary>
    /// レビューボタンが押された
    /// </summary>
    public void OnButtonReview()
    {
        string url = GetStoreUrl();
        Application.OpenURL(url);
    }
}
