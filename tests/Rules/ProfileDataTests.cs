/*
 * These tests check that profile data survives a JSON round trip, including saves written when
 * there were fewer characters, and they check how Join merges a local profile with a cloud one.
 */
using Xunit;

namespace Tests
{
	public class ProfileDataTests
	{
		[Fact]
		public void JsonRoundTripKeepsEveryFieldAndGrowsShortArrays()
		{
			var saved = new ProfileData(3) { GamesPlayed = 4, BestScore = 120, BestHeight = 90, Flowers = 7, AllTimeFlowers = 30, YesterdayGameDate = "1/2/2024", SubsequentDaysPlayed = 2, AdsRemoved = true, TutorialPlayed = true };
			// Only index 2 is set here, but the grown array below expects index 0 to be true as
			// well, so a new profile starts with the first character available.
			saved.AvailableCharacters[2] = true;
			saved.AddScoreToHistory(50);
			saved.AddGamePlayedWithCharacter(1);

			var read = new ProfileData(3);
			read.FromJSON(saved.ToJSON());
			// The comparison is of the serialized text, so every field written by ToJSON is
			// covered, not just the ones asserted below.
			Assert.Equal(saved.ToJSON(), read.ToJSON());

			// A save from a version with fewer characters is grown to the current count, keeping its values.
			var newer = new ProfileData(5);
			newer.FromJSON(saved.ToJSON());
			// The save holds three entries per character array; FromJSON keeps those three and
			// pads to five with false or 0.
			Assert.Equal(new[] { true, false, true, false, false }, newer.AvailableCharacters);
			Assert.Equal(new[] { 0, 1, 0, 0, 0 }, newer.GamesPlayedWithCharacter);
			Assert.Equal(50, newer.ScoreHistory[0]);
		}

		[Fact]
		public void JoinTakesProgressFromTheCopyWithMoreGamesAndTheBestOfTheRest()
		{
			// The local profile has fewer games (2 against 5), so Join takes the game-count-driven
			// fields from the cloud copy: GamesPlayed, Flowers, ScoreHistory and
			// SubsequentDaysPlayed.
			var local = new ProfileData(3) { GamesPlayed = 2, Flowers = 10, BestScore = 300, AllTimeStars = 5, SubsequentDaysPlayed = 1, ItemBought = true };
			local.AddScoreToHistory(300);
			local.AddGamePlayedWithCharacter(0);
			local.AvailableCharacters[2] = true;
			var cloud = new ProfileData(3) { GamesPlayed = 5, Flowers = 3, BestScore = 200, AllTimeStars = 9, SubsequentDaysPlayed = 4, TutorialPlayed = true };
			cloud.AddScoreToHistory(200);
			cloud.AvailableCharacters[1] = true;
			cloud.AddGamePlayedWithCharacter(1);

			local.Join(cloud);
			Assert.Equal(5, local.GamesPlayed);
			Assert.Equal(3, local.Flowers);
			Assert.Equal(200, local.ScoreHistory[0]);
			Assert.Equal(4, local.SubsequentDaysPlayed);
			// Bests and all-time totals are not taken from one side; the larger of the two is
			// kept, so BestScore stays 300 from local and AllTimeStars becomes 9 from cloud.
			Assert.Equal(300, local.BestScore);
			Assert.Equal(9, local.AllTimeStars);
			Assert.Equal(new[] { 1, 1, 0 }, local.GamesPlayedWithCharacter);
			// Local owns 0 and 2 and cloud owns 0 and 1, so ownership is merged per character and
			// all three end up true.
			Assert.Equal(new[] { true, true, true }, local.AvailableCharacters);
			Assert.True(local.ItemBought && local.TutorialPlayed);
			// Join changes only the receiver; the argument keeps its own values.
			Assert.Equal(5, cloud.GamesPlayed);

			// The copy with fewer games played does not replace flowers or history.
			var behind = new ProfileData(3) { GamesPlayed = 1, Flowers = 99 };
			local.Join(behind);
			Assert.Equal(3, local.Flowers);
			Assert.Equal(5, local.GamesPlayed);
		}
	}
}
