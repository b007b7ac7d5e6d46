/*
 * Tests LevelManager during a prepared round: levels are stacked end to start, new ones load as
 * the camera climbs, and the oldest is destroyed beyond the maximum. It also checks that every
 * flower position is filled when showEveryFlower is on, and that a round starting with one level
 * moves past it. HoldAbove pins the player high above a level so the camera follows upward, and
 * Until waits for the manager's lists to grow.
 */
using System.Collections.Generic;
using CalviLin;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace Tests
{
	public class LevelManagerTests : Engine
	{
		private static void AssertStacked(List<Level> levels)
		{
			for (int i = 1; i < levels.Count; i++)
			{
				// Stacking means each level's position equals the previous level's end marker.
				Assert.Equal(levels[i - 1].end.position, levels[i].transform.position);
			}
		}

		/// <summary>
		/// Starts the round with the player held still high above level, so the camera follows and levels load above.
		/// </summary>
		private static void HoldAbove(Level level)
		{
			Rigidbody2D player = Game.Player.Rigidbody2D;
			Game.Controller.StartGame();
			// The body is made kinematic with zero velocity after StartGame, so gravity leaves it
			// at the height set here.
			player.isKinematic = true;
			// 40 units above the level's end.
			player.position = new Vector2(0, level.end.position.y + 40);
			player.velocity = Vector2.zero;
		}

		[Fact]
		public void LevelsRegisterStackedAndTheOldestGoesBeyondTheMaximum()
		{
			PrepareRound();
			LevelManager manager = Game.Level;
			Assert.Equal(3, manager.Levels.Count);
			// History counts every level loaded, while Levels holds only those still present.
			Assert.Equal(3, manager.History.Count);
			Assert.Equal(Vector3.zero, manager.Levels[0].transform.position);
			AssertStacked(manager.Levels);
			Assert.Same(manager.Levels[0], manager.CurrentLevel);

			Level first = manager.Levels[0];
			HoldAbove(first);
			Until(() => manager.History.Count >= 5);
			Host.Wait(1);
			// After five loads only four levels remain, so the oldest was dropped once a fifth
			// arrived.
			Assert.Equal(4, manager.Levels.Count);
			Assert.DoesNotContain(first, manager.Levels);
			// Unity's bool conversion of an object gives false once it is destroyed, so this shows
			// the first level is gone, not just unlisted.
			Assert.False(first);
			AssertStacked(manager.Levels);
			// Each level has its own loaded scene beside the main one, so 4 levels give 5 scenes.
			Assert.Equal(1 + manager.Levels.Count, SceneManager.sceneCount);
		}

		[Fact]
		public void EveryFlowerPositionGetsAFlowerWhenAllAreShown()
		{
			PrepareRound(() => Game.Economy.Set("showEveryFlower", true));
			// The flowers are placed under the positions' node, beside the positions.
			int positions = 0, flowers = 0;
			foreach (Level level in Game.Level.Levels)
			{
				for (int i = 0; i < level.flowerPositions.childCount; i++)
				{
					// A child without a Flower is a position, and a child with one is a placed
					// flower.
					if (level.flowerPositions.GetChild(i).GetComponent<Flower>() == null)
					{
						positions++;
					}
					else
					{
						flowers++;
					}
				}
			}
			Assert.Equal(positions, flowers);
			// The round's FlowersShowed count matches the flowers actually placed.
			Assert.Equal(flowers, Game.Round.FlowersShowed);
		}

		[Fact]
		public void ASingleStartLevelIsClimbedPast()
		{
			PrepareRound(() => Game.Level.Set("startLevels", 1));
			// With startLevels at 1, the round begins with exactly one level.
			Level first = Assert.Single(Game.Level.Levels);
			HoldAbove(first);
			Until(() => Game.Level.Levels.Count > 1);
			Host.Wait(1);
			// The one start level is climbed past: CurrentLevel moves on to a newly loaded level.
			Assert.NotSame(first, Game.Level.CurrentLevel);
		}
	}
}
