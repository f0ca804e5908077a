/*
 * Wraps the Google Mobile Ads SDK as a scene-persistent singleton that serves a bottom banner, two
 * interstitial slots and one rewarded-video slot. The first read of Instance finds the component
 * in the scene and runs InitAds, which reads the unit ids from BaseParam, initializes the SDK and
 * starts loading every ad. Update then reloads failed interstitial and reward ads after
 * RELOAD_INTERVAL seconds. ShowInterstitial and ShowReward are coroutines that poll until an ad is
 * loaded, show it, and wait for the SDK close events that the Handle* methods record. The
 * GetTimeElpased* methods report the seconds since the last watch or click, which callers compare
 * against their intervals.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

/// <summary>
/// Runs Awake and Update earlier than scripts with the default order of 0.
/// </summary>
[DefaultExecutionOrder(-100)]
public class AdmobManager : BaseAds
{
    /// <summary>
    /// Filled lazily by the Instance getter and never reset, so InitAds runs once per process.
    /// </summary>
    private static AdmobManager _instance = null;

    private const int MAX_INTERSTITIAL = 2;
    private const int MAX_REWARD = 1;
    /// <summary>
    /// Seconds a failed interstitial or reward load waits before Update requests it again.
    /// </summary>
    private const float RELOAD_INTERVAL = 5.0f;

    private string appId;
    private string adBannerUnitId;
    private string adInterstitialUnitId;
    private string adInterstitialNonMovieUnitId;
    private string adRewardUnitId;

    private bool boolBannerShow = false;

    private GoogleMobileAds.Api.BannerView bannerView;

    private bool isBannerLoadFailed;
    private float bannerLastClickTime;

    private AdmobInterstitialItem[] interstitialItem = new AdmobInterstitialItem[MAX_INTERSTITIAL]; //0:movie 1:non_movie
    private GoogleMobileAds.Api.RewardBasedVideoAd[] rewardAds = new GoogleMobileAds.Api.RewardBasedVideoAd[MAX_REWARD];

    private AdsRewardCallback[] rewardAdsCallback = new AdsRewardCallback[MAX_REWARD];
    /// <summary>
    /// Per reward slot, set by HandleRewardOnAdClosed and polled by ShowReward to end its wait.
    /// </summary>
    private bool[] isRewardClosed = new bool[MAX_REWARD];
    /// <summary>
    /// Per reward slot, reset when ShowReward starts and set by HandleRewardOnAdRewarded;
    /// ShowReward yields it as its last value.
    /// </summary>
    private bool[] isRewarded = new bool[MAX_REWARD];

    private bool[] isRewardLoadFailed = new bool[MAX_REWARD];
    /// <summary>
    /// Seconds accumulated since the slot's load failed, advanced by Update with unscaled time so
    /// that a paused timeScale does not stop the retry.
    /// </summary>
    private float[] rewardReloadCnt = new float[MAX_REWARD];

    /// <summary>
    /// Realtime of the last granted reward, or -1 before any reward, which GetTimeElpasedReward
    /// treats as never watched.
    /// </summary>
    private float[] rewardLastWatchTime = new float[MAX_REWARD];

    public static AdmobManager Instance
    {
        get
        {
            // The first access also marks the object DontDestroyOnLoad and runs InitAds, so any
            // caller, Awake included, may trigger ad loading.
            if (_instance == null)
            {
                System.Type type = typeof(AdmobManager);
                _instance = (AdmobManager)FindObjectOfType(type);
                DontDestroyOnLoad(_instance.gameObject);

                _instance.InitAds();
            }

            return _instance;
        }
    }

    /// <summary>
    /// Reading Instance here registers the first component found; a second component in the scene
    /// removes only itself, not its GameObject.
    /// </summary>
    protected void Awake()
    {
        if (Instance != null && Instance != this)
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// The base call must come first, because it sets isBoolUseAds, which ReloadBanner and
    /// ReloadReward check before they load anything.
    /// </summary>
    protected override void InitAds()
    {
        base.InitAds();

        appId = BaseParam.Instance.GetString("ADMOB_ANDROID_APP_ID");
        adBannerUnitId = BaseParam.Instance.GetString("ADMOB_ANDROID_BANNER_ID");
        adInterstitialUnitId = BaseParam.Instance.GetString("ADMOB_ANDROID_INTERSTITIAL_ID");
        adInterstitialNonMovieUnitId = BaseParam.Instance.GetString("ADMOB_ANDROID_INTERSTITIAL_NON_MOVIE_ID");
        adRewardUnitId = BaseParam.Instance.GetString("ADMOB_ANDROID_REWARD_ID");

        // The SDK is initialized before any banner, interstitial or reward request is created.
        GoogleMobileAds.Api.MobileAds.Initialize(appId);

        ReloadBanner();

        interstitialItem[0] = new AdmobInterstitialItem(adInterstitialUnitId, CreateAdRequest());
        interstitialItem[1] = new AdmobInterstitialItem(adInterstitialNonMovieUnitId, CreateAdRequest());

        // ReloadReward takes the slot by ref so that it can store the ad object it creates into
        // the array.
        for (int i = 0; i < MAX_REWARD; i++)
        {
            ReloadReward(ref rewardAds[i]);
        }

        // -1 marks "never clicked" and "never rewarded" for the elapsed-time getters, which then
        // return 86400.
        bannerLastClickTime = -1.0f;
        boolBannerShow = false;
        for ( int i=0; i<MAX_REWARD; i++ )
        {
            rewardLastWatchTime[i] = -1.0f;
        }
    }

    /// <summary>
    /// Polls once per frame for failed loads; interstitial items track their own failure time,
    /// while reward slots use rewardReloadCnt.
    /// </summary>
    protected virtual void Update()
    {
        if (_instance == null)
        {
            return;
        }

        // Skips a frame of a second or longer, such as the first frame after the app resumes, so
        // that the stall is not added to the reward retry counters.
        if (Time.unscaledDeltaTime >= 1.0f)
        {
            return;
        }

        for (int i = 0; i < MAX_INTERSTITIAL; i++)
        {
            if (interstitialItem[i].IsLoadFailed() == true && interstitialItem[i].GetLoadFailedElapsedTime() >= RELOAD_INTERVAL)
            {
                interstitialItem[i].Reload();
            }
        }

        for (int i = 0; i < MAX_REWARD; i++)
        {
            if (isRewardLoadFailed[i] == true)
            {
                // With 60 frames per second, each frame adds about 0.0167 s, so a failed reward is
                // reloaded after about 300 frames (5 s).
                if (rewardReloadCnt[i] >= RELOAD_INTERVAL)
                {
                    ReloadReward(ref rewardAds[i]);

                    // Clearing the flag stops further retries until HandleAdFailedToLoad reports
                    // another failure.
                    rewardReloadCnt[i] = 0.0f;
                    isRewardLoadFailed[i] = false;
                }
                else
                {
                    rewardReloadCnt[i] += Time.unscaledDeltaTime;
                }
            }
        }
    }

    /// <summary>
    /// Recreates the banner if it was never built or was destroyed, and returns quietly when ads
    /// are disabled, since ReloadBanner then leaves bannerView null.
    /// </summary>
    public void ShowBanner()
    {
        if (bannerView == null)
        {
            this.ReloadBanner();
        }

        if (bannerView != null)
        {
            // After a banner click, the banner stays hidden until the configured interval has
            // passed; with no click yet the elapsed time is 86400, so any smaller interval lets it
            // show.
            if (this.GetTimeElpasedClickBanner() >= BaseParam.Instance.GetInt("ADMOB_BANNER_CLICK_INTERVAL"))
            {
                this.bannerView.Show();
            }
            // The flag is set even when the click interval keeps the banner hidden, so
            // IsBannerShow reports that a banner was requested, not that one is visible.
            this.boolBannerShow = true;
        }
    }

    /// <summary>
    /// Finds a loaded item whose unit id matches, checking every 0.5 s of real time until one is
    /// found; an unknown unit id keeps it polling.
    /// </summary>
    override public IEnumerator ShowInterstitial(string unitId, AdsInterstitialCallback callback = null, bool isSaveLastTime = true)
    {
        bool isResult = false;
        int id = -1;

        while (isResult == false)
        {
            for (int i = 0; i < MAX_INTERSTITIAL; i++)
            {
                if (interstitialItem[i].GetUnitId() == unitId && interstitialItem[i].IsLoaded() == true)
                {
                    isResult = true;
                    id = i;
                }
            }

            if (isResult == false)
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }

        if (isResult == true)
        {
            // Registered with the item so that the caller receives Closed when the SDK closes the
            // ad.
            System.EventHandler<System.EventArgs> onClosed = delegate (object sender, System.EventArgs args) {
                if (callback != null)
                {
                    callback(Instance, InterstitialResponseCode.Closed);
                }
            };

            this.interstitialItem[id].OnAdClosed(onClosed);


            if (callback != null)
            {
                callback(Instance, InterstitialResponseCode.Begin);
            }

            // Waits one frame after the Begin callback before calling Show, so the caller's
            // reaction to Begin runs first.
            yield return null;

            this.interstitialItem[id].Show(isSaveLastTime);
        }

        // Keeps the coroutine alive until the item reports closed, so a caller that yields this
        // coroutine resumes only after the ad is dismissed.
        while (this.interstitialItem[id].IsClosed() == false)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Picks the first loaded reward slot, shows it, waits for the close event and yields
    /// isRewarded last, so a caller driving the enumerator can read the result from Current.
    /// </summary>
    override public IEnumerator ShowReward(AdsRewardCallback callback = null)
    {
        bool isResult = false;
        int id = -1;

        while (isResult == false)
        {
            for (int i = 0; i < MAX_REWARD; i++)
            {
                if (rewardAds[i] == null)
                {
                    continue;
                }
                if (rewardAds[i].IsLoaded() == true)
                {
                    isResult = true;
                    id = i;
                    break;
                }
            }

            if (isResult == false)
            {
                yield return new WaitForSecondsRealtime(0.5f);
            }
        }

        // Stored per slot, so that the SDK event handlers can find the callback by matching the
        // sender against rewardAds.
        rewardAdsCallback[id] = callback;

        if (isResult == true)
        {
            // Both flags are reset before Show so that values from the previous viewing do not end
            // the wait early.
            isRewardClosed[id] = false;
            isRewarded[id] = false;

            if (callback != null)
            {
                callback(Instance, RewardResponseCode.Begin);
            }

            yield return null;

            rewardAds[id].Show();
        }

        while (isRewardClosed[id] == false)
        {
            yield return null;
        }

        yield return isRewarded[id];
    }

    /// <summary>
    /// Records the hidden state before hiding; HandleBannerAdOpening calls this on a click.
    /// </summary>
    public void HideBanner()
    {
        boolBannerShow = false;

        this.bannerView.Hide();
    }

    private void DestroyBanner()
    {
        if (bannerView != null)
        {
            bannerView.Destroy();
        }

        bannerView = null;
    }

    /// <summary>
    /// Replaces any existing banner with a new bottom-positioned banner and starts its load; the
    /// click handler records the time used by the ShowBanner interval check.
    /// </summary>
    private void ReloadBanner()
    {
        if (isBoolUseAds == false)
        {
            return;
        }

        if (bannerView != null)
        {
            bannerView.Hide();
            bannerView.Destroy();
        }

        bannerView = new GoogleMobileAds.Api.BannerView(adBannerUnitId, GoogleMobileAds.Api.AdSize.Banner, GoogleMobileAds.Api.AdPosition.Bottom);

        bannerView.LoadAd(CreateAdRequest());

        bannerView.OnAdLoaded += HandleAdLoaded;
        bannerView.OnAdFailedToLoad += HandleAdFailedToLoad;
        bannerView.OnAdOpening += HandleBannerAdOpening;
    }

    /// <summary>
    /// A banner click stamps the time and hides the banner, starting the interval that ShowBanner
    /// checks.
    /// </summary>
    private void HandleBannerAdOpening(object sender, System.EventArgs e)
    {
        bannerLastClickTime = Time.realtimeSinceStartup;

        this.HideBanner();
    }

    /// <summary>
    /// A null slot takes the SDK's shared rewarded-video object and subscribes the handlers once;
    /// later calls reuse it and only request another ad.
    /// </summary>
    private void ReloadReward(ref GoogleMobileAds.Api.RewardBasedVideoAd ad)
    {
        if (isBoolUseAds == false)
        {
            return;
        }

        if (ad == null)
        {
            ad = GoogleMobileAds.Api.RewardBasedVideoAd.Instance;

            ad.OnAdLoaded += HandleAdLoaded;

            ad.OnAdClosed += HandleRewardOnAdClosed;
            ad.OnAdRewarded += HandleRewardOnAdRewarded;

            ad.OnAdFailedToLoad += HandleAdFailedToLoad;
        }

        ad.LoadAd(CreateAdRequest(), adRewardUnitId);
    }

    /// <summary>
    /// Each request registers the same four test device ids before it is built.
    /// </summary>
    private GoogleMobileAds.Api.AdRequest CreateAdRequest()
    {
        var builder = new GoogleMobileAds.Api.AdRequest.Builder();
        string[] ids = { "TEST_DEVICE_ID_1", "TEST_DEVICE_ID_2", "TEST_DEVICE_ID_3", "TEST_DEVICE_ID_4" };
        foreach (string id in ids)
        {
            builder.AddTestDevice(id);
        }
        return builder.Build();
    }

    /// <summary>
    /// Only reward failures are recorded; the matched slot is flagged and its counter reset, so
    /// Update retries it RELOAD_INTERVAL seconds later.
    /// </summary>
    private void HandleAdFailedToLoad(object sender, GoogleMobileAds.Api.AdFailedToLoadEventArgs e)
    {
        if (sender is GoogleMobileAds.Api.RewardBasedVideoAd)
        {
            GoogleMobileAds.Api.RewardBasedVideoAd ad = (GoogleMobileAds.Api.RewardBasedVideoAd)sender;

            for (int i = 0; i < MAX_REWARD; i++)
            {
                if (rewardAds[i] == null)
                {
                    continue;
                }
                if (rewardAds[i].Equals(ad) == true)
                {
                    isRewardLoadFailed[i] = true;
                    rewardReloadCnt[i] = 0.0f;
                }
            }
        }
    }

    private void HandleAdLoaded(object sender, System.EventArgs args)
    {
    }

    // Reward based video ad delegates ********************
    private void HandleRewardOnAdClosed(object sender, System.EventArgs args)
    {
        // Matches the sender to its slot, ends ShowReward's wait, sends Closed, and immediately
        // loads the next ad into the same slot.
        GoogleMobileAds.Api.RewardBasedVideoAd ad = (GoogleMobileAds.Api.RewardBasedVideoAd)sender;

        for (int i = 0; i < MAX_REWARD; i++)
        {
            if (rewardAds[i] == null)
            {
                continue;
            }
            if (rewardAds[i].Equals(ad) == true)
            {
                isRewardClosed[i] = true;

                if (rewardAdsCallback[i] != null)
                {
                    rewardAdsCallback[i](Instance, RewardResponseCode.Closed);
                }

                ReloadReward(ref rewardAds[i]);
                break;
            }
        }
    }

    private void HandleRewardOnAdRewarded(object sender, System.EventArgs args)
    {
        // Marks the slot as rewarded, stamps the watch time for GetTimeElpasedReward and sends
        // Rewarded to the stored callback.
        GoogleMobileAds.Api.RewardBasedVideoAd ad = (GoogleMobileAds.Api.RewardBasedVideoAd)sender;

        for (int i = 0; i < MAX_REWARD; i++)
        {
            if (rewardAds[i] == null)
            {
                continue;
            }
            if (rewardAds[i].Equals(ad) == true)
            {
                isRewarded[i] = true;

                rewardLastWatchTime[i] = Time.realtimeSinceStartup;

                if (rewardAdsCallback[i] != null)
                {
                    rewardAdsCallback[i](Instance, RewardResponseCode.Rewarded);
                }

                break;
            }
        }
    }



    /// <summary>
    /// Returns the smallest elapsed time among items with this unit id that were watched; for
    /// example, items last watched at 100 s and 130 s, read at 160 s, give 60 and 30, so the result
    /// is 30.
    /// </summary>
    public override float GetTimeElpasedInterstitial(string unitId)
    {
        float ret = -1.0f;

        for (int i = 0; i < MAX_INTERSTITIAL; i++)
        {
            if (interstitialItem[i].GetUnitId() == unitId)
            {
                float val = interstitialItem[i].GetLastWatchTime();
                if (val >= 0.0f)
                {
                    float time = Time.realtimeSinceStartup - val;
                    ret = ret >= 0.0f ? System.Math.Min(ret, time) : time;
                }
            }
        }

        // No watched item leaves ret at -1, which is reported as 86400 seconds rather than as a
        // negative number.
        return ret == -1.0f ? 86400.0f : ret;
    }

    /// <summary>
    /// Same minimum as GetTimeElpasedInterstitial, taken over both slots regardless of unit id.
    /// </summary>
    public override float GetTimeElpasedInterstitialAll()
    {
        float ret = -1.0f;

        for (int i = 0; i < MAX_INTERSTITIAL; i++)
        {
            float val = interstitialItem[i].GetLastWatchTime();
            if (val >= 0.0f)
            {
                float time = Time.realtimeSinceStartup - val;
                ret = ret >= 0.0f ? System.Math.Min(ret, time) : time;
            }
        }

        return ret == -1.0f ? 86400.0f : ret;
    }

    public override float GetTimeElpasedReward()
    {
        float ret = -1.0f;

        for (int i = 0; i < MAX_REWARD; i++)
        {
            if (rewardLastWatchTime[i] >= 0.0f)
            {
                float time = Time.realtimeSinceStartup - rewardLastWatchTime[i];
                ret = ret >= 0.0f ? System.Math.Min(ret, time) : time;
            }
        }

        return ret == -1.0f ? 86400.0f : ret;
    }

    /// <summary>
    /// Reuses the minimum pattern with a single source; it returns seconds since the last banner
    /// click, or 86400 if none.
    /// </summary>
    public float GetTimeElpasedClickBanner()
    {
        float ret = -1.0f;

        if (bannerLastClickTime >= 0.0f)
        {
            float time = Time.realtimeSinceStartup - bannerLastClickTime;
            ret = ret >= 0.0f ? System.Math.Min(ret, time) : time;
        }

        return ret == -1.0f ? 86400.0f : ret;
    }

    public bool IsBannerShow()
    {
        return boolBannerShow;
    }

    public bool IsLoadedInterstitial(string unitId)
    {
        for (int i = 0; i < MAX_INTERSTITIAL; i++)
        {
            // Skips slots that InitAds has not filled, so this is safe to call before
            // initialization.
            if (interstitialItem[i] == null)
            {
                continue;
            }
            if (interstitialItem[i].GetUnitId() == unitId && interstitialItem[i].IsLoaded() == true)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsLoadedReward()
    {
        for (int i = 0; i < MAX_REWARD; i++)
        {
            if (rewardAds[i] == null)
            {
                continue;
            }
            if (rewardAds[i].IsLoaded() == true)
            {
                return true;
            }
        }

        return false;
    }
}
