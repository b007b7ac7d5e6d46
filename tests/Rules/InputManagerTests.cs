/*
 * Sends taps through Host.Execute at viewport coordinates and records the PlayerAction messages
 * that follow, leaving out JumpEnd, so each Tap returns only the jump starts it caused. Begin
 * starts the game, can replace the viewport area, builds a camera rig, sets the state to Running
 * and runs a frame before any tap. The tests cover the two halves, the top strip, the paused
 * state, the excluded areas and unequal insets.
 */
using System.Collections.Generic;
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using Xunit;

namespace Tests
{
	public class InputManagerTests : Engine
	{
		private readonly List<PlayerActionType> jumps = new List<PlayerActionType>();

		public InputManagerTests()
		{
			// Each test instance subscribes its own list, and JumpEnd messages are filtered out
			// before they reach it.
			MessageKit<PlayerActionType>.addObserver(MessageType.PlayerAction, action =>
			{
				if (action != PlayerActionType.JumpEnd)
				{
					jumps.Add(action);
				}
			});
		}

		/// <summary>
		/// Starts the game with the scene's viewport area, or with area, and puts it in play.
		/// </summary>
		private static void Begin(InputManager.ViewportArea? area = null)
		{
			StartGame(() =>
			{
				if (area != null)
				{
					// The area is set in StartGame's setup action, so it is in place before play
					// begins.
					Game.Input.Set("viewportArea", area.Value);
				}
			});
			GameScene.CameraRig();
			Game.State = GameState.Running;
			Host.Frames(1);
		}

		/// <summary>
		/// The jumps that a tap at the viewport point starts.
		/// </summary>
		private List<PlayerActionType> Tap(float x, float y)
		{
			jumps.Clear();
			// Invariant formatting writes a point as the decimal separator in any culture, for
			// example "tap 0.45 0.5".
			Host.Execute(System.FormattableString.Invariant($"tap {x} {y}"));
			Host.Frames(3);
			// A copy is returned, so the next Tap's Clear does not empty an earlier result.
			return new List<PlayerActionType>(jumps);
		}

		[Fact]
		public void TapsJumpTowardTheirHalfBelowTheTopStripWhileThePlayIsOn()
		{
			Begin();
			// 0.45 falls left of the centre and 0.55 right. A y of 0.85 still jumps, while 0.95
			// lies in the top strip and starts nothing.
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.45f, 0.5f));
			Assert.Equal(new[] { PlayerActionType.JumpRightStart }, Tap(0.55f, 0.85f));
			Assert.Empty(Tap(0.25f, 0.95f));
			Game.State = GameState.Paused;
			// Once the state is Paused, a tap that jumped while running starts nothing.
			Assert.Empty(Tap(0.25f, 0.5f));
		}

		[Fact]
		public void ExcludedAreasSwallowTapsOnlyWhileTheyAreOn()
		{
			Begin();
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.1f, 0.1f));
			Game.Input.ExcludeLeftArea = true;
			// The excluded left area covers x 0.1 but not 0.4, which still jumps left.
			Assert.Empty(Tap(0.1f, 0.1f));
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.4f, 0.1f));
			Assert.Equal(new[] { PlayerActionType.JumpRightStart }, Tap(0.9f, 0.1f));
			Game.Input.ExcludeRightArea = true;
			Assert.Empty(Tap(0.9f, 0.1f));
			Game.Input.ExcludeLeftArea = false;
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.1f, 0.1f));
			// Each area's flag works on its own: clearing the left one leaves the right still
			// swallowing taps.
			Assert.Empty(Tap(0.9f, 0.1f));
		}

		[Fact]
		public void UnequalInsetsSplitTheAreaAtItsMiddle()
		{
			// With unequal insets the split moves off the screen centre: 0.1 falls outside the
			// area, 0.55 still jumps left and 0.65 jumps right.
			Begin(new InputManager.ViewportArea(0.2f, 0, 0.1f, 0));
			Assert.Empty(Tap(0.1f, 0.5f));
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.55f, 0.5f));
			Assert.Equal(new[] { PlayerActionType.JumpRightStart }, Tap(0.65f, 0.5f));
		}
	}
}
