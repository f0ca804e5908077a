using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
#if UNITY_ANDROID || UNITY_IOS
using GoogleMobileAds.Api;
#endif

public class AdmobInterstitialItem
{
#if UNITY_ANDROID || UNITY_IOS
    private InterstitialAd interstitial = null;
    private AdRequest adReq = null;
#endif
    private string unitId = "";

    private bool _isSaveLastTime;
    private bool _isClosed = true;
    private bool _isLoadFailed = false;
    private float _lastLoadFailedTime = -1;
    private float _lastWatchTime = -1;
    private bool D = true;

#if UNITY_ANDROID || UNITY_IOS
    public AdmobInterstitialItem(string unitId, AdRequest adReq)
#else
    public AdmobInterstitialItem(string unitId, GoogleMobileAds.Api.AdRequest adReq)
#endif
    {
        this.unitId = unitId;
#if UNITY_ANDROID || UNITY_IOS
        this.adReq = adReq;
#endif

        Init();
    }

    private void Init()
    {
#if UNITY_ANDROID || UNITY_IOS
        if (interstitial != null)
        {
            interstitial.Destroy();
        }
        interstitial = new InterstitialAd(unitId);
        interstitial.OnAdClosed += HandleClosed;
        interstitial.OnAdFailedToLoad += HandleFailedToLoad;
        interstitial.LoadAd(this.adReq);
#endif

        _isLoadFailed = false;
    }

    private void HandleFailedToLoad(object sender, EventArgs e)
    {
        _isLoadFailed = true;
        _lastLoadFailedTime = Time.realtimeSinceStartup;
    }

    public void Reload()
    {
        Init();
    }

    public bool IsLoadFailed()
    {
        return _isLoadFailed;
    }

    public float GetLoadFailedTime()
    {
        return _lastLoadFailedTime;
    }

    /// <summary>
    /// ロードを失敗してから経過した時間(s)を返す
    /// </summary>
    /// <returns></returns>
    public float GetLoadFailedElapsedTime()
    {
        return Time.realtimeSinceStartup - _lastLoadFailedTime;
    }

    /// <summary>
    /// 最後に視聴した時間を取得する
    /// </summary>
    /// <returns></returns>
    public float GetLastWatchTime()
    {
        return _lastWatchTime;
    }

    private void HandleClosed(object sender, EventArgs e)
    {
        OnClosedProcess();
        Init();
    }

    private void OnClosedProcess()
    {
        _isClosed = true;

        if (_isSaveLastTime)
        {
            _lastWatchTime = Time.realtimeSinceStartup;
        }
    }

#if UNITY_ANDROID || UNITY_IOS
    public void OnAdLoaded(EventHandler<EventArgs> _event)
    {
        interstitial.OnAdLoaded += _event;
    }

#endif

    public void OnAdClosed(EventHandler<EventArgs> _event)
    {
#if UNITY_ANDROID || UNITY_IOS
        interstitial.OnAdClosed += _event;
#endif
    }

    public void Show(bool isSaveLastTime = true)
    {
        _isClosed = false;
        _isSaveLastTime = isSaveLastTime;

#if UNITY_ANDROID || UNITY_IOS
        interstitial.Show();
#endif
    }

    public string GetUnitId()
    {
        return unitId;
    }

    public bool IsClosed()
    {
        return _isClosed;
    }

    public bool IsLoaded()
    {
#if UNITY_ANDROID || UNITY_IOS
        return interstitial.IsLoaded();
#else
        return false;
#endif
    }
}
