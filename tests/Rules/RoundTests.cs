/*
 * These tests check how a round counts what the player collects and does, how the PrepareGame
 * message resets all of it, and when height changes are announced.
 */
using Prime31.MessageKit;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class RoundTests : Engine
	{
		private readonly Round round;

		public RoundTests()
		{
			round = new GameObject("round").AddComponent<Round>();
		}

		[Fact]
		public void NegativeStarsAreIgnoredAndPrepareGameClearsTheCounters()
		{
			Host.Frames(1);
			round.CollectStars(3);
			// A negative count is dropped, so the total stays at 3.
			round.CollectStars(-2);
			round.CollectFlower();
			round.CollectFlower();
			round.ShowFlower();
			round.Jump();
			round.EncounterBats();
			round.UsePowerJump();
			round.UseMagnet();
			round.RevivePlayer();
			round.Tutorial = true;
			round.Height = 40;
			Assert.Equal(3, round.StarsCollected);

			MessageKit.post(MessageType.PrepareGame);
			// FlowersShowed and BatsEncountered are cast to int only so they fit in one tuple with
			// the other counters.
			Assert.Equal((0, 0, 0, 0, 0, 0), (round.StarsCollected, round.FlowersCollected, (int)round.FlowersShowed, round.NumJumps, (int)round.BatsEncountered, round.HeightRounded));
			// Every flag set above, including Tutorial, is cleared by the same message.
			Assert.False(round.PowerJumpUsed || round.MagnetUsed || round.PlayerRevived || round.Tutorial);
		}

		[Fact]
		public void HeightIsFlooredAndAChangeIsPostedOnlyForANewWholeNumber()
		{
			int posted = 0;
			MessageKit.addObserver(MessageType.RoundChanged, () => posted++);
			round.Height = 12.9f;
			// Height is floored, not rounded: 12.9 gives 12.
			Assert.Equal(12, round.HeightRounded);
			Assert.Equal(1, posted);
			round.Height = 12.2f;
			Assert.Equal(12.2f, round.Height);
			// At 12.2 the raw value is kept, but the floor is still 12, so nothing is posted.
			Assert.Equal(1, posted);
			round.Height = 13f;
			Assert.Equal(13, round.HeightRounded);
			Assert.Equal(2, posted);
		}
	}
}
