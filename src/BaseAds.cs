/*
 * Abstract base for ad providers that defines the show coroutines, the elapsed-time queries and
 * the callback response codes. InitAds enables ads, and subclasses check isBoolUseAds before
 * loading anything. GetTestDeviceId derives the hashed device id from ANDROID_ID by using Md5Sum.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Security.Cryptography;

[DefaultExecutionOrder(-97)]
public abstract class BaseAds : MonoBehaviour
{
    public bool V = false;
    public bool D = false;
    public bool D2 = false;

    /// <summary>
    /// False until InitAds runs; subclasses skip ad loading while it is false.
    /// </summary>
    protected bool isBoolUseAds;

    public enum InterstitialResponseCode
    {
        Begin   = 0,
        Closed  = 1
    }

    public enum RewardResponseCode
    {
        Begin   = 0,
        Closed  = 1,
        Rewarded  = 2
    }

    abstract public IEnumerator ShowInterstitial(string unitId, AdsInterstitialCallback callback = null, bool isSaveLastTime = true);
    abstract public IEnumerator ShowReward(AdsRewardCallback callback = null);

    abstract public float GetTimeElpasedInterstitial(string unitId);
    abstract public float GetTimeElpasedInterstitialAll();
    abstract public float GetTimeElpasedReward();

    protected BaseAds()
    {

    }

    /// <summary>
    /// Overrides must call this first so that the flag is set before they request ads.
    /// </summary>
    protected virtual void InitAds()
    {
        isBoolUseAds = true;
    }

    public bool IsUseAds()
    {
        return isBoolUseAds;
    }


    /// <summary>
    /// Reads Settings.Secure ANDROID_ID through the current activity's content resolver and returns
    /// its MD5 as uppercase hex.
    /// </summary>
    protected static string GetTestDeviceId()
    {
        AndroidJavaClass unityplayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = unityplayer.GetStatic<AndroidJavaObject>("currentActivity");
        AndroidJavaObject resolver = currentActivity.Call<AndroidJavaObject>("getContentResolver");

        AndroidJavaObject secure = new AndroidJavaObject("android.provider.Settings$Secure");
        string android_id = secure.CallStatic<string>("getString", resolver, "android_id");

        return Md5Sum(android_id).ToUpper();
    }

    protected static string Md5Sum(string strToEncrypt)
    {
        System.Text.UTF8Encoding ue = new System.Text.UTF8Encoding();
        byte[] bytes = ue.GetBytes(strToEncrypt);

        // hash bytes
        MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
        byte[] hashBytes = md5.ComputeHash(bytes);

        // Convert the hashed bytes to a string (base 16)
        string hashString = "";

        for (int i = 0; i < hashBytes.Length; i++)
        {
            // Each byte becomes two lowercase hex digits; for example, 0x0A gives "a", padded to
            // "0a".
            hashString += Convert.ToString(hashBytes[i], 16).PadLeft(2, '0');
        }

        // MD5 gives 16 bytes, so the string already has 32 characters and the padding has no
        // effect.
        return hashString.PadLeft(32, '0');
    }
}
