/*
 * Tests each Achievement subclass by setting its target through Set and calling Check. The
 * constructor puts a shared ProfileData into Game.Profile, so total and streak kinds read whatever
 * the tests write into it. Round kinds score the RoundReport they are given; the other kinds get a
 * default report and read the profile instead.
 */
using CalviLin;
using UnityEngine;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Each Achievement kind's Check: below its target a fraction (or 0), at it 100 and Completed.
	/// </summary>
	public class AchievementTests : Engine
	{
		/// <summary>
		/// One ProfileData per test instance; the tests below change its values directly.
		/// </summary>
		private readonly ProfileData data = new ProfileData(5);

		public AchievementTests()
		{
			// The profile is replaced only after StartGame, so Game.Profile exists and the data
			// set here is not overwritten by starting.
			StartGame();
			Game.Profile.Set("profileData", data);
		}

		private static T Make<T>(string field, int target) where T : Achievement
		{
			return new GameObject(typeof(T).Name).AddComponent<T>().Set(field, target);
		}

		private static void AssertCheck(Achievement achievement, float below, ProfileManager.RoundReport report = default)
		{
			// Compared to three decimals, so float results such as 0.99 match.
			Assert.Equal(below, achievement.Check(report), 3);
			Assert.False(achievement.Completed);
		}

		private static void AssertDone(Achievement achievement, ProfileManager.RoundReport report = default)
		{
			Assert.Equal(100, achievement.Check(report));
			Assert.True(achievement.Completed);
		}

		[Fact]
		public void RoundKindsAreAllOrNothingOnTheirOwnCount()
		{
			// Each count is exactly one below its kind's target: 2 of 3 flowers, 99 of 100 height,
			// 199 of 200 score, 9 of 10 stars.
			var report = new ProfileManager.RoundReport { flowers = 2, height = 99, score = 199, stars = 9 };
			Achievement[] kinds = { Make<RoundFlowersAchievement>("numFlowers", 3), Make<RoundHeightAchievement>("height", 100), Make<RoundPointsAchievement>("numPoints", 200), Make<RoundStarsAchievement>("numStars", 10) };
			foreach (Achievement kind in kinds)
			{
				AssertCheck(kind, 0, report);
			}
			// Each copy raises only its own kind's count to the target, showing that reaching it
			// exactly is enough.
			AssertDone(kinds[0], report with { flowers = 3 });
			AssertDone(kinds[1], report with { height = 100 });
			AssertDone(kinds[2], report with { score = 200 });
			AssertDone(kinds[3], report with { stars = 10 });
			// Check scores each report on its own, so a completed round kind still gives 0 for a
			// report below its target.
			Assert.Equal(0, kinds[3].Check(report));
		}

		[Fact]
		public void TotalKindsReportTheFractionOfTheirTarget()
		{
			Achievement bats = Make<BatsAchievement>("numBats", 10);
			Achievement played = Make<PlayedAsCharacterAchievement>("numGames", 4).Set("characterId", 1);
			Achievement flowers = Make<TotalFlowersAchievement>("numFlowers", 50);
			Achievement height = Make<TotalHeightAchievement>("height", 1000);
			Achievement stars = Make<TotalStarsAchievement>("numStars", 100);
			data.BatsEncountered = 4;
			data.AddGamePlayedWithCharacter(1);
			data.AllTimeFlowers = 10;
			data.AllTimeHeight = 250;
			data.AllTimeStars = 99;
			// Partial results are plain fractions, not percentages: 4/10 gives 0.4, 1/4 gives
			// 0.25, 10/50 gives 0.2, 250/1000 gives 0.25 and 99/100 gives 0.99. A finished kind
			// reports 100.
			AssertCheck(bats, 0.4f);
			AssertCheck(played, 0.25f);
			AssertCheck(flowers, 0.2f);
			AssertCheck(height, 0.25f);
			AssertCheck(stars, 0.99f);

			data.BatsEncountered = 10;
			for (int i = 0; i < 3; i++)
			{
				data.AddGamePlayedWithCharacter(1);
			}
			data.AllTimeFlowers = 50;
			// 1200 goes past the 1000 target, so overshooting also counts as done.
			data.AllTimeHeight = 1200;
			data.AllTimeStars = 100;
			foreach (Achievement kind in new[] { bats, played, flowers, height, stars })
			{
				AssertDone(kind);
			}
		}

		[Fact]
		public void StreakKindsNeedTheWholeStreak()
		{
			Achievement days = Make<SubsequentDaysPlayedAchievement>("days", 3);
			Achievement rounds = Make<SubsequentRoundsPointsAchievement>("numPoints", 50).Set("numGames", 3);
			data.SubsequentDaysPlayed = 2;
			foreach (int score in new[] { 40, 60, 80 })
			{
				data.AddScoreToHistory(score);
			}
			// Streaks give no partial credit. Two of three days gives 0, and the scores 40, 60 and
			// 80 give 0 because 40 is below 50.
			AssertCheck(days, 0);
			AssertCheck(rounds, 0);
			data.SubsequentDaysPlayed = 3;
			// After 50 is added, the last three scores are 60, 80 and 50, all at least 50.
			data.AddScoreToHistory(50);
			AssertDone(days);
			AssertDone(rounds);
		}
	}
}
