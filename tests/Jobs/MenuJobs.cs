using CalviLin;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs of the menus: start-up, intro and tutorial, character selection, options, credits, profile,
	/// the params manipulator and the back button.
	/// </summary>
	public class MenuJobs : Play
	{
		private static bool MusicPlaying => System.Array.Find(Game.Audio.GetComponentsInChildren<AdvancedAudioSource>(), s => s.name == "Music").isPlaying;

		/// <summary>
		/// Job 1: the loading scene leads to the main menu, which makes the Game prefab once, shows itself,
		/// plays menu music in character 0's colours and blooms its flower after 6 s.
		/// </summary>
		[Fact]
		public void StartUpShowsTheMainMenu()
		{
			Boot("wait 1");
			Assert.Equal("MainMenuScene", Scene());
			Assert.True(Shows("OnPlay"));
			Assert.NotNull(Game.Controller);
			Assert.NotNull(Game.Idle);
			Assert.StartsWith("MenuMusic", Game.Audio.currentMusic);
			Assert.True(MusicPlaying);
			Assert.Equal(Game.Profile.GetCharacter(0).colors.indicatorRockColor, Game.Colors.JumpIndicatorRock);
			Transform flower = Object.FindObjectOfType<Flower>().transform.GetChild(0);
			float closed = flower.localScale.x;
			Run("wait 4");
			Assert.Equal(closed, flower.localScale.x);
			Run("wait 2");
			Assert.True(flower.localScale.x > 3 * closed);

			GameController controller = Game.Controller;
			Run("click OnOptions", "wait 1", "click OnMainMenu", "wait 1");
			Assert.Equal("MainMenuScene", Scene());
			Assert.Same(controller, Game.Controller);
		}

		/// <summary>
		/// Job 2: the first play opens the intro with character 0, whose flower blooms and is collected, and which
		/// ends by itself in a tutorial round without power-ups or revive; once played, play goes to character selection.
		/// </summary>
		[Fact]
		public void FirstPlayGoesThroughTheIntroToTheTutorial()
		{
			Boot("wait 2", "click OnPlay", "wait 1");
			Assert.Equal("IntroScene", Scene());
			Assert.Equal(0, Game.Settings.SelectedCharacter);
			Transform blossom = Object.FindObjectOfType<Intro>().GetComponentInChildren<Flower>().transform.GetChild(0);
			Run("wait 3.5");
			Assert.Equal(1, blossom.localScale.x, 2);
			Run("wait 2.5");
			Assert.Equal(0, blossom.localScale.x);
			Run("wait 1.2");
			Assert.Equal(new[] { "scenes: GameScene", "Tutorial1" }, Screen()[0].Split(", ")[0..2]);
			Assert.True(Game.Round.Tutorial);
			Assert.False(Shows("OnMagnetPowerUp"));

			Climb(50);
			Fall();
			Assert.Equal(GameState.Ended, Game.State);
			Assert.True(Game.Profile.TutorialPlayed);
			Run("wait 3", "click OnMainMenu", "wait 3", "click OnPlay", "wait 1");
			Assert.Equal("PlayerSelectionScene", Scene());
		}

		/// <summary>
		/// Job 3: next, previous and swipes change the character; buying without flowers offers flowers, with
		/// enough it unlocks; selling refunds but never character 0; play starts with the character.
		/// </summary>
		[Fact]
		public void CharacterSelectionBuysSellsAndPlays()
		{
			Menu();
			Run("click OnPlay", "wait 1");
			Assert.Equal("SARNA", Text("CharacterName"));
			Run("click OnNext", "wait 1");
			Assert.Equal("KRUK", Text("CharacterName"));
			Assert.Equal("100", Text("Amount"));
			Assert.False(Shows("OnPlay"));
			Run("click OnBuy", "wait 1");
			Assert.True(Shows("OnBuyFlowers"));
			Assert.False(Game.Profile.GetCharacter(1).Available);

			Run("click OnClosePopUp", "wait 1");
			Game.Profile.AddFlowers(150);
			Run("click OnBuy", "wait 1");
			Assert.True(Game.Profile.GetCharacter(1).Available);
			Assert.Equal(50, Game.Profile.Flowers);
			Assert.True(Shows("OnPlay"));

			Run("swipe right", "wait 1");
			Assert.Equal("SARNA", Text("CharacterName"));
			Run("click OnSellCharacter", "swipe left", "wait 1");
			Assert.Equal(50, Game.Profile.Flowers);
			Assert.Equal("KRUK", Text("CharacterName"));
			Run("click OnSellCharacter", "wait 1");
			Assert.Equal(150, Game.Profile.Flowers);
			Assert.False(Game.Profile.GetCharacter(1).Available);

			Run("click OnBuy", "wait 1", "click OnPlay", "wait 2");
			Assert.Equal("GameScene", Scene());
			Assert.Equal(1, Game.Settings.SelectedCharacter);
		}

		/// <summary>
		/// Job 10: the options toggle and save sound and music, sign out and in with the label following, and
		/// reset the tutorial for the next play; restoring with the unpaid store gives nothing.
		/// </summary>
		[Fact]
		public void OptionsToggleSignInAndResetTheTutorial()
		{
			Menu();
			Run("click OnOptions", "wait 1", "click OnToggleMusic", "wait 2");
			Assert.False(Game.Settings.MusicEnabled);
			Assert.Equal(0, PlayerPrefs.GetInt("musicEnabled"));
			Assert.False(MusicPlaying);
			Run("click OnToggleSound");
			Assert.False(Game.Settings.SoundEnabled);
			Assert.Equal(0, PlayerPrefs.GetInt("soundEnabled"));

			Run("click OnLogin");
			Assert.False(Game.Social.LoggedIn);
			Assert.Equal("LOG IN", Text("LogIn"));
			Run("click OnLogin");
			Assert.True(Game.Social.LoggedIn);
			Assert.Equal("LOG OUT", Text("LogOut"));

			// The restore button is hidden by OptionsMenu itself on this platform, so its handler is called.
			Object.FindObjectOfType<OptionsMenu>().OnRestorePurchases();
			Assert.False(Game.Profile.AdsRemoved);

			Run("click OnResetTutorial", "click OnMainMenu", "wait 2", "click OnPlay", "wait 1");
			Assert.Equal("IntroScene", Scene());
		}

		/// <summary>
		/// Job 11: credits open the Facebook and Twitter addresses and go back to the options.
		/// </summary>
		[Fact]
		public void CreditsOpenTheAddresses()
		{
			Boot("wait 2", "click OnOptions", "wait 1", "click OnCredits", "wait 1");
			Assert.Equal("CreditsScene", Scene());
			Assert.Contains("open url: https://www.facebook.com/CyleVel", Run("click OnFacebook", "wait 1"));
			Assert.Contains("open url: https://twitter.com/CyleVel", Run("click OnTwitter", "wait 1"));
			Run("click OnOptions", "wait 1");
			Assert.Equal("OptionsScene", Scene());
		}

		/// <summary>
		/// Job 12: the profile shows flowers and bests; achievements and leaderboard sign in first when signed
		/// out, then show the platform's screens.
		/// </summary>
		[Fact]
		public void ProfileShowsBestsAndThePlatformScreens()
		{
			Boot("wait 2");
			Game.Profile.AddFlowers(12);
			Run("click OnOptions", "wait 1", "click OnLogin", "click OnMainMenu", "wait 2", "click OnProfile", "wait 1");
			Assert.Equal("ProfileScene", Scene());
			Assert.Equal("12", Text("Flowers"));
			Assert.Equal("0", Text("BestScore"));
			Assert.False(Game.Social.LoggedIn);

			string shown = Run("click OnAchievements");
			Assert.InRange(shown.IndexOf("[social] signed in"), 0, shown.IndexOf("[social] achievements UI"));
			Game.Social.LogOut();
			shown = Run("click OnLeaderboard");
			Assert.InRange(shown.IndexOf("[social] signed in"), 0, shown.IndexOf("[social] leaderboard UI leaderboard_best_score"));
			Run("wait 1", "click OnMainMenu", "wait 1");
			Assert.Equal("MainMenuScene", Scene());
		}

		/// <summary>
		/// Job 18: the params manipulator shows the character's values, changes one, and Apply saves them and
		/// starts a game whose player uses them.
		/// </summary>
		[Fact]
		public void ParamsManipulatorAppliesValues()
		{
			Menu();
			Run("click OnPlay", "wait 1", "click OnParamsManipulator", "wait 1");
			float jumpY = float.Parse(Text("Value", 6));
			Run("click OnMainMenu", "wait 1");
			Assert.Equal("PlayerSelectionScene", Scene());

			Run("click OnParamsManipulator", "wait 1", "click OnIncrease 6", "click OnIncrease 6");
			Assert.Equal(jumpY + 1, float.Parse(Text("Value", 6)));
			Run("click OnApply", "wait 2");
			Assert.Equal("GameScene", Scene());
			Assert.Equal(jumpY + 1, PlayerPrefs.GetFloat("PlayerJumpY_0"));
			Assert.Equal(jumpY + 1, Game.Player.GetComponent<PlayerMovement>().jumpVelocity.y);
		}

		/// <summary>
		/// Job 20: Cancel goes back from character selection, pauses a round, leaves the pause menu, declines the
		/// revive, leaves the end menu, goes back from credits, options, the shop and the profile, and quits from the
		/// main menu.
		/// </summary>
		[Fact]
		public void BackButtonGoesBack()
		{
			const string back = "down Cancel", release = "up Cancel";
			Menu();
			Run("click OnPlay", "wait 1", back, release, "wait 1");
			Assert.Equal("MainMenuScene", Scene());

			Run("wait 1", "click OnPlay", "wait 1", "click OnPlay", "wait 2", back, release, "wait 1");
			Assert.Equal(GameState.Paused, Game.State);
			Run(back, release, "wait 3");
			Assert.Equal("MainMenuScene", Scene());

			Run("wait 1", "click OnPlay", "wait 1", "click OnPlay", "wait 2");
			Climb(50);
			Fall();
			Assert.Equal(GameState.Killed, Game.State);
			Run(back, release, "wait 1");
			Assert.Equal(GameState.Ended, Game.State);
			Run(back, release, "wait 3");
			Assert.Equal("MainMenuScene", Scene());

			Run("wait 1", "click OnOptions", "wait 1", "click OnCredits", "wait 1", back, release, "wait 1");
			Assert.Equal("OptionsScene", Scene());
			Run(back, release, "wait 1");
			Assert.Equal("MainMenuScene", Scene());
			foreach (string screen in new[] { "OnShop", "OnProfile" })
			{
				Run("wait 1", "click " + screen, "wait 1", back, release, "wait 1");
				Assert.Equal("MainMenuScene", Scene());
			}

			Run("wait 1", back, release, "wait 1");
			float quitAt = Time.unscaledTime;
			Run("wait 1");
			Assert.Equal(quitAt, Time.unscaledTime);
		}
	}
}
