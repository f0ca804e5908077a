/// <summary>インタースティシャル広告のコールバック</summary>
public delegate void AdsInterstitialCallback(object sender, BaseAds.InterstitialResponseCode responseCode);

/// <summary>リワード広告のコールバック</summary>
public delegate void AdsRewardCallback(object sender, BaseAds.RewardResponseCode responseCode);
