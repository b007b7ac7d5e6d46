using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using CalviLin;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs of the services: shop, platform and cloud, ads, remote config, saved progress and analytics.
	/// </summary>
	public class ServicesJobs : Play
	{
		/// <summary>
		/// Ends a round: falls, declines the revive if offered and waits for the end menu; returns the output.
		/// </summary>
		private static string EndRound() => Fall() + Run("click OnDecline", "wait 3");

		/// <summary>
		/// Job 9: the shop lists the products; the store's unpaid answer credits nothing, a paid one credits the
		/// flowers and shows the toast; a watched video gives 5 flowers.
		/// </summary>
		[Fact]
		public void ShopCreditsOnlyPaidPurchases()
		{
			Boot("wait 20", "click OnShop", "wait 1");
			Assert.Equal("ShopScene", Scene());
			ShopItem pack = Game.Shop.Items[0];
			Assert.Equal(pack.Description.ToUpper() + " x", Text("Description"));
			Assert.Equal("$" + pack.Amount, Text("Amount"));
			Assert.Equal(Game.Shop.Items[2].Description.ToUpper(), Text("Description", 3));

			Assert.Contains($"[store] purchase {pack.Info.Id}: PaymentDeclined", Run("click OnBuy 1", "wait 1"));
			Assert.Equal(0, Game.Profile.Flowers);
			Assert.False(Game.Profile.ItemBought);

			StandardPurchasingModule.Pay = true;
			Run("click OnBuy 1", "wait 1");
			Assert.Equal(100, Game.Profile.Flowers);
			Assert.True(Game.Profile.ItemBought);
			Assert.Equal("100", Text("FlowersReceived"));
			Assert.Equal("100", Text("Flowers"));

			Assert.Contains("rewarded video shown", Run("click OnWatchAd", "wait 1"));
			Assert.Equal(105, Game.Profile.Flowers);
			Run("click OnMainMenu", "wait 1");
			Assert.Equal("MainMenuScene", Scene());
		}

		/// <summary>
		/// Job 13: after a round the achievements report their progress in percent and the best score goes to
		/// the leaderboard; the profile goes to the cloud, and another device signing in joins it.
		/// </summary>
		[Fact]
		public void RoundGoesToThePlatformAndTheCloud()
		{
			Round();
			Climb(10);
			Assert.Contains("Reported achievement: played_as_sarna", EndRound());
			int score = Game.Profile.BestScore;
			Assert.True(score > 0);
			string shown = Run("click OnMainMenu", "wait 3", "click OnProfile", "wait 1", "click OnAchievements", "click OnLeaderboard");
			Assert.Contains("achievement_played_as_sarna=20%", shown);
			Assert.Contains($"leaderboard UI leaderboard_best_score: {score} ", shown);

			string cloud = Path.Combine(Application.persistentDataPath, "savedgame-calvilin_save.bin");
			Until(() => File.Exists(cloud));
			string other = Path.Combine(Application.persistentDataPath, "other-device");
			Directory.CreateDirectory(other);
			File.Copy(cloud, Path.Combine(other, Path.GetFileName(cloud)));
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", other);
			Host.Reset();
			Boot("wait 2");
			Assert.Equal(0, Game.Profile.BestScore);
			Run("wait 7");
			Assert.Equal(score, Game.Profile.BestScore);
			Until(() => PlayerPrefs.HasKey("profile"));
		}

		/// <summary>
		/// Job 14: with the default ads profile, the first interstitial comes at the second chance, at least
		/// 30 s after the start, and the restart goes on after it closes.
		/// </summary>
		[Fact]
		public void InterstitialComesAtTheSecondChance()
		{
			Round();
			Run("wait 30");
			EndRound();
			Assert.DoesNotContain("interstitial shown", Run("click OnRestart", "wait 2"));
			Assert.Equal(GameState.Prepared, Game.State);
			EndRound();
			Assert.Contains("[ads] interstitial shown: interstitial-android", Run("click OnRestart", "wait 2"));
			Assert.Equal(GameState.Prepared, Game.State);
		}

		/// <summary>
		/// Job 15: 2 s after the start the ads profile is fetched from the config address; a failure is retried
		/// 15 s later; the answer is cached in PlayerPrefs and mapped to the ads profile id.
		/// </summary>
		[Fact]
		public void RemoteConfigIsFetchedRetriedAndCached()
		{
			TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			int port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			using HttpListener server = new HttpListener();
			server.Prefixes.Add($"http://127.0.0.1:{port}/");
			server.Start();
			int requests = 0;
			string path = null;
			Task.Run(async () =>
			{
				while (server.IsListening)
				{
					HttpListenerContext context = await server.GetContextAsync();
					path = context.Request.Url.AbsolutePath;
					bool fail = Interlocked.Increment(ref requests) == 1;
					context.Response.StatusCode = fail ? 500 : 200;
					byte[] body = Encoding.UTF8.GetBytes("new-profile");
					context.Response.OutputStream.Write(body, 0, fail ? 0 : body.Length);
					context.Response.Close();
				}
			});
			Environment.SetEnvironmentVariable("WEB_REQUEST_BASE", $"http://127.0.0.1:{port}");

			Boot("wait 1.9");
			Assert.Equal(0, requests);
			RemoteConfig config = Game.Ads.GetComponent<RemoteConfig>();
			Until(() => requests == 1);
			Run("wait 1");
			Assert.Equal("/calvilin/ac.php", path);
			Assert.Equal(0, config.AdsConfigId);
			Assert.False(PlayerPrefs.HasKey("arc"));

			Run("wait 13");
			Assert.Equal(1, requests);
			Run("wait 1");
			Until(() => config.AdsConfigId == 5);
			Assert.Equal("new-profile", PlayerPrefs.GetString("arc"));
		}

		/// <summary>
		/// Job 16: the profile, saved encrypted, and the settings are read back by the next start.
		/// </summary>
		[Fact]
		public void ProgressIsReadBackByTheNextStart()
		{
			Round();
			Climb(10);
			EndRound();
			int score = Game.Profile.BestScore;
			Run("click OnMainMenu", "wait 3", "click OnOptions", "wait 1", "click OnToggleSound");
			Until(() => PlayerPrefs.HasKey("profile"));
			Assert.DoesNotContain("bestScore", PlayerPrefs.GetString("profile"));

			Host.Reset();
			Boot("wait 2");
			Assert.Equal(score, Game.Profile.BestScore);
			Assert.True(Game.Profile.TutorialPlayed);
			Assert.False(Game.Settings.SoundEnabled);
		}

		/// <summary>
		/// Job 17: levels entered, the kill, the round's end, resources and a purchase are reported.
		/// </summary>
		[Fact]
		public void AnalyticsReportTheRound()
		{
			string log = Round();
			string level = Screen()[0].Split(", ")[1];
			Game.Profile.RemoveFlowers(30);
			StandardPurchasingModule.Pay = true;
			log += Run("click OnMagnetPowerUp", "wait 1", "click OnBuyFlowers", "wait 1", "click OnMagnetPowerUp");
			log += Climb(10) + EndRound();
			Assert.Contains("CustomEvent LevelEntered level:" + level, log);
			Assert.Contains("NewBusinessEventGooglePlay USD 99 flowers flowers_small PowerUp", log);
			Assert.Contains("NewResourceEvent Source flower 100 iap", log);
			Assert.Contains("NewResourceEvent Sink flower 5 powerUp magnet", log);
			Assert.Contains("NewDesignEvent kill:", log);
			Assert.Contains("NewResourceEvent Source flower 0 game game", log);
			Assert.Contains("NewProgressionEvent Complete Normal " + Game.Profile.BestScore, log);
		}
	}
}
