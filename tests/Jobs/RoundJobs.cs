using System.Reflection;
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The jobs of a round: playing, revive, the end menu, pause, power-ups, level streaming and the bot.
	/// </summary>
	public class RoundJobs : Play
	{
		/// <summary>
		/// Job 4: a prepared round waits on the floor with the HUD at 0; a tap jumps and starts it, jumps climb
		/// with the camera following and the HUD counting, and a fall kills.
		/// </summary>
		[Fact]
		public void JumpsClimbAndAFallKills()
		{
			Round();
			Assert.Equal(GameState.Prepared, Game.State);
			Assert.Equal("0", Text("Height"));
			float cameraY = Game.Camera.transform.position.y;
			Run("tap 0.8 0.5", "wait 1");
			Assert.Equal(GameState.Running, Game.State);
			Assert.Equal(1, Game.Round.NumJumps);
			Assert.True(Game.Player.transform.position.x > 1);
			float tapped = Game.Round.Height;
			Jump(true);
			Assert.True(Game.Player.transform.position.x < -1);
			// A tap jumps short, a key held 0.2 s long: from the next row up it rises higher.
			Assert.True(Game.Round.Height - 2.5f > tapped + 0.3f);

			Climb(30);
			Assert.True(Game.Round.StarsCollected > 0);
			Assert.Equal(Game.Round.HeightRounded.ToString(), Text("Height"));
			Assert.Equal(Game.Round.StarsCollected.ToString(), Text("Stars"));
			Assert.True(Game.Camera.transform.position.y > cameraY + 20);
			Fall();
			Assert.NotEqual(GameState.Running, Game.State);
		}

		/// <summary>
		/// Job 5: killed above 50 the revive menu offers a revive; bought with flowers, the player runs on from
		/// where it jumped last; a second kill ends the round.
		/// </summary>
		[Fact]
		public void ReviveBoughtWithFlowers()
		{
			Round();
			Climb(50);
			Fall();
			Assert.Equal(GameState.Killed, Game.State);
			Assert.True(Shows("OnDecline"));
			int flowers = Game.Profile.Flowers;
			float height = Game.Round.Height;
			Run("click OnBuyRevive", "wait 2");
			Assert.Equal(GameState.Running, Game.State);
			Assert.True(Game.Round.PlayerRevived);
			Assert.Equal(flowers - Game.Economy.RevivePrice, Game.Profile.Flowers);
			Assert.InRange(Game.Player.transform.position.y, height - 5, height + 5);

			Climb(height + 5);
			Assert.True(Game.Round.Height >= height + 5);
			Fall();
			Assert.Equal(GameState.Ended, Game.State);
		}

		/// <summary>
		/// Job 6: the end menu shows height, stars and score = height + 10 × stars with new-best markers and the
		/// flowers, the profile keeps them, OnDoubleFlowers adds the flowers again and OnRestart starts anew.
		/// </summary>
		[Fact]
		public void EndMenuShowsTheScoreDoublesFlowersAndRestarts()
		{
			Round();
			for (int goal = 100; Game.Round.FlowersCollected == 0 && goal <= 250; goal += 10)
			{
				Climb(goal);
			}
			Fall();
			Run("click OnDecline", "wait 3");
			Assert.Equal(GameState.Ended, Game.State);
			int height = int.Parse(Text("RoundHeight")), stars = int.Parse(Text("RoundStars"));
			Assert.Equal(height + 10 * stars, int.Parse(Text("RoundScore")));
			Assert.Equal("New best!", Text("NewBestScore"));
			Assert.Equal(height + 10 * stars, Game.Profile.BestScore);
			Assert.Equal(height, Game.Profile.BestHeight);
			int flowers = int.Parse(Text("RoundFlowers"));
			Assert.True(flowers > 0);
			int total = Game.Profile.Flowers;

			Run("click OnDoubleFlowers", "wait 1");
			Assert.Equal(total + flowers, Game.Profile.Flowers);
			Assert.Equal("Flowers doubled!", Text("FlowersDoubled"));
			Run("click OnRestart", "wait 2");
			Assert.Equal(GameState.Prepared, Game.State);
			Assert.Equal("0", Text("Height"));
		}

		/// <summary>
		/// Job 7: OnPause stops time under the pause menu, OnResume runs on, OnToggleSound switches the sound and
		/// OnMainMenu leaves the round for the main menu.
		/// </summary>
		[Fact]
		public void PauseStopsTimeAndResumes()
		{
			Round();
			Climb(5);
			Run("click OnPause", "wait 1");
			Assert.Equal(GameState.Paused, Game.State);
			Assert.Equal(0, Time.timeScale);
			Assert.Equal("Paused", Text("Title"));
			Vector3 at = Game.Player.transform.position;
			Jump(true);
			Assert.Equal(at, Game.Player.transform.position);

			Run("click OnResume", "wait 1");
			Assert.Equal(GameState.Running, Game.State);
			Assert.Equal(1, Time.timeScale);
			Run("click OnPause", "wait 1", "click OnToggleSound");
			Assert.False(Game.Settings.SoundEnabled);
			Run("click OnMainMenu", "wait 3");
			Assert.Equal("MainMenuScene", Scene());
			Assert.Equal(GameState.Stopped, Game.State);
		}

		/// <summary>
		/// Job 8: on the floor the power-ups show with their prices and, the first time, their tutorial and 30
		/// welcome flowers; too few flowers open the buy-flowers pop-up; the magnet and the power jump are
		/// bought, and the power jump flies high.
		/// </summary>
		[Fact]
		public void PowerUpsAreBoughtOnTheFloor()
		{
			Round();
			Assert.Equal(30, Game.Profile.Flowers);
			Assert.Equal("Power-ups help you climb", Text("PowerUpsHint"));
			Assert.Equal("5", Text("MagnetPrice"));
			Assert.Equal("5", Text("JumpPrice"));

			Game.Profile.RemoveFlowers(27);
			Run("click OnJumpPowerUp", "wait 1");
			Assert.True(Shows("OnBuyFlowers"));
			Assert.Equal(3, Game.Profile.Flowers);

			Run("click OnClosePopUp", "wait 1");
			Game.Profile.AddFlowers(27);
			Run("click OnMagnetPowerUp", "click OnJumpPowerUp");
			Assert.True(Game.Player.Magnet.Active);
			Assert.Equal(20, Game.Profile.Flowers);
			Jump(false);
			Run("wait 5");
			Assert.True(Game.Round.PowerJumpUsed);
			Assert.True(Game.Round.Height > 100);
		}

		/// <summary>
		/// Job 19: climbing loads new levels above and unloads old ones below; past the height limit the world
		/// shifts down while the height keeps counting, flowers still show, zoom areas widen the view once and
		/// give it back, and the best-height line and the floor go with the world.
		/// </summary>
		[Fact]
		public void LevelsStreamAndTheWorldShifts()
		{
			Round();
			float widest = 0;
			MessageKit.addObserver(MessageType.CameraResized, () => widest = Mathf.Max(widest, Game.Camera.Size.Width));
			string first = Screen()[0];
			string entered = Climb(700);
			Assert.NotEqual(first, Screen()[0]);
			Assert.DoesNotContain(first.Split(", ")[1], Screen()[0].Split(", ")[1..]);
			Assert.Contains("LevelEntered", entered);
			Assert.True(Game.Level.Positioner.MovedAmount > 0);
			Assert.True(Game.Player.transform.position.y < 250);
			Assert.True(Game.Round.Height >= 700);
			Assert.True(Game.Round.FlowersShowed > 1);
			Assert.InRange(widest, Game.Camera.startWidth * 1.2f - 0.01f, Game.Camera.startWidth * 1.2f + 0.01f);

			Fall();
			Run("click OnDecline", "wait 2", "click OnRestart", "wait 3");
			Assert.Equal(Game.Camera.startWidth, Game.Camera.Size.Width);
			Assert.InRange(Game.Player.transform.position.y, -0.5f, 1);
			Assert.True(Shows("OnMagnetPowerUp"));
			Climb(300);
			GameObject best = (GameObject)typeof(HeightLinesManager).GetField("bestHeightLine", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Game.Effects.HeightLines);
			Assert.True(Game.Level.Positioner.MovedAmount > 0);
			Assert.Equal(Game.Profile.BestHeight, best.transform.position.y + Game.Level.Positioner.MovedAmount, 1);
		}

		/// <summary>
		/// Job 21: with the game controller's usePlayerBot set, the player climbs by itself.
		/// </summary>
		[Fact]
		public void BotPlaysByItself()
		{
			Menu();
			Game.Controller.Set("usePlayerBot", true);
			Run("click OnPlay", "wait 1", "click OnPlay", "wait 20");
			Assert.Equal(GameState.Running, Game.State);
			Assert.True(Game.Round.Height > 20);
		}
	}
}
