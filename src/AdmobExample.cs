using UnityEngine;
using System;
using System.Collections;
#if UNITY_ANDROID || UNITY_IOS
using GoogleMobileAds.Api;
#endif
using RequestCode = BaseAds.RewardResponseCode;
using RequestCodeInter = BaseAds.InterstitialResponseCode;

public class AdmobExample : MonoBehaviour
{
    public Canvas adLoadCanvas;

    private bool isRewarded = false;

    private Coroutine corutine;

    private void Start()
    {
        // テスト用のセーブデータロード
        SystemConfig.LoadConfig();

        AudioManager.Instance.OnPlayBGM("title_clear", 1.0f);
    }

    private void Update()
    {

    }

    public void OnButtonReward()
    {
        this.isRewarded = false;
        adLoadCanvas.gameObject.SetActive(true);
        corutine = StartCoroutine(AdmobManager.Instance.ShowReward(RewardCallback));
    }

    public void OnButtonReward2()
    {
        this.isRewarded = false;
        adLoadCanvas.gameObject.SetActive(true);
        corutine = StartCoroutine(StartReward());
    }

    public void OnButtonInterstitial()
    {
        adLoadCanvas.gameObject.SetActive(true);
        corutine = StartCoroutine(AdmobManager.Instance.ShowInterstitial(HP1Admob.GetIntersitialUnitId(), InterstitialCallback, true));
    }

    public void OnButtonInterstitial2()
    {
        adLoadCanvas.gameObject.SetActive(true);
        corutine = StartCoroutine(StartInterstitial());
    }

    public void OnButtonAdsCancel()
    {
        StopCoroutine(corutine);
        adLoadCanvas.GetComponent<DialogManager>().OnDialogClose();
    }

    private IEnumerator StartReward()
    {
        yield return AdmobManager.Instance.ShowReward(RewardCallbackBeginOnly);
    }

    private IEnumerator StartInterstitial()
    {
        yield return AdmobManager.Instance.ShowInterstitial(HP1Admob.GetIntersitialUnitId(), InterstitialCallbackBeginOnly, true);
    }

    private void RewardCallbackBeginOnly(System.Object sender, RequestCode responseCode)
    {
        switch (responseCode)
        {
            case RequestCode.Begin:
                adLoadCanvas.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    private void RewardCallback(System.Object sender, RequestCode responseCode)
    {
        switch (responseCode)
        {
            case RequestCode.Begin:
                adLoadCanvas.gameObject.SetActive(false);
                break;
            case RequestCode.Closed:
                break;
            case RequestCode.Rewarded:
                this.isRewarded = true;
                break;
            default:
                break;
        }
    }

    private void InterstitialCallbackBeginOnly(System.Object sender, RequestCodeInter responseCode)
    {
        switch (responseCode)
        {
            case RequestCodeInter.Begin:
                adLoadCanvas.gameObject.SetActive(false);
                break;
            default:
                break;
        }
    }

    private void InterstitialCallback(System.Object sender, RequestCodeInter responseCode)
    {
        switch (responseCode)
        {
            case RequestCodeInter.Begin:
                adLoadCanvas.gameObject.SetActive(false);
                break;
            case RequestCodeInter.Closed:
                break;
            default:
                break;
        }
    }
}
