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
			StartGame();
			GameScene.CameraRig();
			Game.State = GameState.Running;
			Host.Frames(1);
			MessageKit<PlayerActionType>.addObserver(MessageType.PlayerAction, action =>
			{
				if (action != PlayerActionType.JumpEnd)
				{
					jumps.Add(action);
				}
			});
		}

		/// <summary>
		/// The jumps that a tap at the viewport point starts.
		/// </summary>
		private List<PlayerActionType> Tap(float x, float y)
		{
			jumps.Clear();
			Host.Execute(System.FormattableString.Invariant($"tap {x} {y}"));
			Host.Frames(3);
			return new List<PlayerActionType>(jumps);
		}

		[Fact]
		public void TapsJumpTowardTheirHalfBelowTheTopStripWhileThePlayIsOn()
		{
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.45f, 0.5f));
			Assert.Equal(new[] { PlayerActionType.JumpRightStart }, Tap(0.55f, 0.85f));
			Assert.Empty(Tap(0.25f, 0.95f));
			Game.State = GameState.Paused;
			Assert.Empty(Tap(0.25f, 0.5f));
		}

		[Fact]
		public void ExcludedAreasSwallowTapsOnlyWhileTheyAreOn()
		{
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.1f, 0.1f));
			Game.Input.ExcludeLeftArea = true;
			Assert.Empty(Tap(0.1f, 0.1f));
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.4f, 0.1f));
			Assert.Equal(new[] { PlayerActionType.JumpRightStart }, Tap(0.9f, 0.1f));
			Game.Input.ExcludeRightArea = true;
			Assert.Empty(Tap(0.9f, 0.1f));
			Game.Input.ExcludeLeftArea = false;
			Assert.Equal(new[] { PlayerActionType.JumpLeftStart }, Tap(0.1f, 0.1f));
			Assert.Empty(Tap(0.9f, 0.1f));
		}
	}
}
