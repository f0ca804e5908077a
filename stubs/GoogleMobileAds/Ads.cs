// Stand-in for the ad SDK's GoogleMobileAds.Api classes that the game calls: no network and no ad
// is shown. LoadAd loads at once and raises OnAdLoaded (or, for a request without a unit id,
// OnAdFailedToLoad); Show prints "ad KIND UNIT" and raises the events a watched ad raises.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		public static void Initialize(string appId) { }
	}

	public class AdRequest
	{
		public List<string> TestDevices { get; private set; }

		AdRequest(List<string> testDevices) { TestDevices = testDevices; }

		public class Builder
		{
			readonly List<string> m_TestDevices = new List<string>();
			public Builder AddTestDevice(string deviceId) { m_TestDevices.Add(deviceId); return this; }
			public AdRequest Build() { return new AdRequest(new List<string>(m_TestDevices)); }
		}
	}

	public class AdSize
	{
		public int Width { get; private set; }
		public int Height { get; private set; }
		AdSize(int width, int height) { Width = width; Height = height; }
		public static readonly AdSize Banner = new AdSize(320, 50);
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs { }

	/// <summary>The loading and showing that the three ad kinds share.</summary>
	public abstract class AdBase
	{
		protected string m_UnitId;
		bool m_Loaded;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		protected abstract string Kind { get; }

		protected void Load(AdRequest request)
		{
			if (string.IsNullOrEmpty(m_UnitId) || request == null)
			{
				m_Loaded = false;
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Invalid request" });
				return;
			}
			m_Loaded = true;
			OnAdLoaded?.Invoke(this, EventArgs.Empty);
		}

		public bool IsLoaded() { return m_Loaded; }

		public void Show()
		{
			if (!m_Loaded) return;
			Runtime.Print("ad " + Kind + " " + m_UnitId);
			OnAdOpening?.Invoke(this, EventArgs.Empty);
			Watched();
		}

		/// <summary>Raised after opening: what the ad gives when it has been watched.</summary>
		protected virtual void Watched()
		{
			m_Loaded = false;
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class BannerView : AdBase
	{
		bool m_Shown;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { m_UnitId = adUnitId; }

		protected override string Kind { get { return "banner"; } }

		public void LoadAd(AdRequest request) { Load(request); if (IsLoaded()) Display(); }

		/// <summary>A banner stays on screen: it is printed once each time it appears.</summary>
		public new void Show() { Display(); }
		void Display()
		{
			if (m_Shown || !IsLoaded()) return;
			m_Shown = true;
			Runtime.Print("ad banner " + m_UnitId);
		}
		public void Hide() { m_Shown = false; }
		public void Destroy() { m_Shown = false; }
	}

	public class InterstitialAd : AdBase
	{
		public InterstitialAd(string adUnitId) { m_UnitId = adUnitId; }
		protected override string Kind { get { return "interstitial"; } }
		public void LoadAd(AdRequest request) { Load(request); }
		public void Destroy() { }
	}

	public class RewardBasedVideoAd : AdBase
	{
		static RewardBasedVideoAd s_Instance;

		public static RewardBasedVideoAd Instance
		{
			get { return s_Instance ?? (s_Instance = new RewardBasedVideoAd()); }
		}

		public event EventHandler<EventArgs> OnAdRewarded;

		protected override string Kind { get { return "reward"; } }

		public void LoadAd(AdRequest request, string adUnitId)
		{
			m_UnitId = adUnitId;
			Load(request);
		}

		protected override void Watched()
		{
			OnAdRewarded?.Invoke(this, EventArgs.Empty);
			base.Watched();
		}
	}
}
