// Stand-in for the ad SDK's GoogleMobileAds.Api classes that the game calls: no ad is fetched or
// drawn. As in the SDK, the outcome of LoadAd arrives later, on the main thread in the next frame:
// OnAdLoaded (IsLoaded turns true), or OnAdFailedToLoad with "Network Error" when the device had no
// network at the time of the request. The device has no network while the environment variable
// GAME_NETWORK is "off" (read at each request; a test may set and clear it). Show prints
// "ad KIND UNIT" on the player's view and raises the events a watched ad raises (interstitial:
// opening, closed; reward: opening, rewarded, closed), after which the ad is no longer loaded. A
// banner prints "ad banner UNIT" each time it appears: once loaded unless hidden, or on Show.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
	public static class MobileAds
	{
		/// <summary>Nothing to set up: the stand-in's ads need no account.</summary>
		public static void Initialize(string appId) { }
	}

	public class AdRequest
	{
		readonly List<string> m_TestDevices;

		AdRequest(List<string> testDevices) { m_TestDevices = testDevices; }

		public class Builder
		{
			readonly List<string> m_TestDevices = new List<string>();
			public Builder AddTestDevice(string deviceId) { m_TestDevices.Add(deviceId); return this; }
			public AdRequest Build() { return new AdRequest(new List<string>(m_TestDevices)); }
		}
	}

	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
	}

	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public class CustomNativeEventArgs : EventArgs { }

	/// <summary>Load results wait here for the next frame, delivered by an object kept across scenes.</summary>
	class AdEventQueue : MonoBehaviour
	{
		static AdEventQueue s_Queue;
		static readonly List<Action> s_Pending = new List<Action>();

		public static void NextFrame(Action result)
		{
			if (s_Queue == null)
			{
				var go = new GameObject("AdEvents");
				DontDestroyOnLoad(go);
				s_Queue = go.AddComponent<AdEventQueue>();
			}
			s_Pending.Add(result);
		}

		void Update()
		{
			var results = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (var result in results) result();
		}
	}

	/// <summary>The loading and showing that the three ad kinds share.</summary>
	public abstract class AdBase
	{
		protected string m_UnitId;
		bool m_Loaded;
		bool m_Destroyed;

		public event EventHandler<EventArgs> OnAdLoaded;
		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdOpening;
		public event EventHandler<EventArgs> OnAdClosed;

		protected abstract string Kind { get; }

		protected void Load(AdRequest request)
		{
			m_Loaded = false;
			bool online = Environment.GetEnvironmentVariable("GAME_NETWORK") != "off";
			AdEventQueue.NextFrame(() =>
			{
				if (m_Destroyed) return;
				if (!online)
				{
					OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs { Message = "Network Error" });
					return;
				}
				m_Loaded = true;
				Loaded();
				OnAdLoaded?.Invoke(this, EventArgs.Empty);
			});
		}

		protected virtual void Loaded() { }

		public bool IsLoaded() { return m_Loaded; }

		/// <summary>A destroyed ad is not loaded and raises no more events.</summary>
		public virtual void Destroy()
		{
			m_Destroyed = true;
			m_Loaded = false;
		}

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
		bool m_Hidden;
		bool m_Visible;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { m_UnitId = adUnitId; }

		protected override string Kind { get { return "banner"; } }

		public void LoadAd(AdRequest request) { Load(request); }

		protected override void Loaded() { Appear(); }

		/// <summary>A banner stays on screen: no opening or closing, only appearing.</summary>
		public new void Show()
		{
			m_Hidden = false;
			Appear();
		}
		public void Hide()
		{
			m_Hidden = true;
			m_Visible = false;
		}
		public override void Destroy()
		{
			Hide();
			base.Destroy();
		}

		void Appear()
		{
			if (m_Visible || m_Hidden || !IsLoaded()) return;
			m_Visible = true;
			Runtime.Print("ad banner " + m_UnitId);
		}
	}

	public class InterstitialAd : AdBase
	{
		public InterstitialAd(string adUnitId) { m_UnitId = adUnitId; }
		protected override string Kind { get { return "interstitial"; } }
		public void LoadAd(AdRequest request) { Load(request); }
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
