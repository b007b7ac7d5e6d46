using CalviLin;
using UnityEngine;

/// <summary>
/// Plays by itself, for tuning: while Active in a prepared or running round it jumps at a steady
/// pace through playerMovement, turning round when a camera wall pushes it back.
/// </summary>
public class PlayerBot : MonoBehaviour, IDirectionChangeable
{
	public PlayerMovement playerMovement;
	/// <summary>
	/// Seconds between jump attempts; an attempt with no ledge under the player does nothing.
	/// </summary>
	public float jumpInterval = 0.5f;

	private Direction.Horizontal direction = Direction.Horizontal.Right;
	private float nextJumpTime;

	public bool Active { get; set; }

	private void Update()
	{
		if (!Active || Time.time < nextJumpTime)
		{
			return;
		}

		if (Game.State != GameState.Prepared && Game.State != GameState.Running)
		{
			return;
		}

		nextJumpTime = Time.time + jumpInterval;

		// Never released, so every jump is a long one.
		playerMovement.PlayerActionHandler(direction == Direction.Horizontal.Left ?
			PlayerActionType.JumpLeftStart :
			PlayerActionType.JumpRightStart);
	}

	public void ChangeDirection(Direction.Horizontal direction)
	{
		this.direction = direction;
	}
}
