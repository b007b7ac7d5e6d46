using CalviLin;
using Xunit;

namespace Tests
{
	public class GameControllerTests : Engine
	{
		/// <summary>
		/// A kill offers the revive only above height 50, after a jump, outside the tutorial and once a round;
		/// otherwise the round ends.
		/// </summary>
		[Theory]
		[InlineData(50f, true, false, false, GameState.Killed)]
		[InlineData(49.9f, true, false, false, GameState.Ended)]
		[InlineData(80f, false, false, false, GameState.Ended)]
		[InlineData(80f, true, true, false, GameState.Ended)]
		[InlineData(80f, true, false, true, GameState.Ended)]
		public void KillOffersTheReviveOnlyWhenItsConditionsHold(float height, bool jumped, bool tutorial, bool revived, GameState state)
		{
			PrepareRound();
			Game.Controller.KillPlayer();
			Assert.Equal(GameState.Prepared, Game.State);

			Game.Controller.StartGame();
			Game.Round.Height = height;
			if (jumped)
			{
				Game.Round.Jump();
			}
			Game.Round.Tutorial = tutorial;
			if (revived)
			{
				Game.Round.RevivePlayer();
			}
			Game.Controller.KillPlayer();
			Assert.Equal(state, Game.State);
		}
	}
}
