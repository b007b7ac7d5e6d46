// Stand-in for the Google Mobile Ads plugin: ads load at once, an interstitial closes at once, a rewarded video rewards then closes.
using System;

namespace GoogleMobileAds.Api
{
	/// <summary>The ads SDK's entry point; the stand-in has nothing to set up.</summary>
	public static class MobileAds
	{
		public static void Initialize(string appId)
		{
		}
	}

	/// <summary>Targeting for a load; the stand-in needs none.</summary>
	public class AdRequest
	{
		public class Builder
		{
			public AdRequest Build() => new AdRequest();
		}
	}

	/// <summary>A failed load (here only for want of an ad unit id).</summary>
	public class AdFailedToLoadEventArgs : EventArgs
	{
	}

	/// <summary>The reward of a video watched to its end.</summary>
	public class Reward : EventArgs
	{
	}

	/// <summary>A full-screen ad for one ad unit; it is used up once shown.</summary>
	public class InterstitialAd
	{
		readonly string adUnitId;
		bool loaded;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<EventArgs> OnAdClosed;

		public InterstitialAd(string adUnitId)
		{
			this.adUnitId = adUnitId;
		}

		public void LoadAd(AdRequest request)
		{
			loaded = !string.IsNullOrEmpty(adUnitId);
			if (!loaded)
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
		}

		public bool IsLoaded() => loaded;

		/// <summary>Shows a loaded ad, which the player closes at once.</summary>
		public void Show()
		{
			if (!loaded)
				return;
			loaded = false;
			Console.WriteLine("[ads] interstitial shown: " + adUnitId);
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	/// <summary>The one rewarded-video player; it is used up once shown.</summary>
	public class RewardBasedVideoAd
	{
		static RewardBasedVideoAd instance;

		public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

		internal static void Reset() => instance = null;
		string adUnitId;

		public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
		public event EventHandler<Reward> OnAdRewarded;
		public event EventHandler<EventArgs> OnAdClosed;
		public event EventHandler<EventArgs> OnAdLeavingApplication;

		RewardBasedVideoAd()
		{
		}

		public void LoadAd(AdRequest request, string adUnitId)
		{
			this.adUnitId = string.IsNullOrEmpty(adUnitId) ? null : adUnitId;
			if (this.adUnitId == null)
				OnAdFailedToLoad?.Invoke(this, new AdFailedToLoadEventArgs());
		}

		public bool IsLoaded() => adUnitId != null;

		/// <summary>Shows a loaded video, which plays to its end: the reward, then the close.</summary>
		public void Show()
		{
			if (adUnitId == null)
				return;
			Console.WriteLine("[ads] rewarded video shown: " + adUnitId);
			adUnitId = null;
			OnAdRewarded?.Invoke(this, new Reward());
			OnAdClosed?.Invoke(this, EventArgs.Empty);
		}
	}
}
