/*
 * Drives AdsManager on the test host's clock: Host.Wait lets game time pass, and Host.Frames runs
 * frames so a shown ad can close and call its callback. Interstitials need both the delay since
 * the last ad and their count of chances, while rewarded ads need only their delay.
 */
using CalviLin;
using Xunit;
using UnityEngine;

namespace Tests
{
	public class AdsManagerTests : Engine
	{
		[Fact]
		public void InterstitialsFollowTheFirstAndNextIntervalsAndTheDelay()
		{
			// No remote profile: the inspector's values, here first 1, next 3, 30 s apart.
			StartGame(() => Game.Ads.Set("showFirstAdInterval", 1).Set("showNextAdInterval", 3));
			int closed = 0;
			AdsManager.AdClosed onClosed = () => closed++;
			Assert.False(Game.Ads.CanShowAd(onClosed));
			// The first interval is 1, so the first chance after the 30 s delay shows an ad.
			Host.Wait(30);
			Assert.True(Game.Ads.CanShowAd(onClosed));
			Host.Frames(1);
			// One frame is enough for the shown ad to finish and call onClosed once.
			Assert.Equal(1, closed);

			// Within the delay nothing shows, and those chances do not count toward the interval.
			Host.Wait(29);
			Assert.False(Game.Ads.CanShowAd(onClosed) || Game.Ads.CanShowAd(onClosed) || Game.Ads.CanShowAd(onClosed));
			Host.Wait(1);
			// From 30 s the next interval of 3 counts: the first two calls refuse, and the third
			// shows.
			Assert.False(Game.Ads.CanShowAd(onClosed) || Game.Ads.CanShowAd(onClosed));
			Assert.True(Game.Ads.CanShowAd(onClosed));
		}

		[Fact]
		public void RewardedAdsWaitTheirDelay()
		{
			StartGame();
			int finished = 0;
			Assert.False(Game.Ads.IsRewardedAdReady());
			Host.Wait(15);
			Assert.True(Game.Ads.IsRewardedAdReady());
			// The second callback is null, and the ad is still shown.
			Assert.True(Game.Ads.ShowRewardedAd(() => finished++, null));
			Host.Frames(1);
			Assert.Equal(1, finished);
			Host.Wait(14);
			Assert.False(Game.Ads.IsRewardedAdReady());
			Host.Wait(1);
			Assert.True(Game.Ads.IsRewardedAdReady());
		}

		[Theory]
		[InlineData(true)]
		[InlineData(false)]
		public void NoInterstitialsOnceAdsAreRemovedOrAnythingWasBought(bool removeAds)
		{
			StartGame(() => Game.Ads.Set("showFirstAdInterval", 1));
			if (removeAds)
			{
				Game.Profile.RemoveAds();
			}
			else
			{
				// Any flower purchase stops interstitials, just as RemoveAds does.
				Game.Profile.BuyFlowers(100);
			}
			Host.Wait(30);
			for (int i = 0; i < 3; i++)
			{
				Assert.False(Game.Ads.CanShowAd(null));
			}
		}
	}
}
