/*
 * These tests drive the running game's profile manager through score submission, day streaks,
 * flower spending and character trading. They also cover the cloud sync that writes an encrypted
 * file under the persistent data path and a local copy in PlayerPrefs. Each test starts the game
 * in the constructor and reads values either through manager accessors or through a ProfileData
 * injected into the manager.
 */
using System;
using System.IO;
using System.Linq;
using CalviLin;
using Common.Cryptography;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class ProfileManagerTests : Engine
	{
		public ProfileManagerTests()
		{
			StartGame();
		}

		/// <summary>
		/// Puts a profile of the test's own in place of the loaded one, to set and read what has no accessor.
		/// </summary>
		private static ProfileData Inject()
		{
			var data = new ProfileData(5);
			Game.Profile.Set("profileData", data);
			return data;
		}

		[Fact]
		public void SubmitScoreKeepsBestsTotalsHistoryAndTheFirefliesBonus()
		{
			Round round = Game.Round;
			round.Height = 120.5f;
			round.CollectStars(3);
			round.CollectFlower();
			round.CollectFlower();
			var first = Game.Profile.SubmitScore();
			// The height of 120.5 is floored to 120, and the score comes to 150 with 3 stars and 2
			// flowers. On a first submission every best is new.
			Assert.Equal((120, 3, 150, 2, 0), (first.height, first.stars, first.score, first.flowers, first.additionalFlowers));
			Assert.True(first.isBestScore && first.isBestHeight && first.isBestStars && first.isBestFlowers);

			// The round is not reset between submissions, so its 3 stars and 2 flowers count
			// again. The score of 90 is 60 below 150, exactly as much as the height fell.
			round.Height = 60;
			var second = Game.Profile.SubmitScore();
			Assert.Equal(90, second.score);
			Assert.False(second.isBestScore || second.isBestHeight || second.isBestStars || second.isBestFlowers);
			ProfileManager profile = Game.Profile;
			Assert.Equal((150, 120, 3, 2), (profile.BestScore, profile.BestHeight, profile.BestStars, profile.BestFlowers));
			// Totals add up across both submissions: 2+2 flowers, 120+60 height and 3+3 stars.
			// LastHeight holds only the latest height.
			Assert.Equal((60, 4, 180, 6), (profile.LastHeight, profile.Flowers, profile.AllTimeHeight, profile.AllTimeStars));
			// History is newest first (90 before 150), and unused slots are 0.
			Assert.Equal(new[] { 90, 150, 0 }, profile.ScoreHistory.Take(3));

			// Character 3 turns each 30 fireflies into a flower; a tutorial round marks the tutorial played.
			Game.Settings.SelectedCharacter = 3;
			Game.Settings.ForceTutorial = true;
			// The round now holds 3+57=60 stars; with character 3 this gives 60/30=2 extra
			// flowers.
			round.CollectStars(57);
			round.Tutorial = true;
			var third = Game.Profile.SubmitScore();
			Assert.Equal(2, third.additionalFlowers);
			// Flowers reach 4+2+2=8. AllTimeFlowers also reaches 8, because nothing has been
			// spent, so the two totals match.
			Assert.Equal((8, 8), (profile.Flowers, profile.AllTimeFlowers));
			// The first two submissions used character 0 and this one used character 3.
			Assert.Equal(new[] { 2, 0, 0, 1, 0 }, profile.GamesPlayedWithCharacter);
			Assert.True(profile.TutorialPlayed);
			// Submitting a tutorial round clears the forced-tutorial setting.
			Assert.False(Game.Settings.ForceTutorial);
		}

		[Fact]
		public void DaysStreakGrowsOnTheNextDayAndRestartsAfterAGap()
		{
			ProfileData data = Inject();
			Game.Profile.SubmitScore();
			Assert.Equal(1, data.SubsequentDaysPlayed);
			// The stored date is the short date string of the current culture, so a test that
			// compares dates has to build them the same way.
			Assert.Equal(DateTime.Now.ToShortDateString(), data.YesterdayGameDate);
			Game.Profile.SubmitScore();
			// A second game on the same day leaves the streak unchanged.
			Assert.Equal(1, data.SubsequentDaysPlayed);

			data.YesterdayGameDate = DateTime.Now.AddDays(-1).ToShortDateString();
			data.SubsequentDaysPlayed = 3;
			Game.Profile.SubmitScore();
			Assert.Equal(4, data.SubsequentDaysPlayed);
			Assert.Equal(DateTime.Now.ToShortDateString(), data.YesterdayGameDate);

			// A gap of two days restarts the streak at 1, not 0, because today's game counts.
			data.YesterdayGameDate = DateTime.Now.AddDays(-2).ToShortDateString();
			Game.Profile.SubmitScore();
			Assert.Equal(1, data.SubsequentDaysPlayed);
		}

		[Fact]
		public void FlowerAmountsMustBePositiveAndRemovalsCovered()
		{
			ProfileManager profile = Game.Profile;
			// Zero and negative amounts are rejected with an exception, not ignored.
			Assert.Throws<ArgumentException>(() => profile.AddFlowers(0));
			Assert.Throws<ArgumentException>(() => profile.BuyFlowers(-5));
			profile.AddFlowers(10);
			// Adding flowers does not mark an item as bought; only BuyFlowers does, as shown
			// further down.
			Assert.False(profile.ItemBought);
			Assert.False(profile.RemoveFlowers(-1));
			// A removal fails when the amount is negative or more than the 10 held, and a failed
			// removal leaves the balance unchanged.
			Assert.False(profile.RemoveFlowers(11));
			Assert.Equal(10, profile.Flowers);
			Assert.True(profile.RemoveFlowers(4));
			profile.BuyFlowers(5);
			// 10-4+5 leaves a balance of 11. The all-time total is 10+5=15 because removals do not
			// reduce it.
			Assert.Equal((11, 15), (profile.Flowers, profile.AllTimeFlowers));
			Assert.True(profile.ItemBought);
		}

		[Fact]
		public void CharactersAreBoughtForTheirCostAndSoldBackForIt()
		{
			ProfileData data = Inject();
			ProfileManager profile = Game.Profile;
			profile.AddFlowers(149);
			// Each call fails for a different reason: index 5 is outside the five characters,
			// character 0 is already owned, and 149 flowers is short of character 2's cost of 150.
			Assert.False(profile.BuyCharacter(5) || profile.BuyCharacter(0) || profile.BuyCharacter(2));
			profile.AddFlowers(1);
			Assert.True(profile.BuyCharacter(2));
			// The purchase takes the full 150, which the later sale refunds.
			Assert.Equal(0, profile.Flowers);
			Assert.True(profile.GetCharacter(2).Available && data.AvailableCharacters[2]);
			Assert.False(profile.BuyCharacter(2));

			// Character 1 was never bought and -1 is not an index, so neither sale goes through.
			Assert.False(profile.SellCharacter(1) || profile.SellCharacter(-1));
			Assert.True(profile.SellCharacter(2));
			Assert.Equal(150, profile.Flowers);
			Assert.False(profile.GetCharacter(2).Available || data.AvailableCharacters[2]);
		}

		/// <summary>
		/// SingleOrDefault gives null while no cloud file exists and throws if more than one
		/// matches.
		/// </summary>
		private static string CloudFile() => Directory.GetFiles(Application.persistentDataPath, "savedgame-*.bin").SingleOrDefault();

		/// <summary>
		/// The profile in the cloud save, or the local one; an empty one while there is none.
		/// </summary>
		private static ProfileData Saved(bool cloud)
		{
			var data = new ProfileData(5);
			// A missing cloud file or a missing local key both leave the profile empty, not an
			// error.
			string text = cloud ? (CloudFile() == null ? null : File.ReadAllText(CloudFile())) : PlayerPrefs.GetString("profile", null);
			if (text != null)
			{
				// The cloud file and the local copy are decrypted with different keys.
				data.FromJSON(AES.Decrypt(text, cloud ? "YOUR_CLOUD_SAVE_ENCRYPTION_KEY" : "YOUR_PROFILE_ENCRYPTION_KEY"));
			}
			return data;
		}

		[Fact]
		public void ACloudProfileBehindIsJoinedAndReplaced()
		{
			Game.Round.Height = 70;
			Game.Profile.SubmitScore();
			// The cloud write happens later than SubmitScore, so the test waits for it and only
			// then copies the one-game file.
			Until(() => Saved(true).GamesPlayed == 1);
			byte[] behind = File.ReadAllBytes(CloudFile());
			Game.Round.Height = 20;
			Game.Profile.SubmitScore();
			Until(() => Saved(true).GamesPlayed == 2 && Saved(false).GamesPlayed == 2);
			// The file holding the one-game save is put back, so at restart the cloud is one game
			// behind the local copy.
			File.WriteAllBytes(CloudFile(), behind);

			Host.Reset();
			StartGame();
			Host.Wait(9);
			Until(() => Saved(true).GamesPlayed == 2);
			// The local copy has more games, so after the join its history (20 then 70) is written
			// back over the older cloud file.
			Assert.Equal(new[] { 20, 70, 0 }, Saved(true).ScoreHistory.Take(3));
		}
	}
}
