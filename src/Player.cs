using CalviLin;
using Prime31.MessageKit;
using UnityEngine;

/// <summary>
/// The player character: hands input to PlayerMovement, starts the round with its first jump,
/// feeds the round's height and answers the floor, the camera walls and the kill zone. It is made
/// once and reused on restarts.
/// </summary>
[RequireComponent(typeof(PlayerMovement), typeof(PlayerSound), typeof(JumpPowerUp))]
public class Player : PlayerBase, IKillable, IStandable
{
	/// <summary>
	/// The collector's collider, which the particles of collected stars react to.
	/// </summary>
	public Collider2D particlesCollector;

	private PlayerMovement movement;
	private PlayerSound sound;
	private Vector2 startPosition;

	/// <summary>
	/// The levels' total shift at the last jump, so the revive position follows later shifts.
	/// </summary>
	private float shiftAtJump;

	public StarMagnet Magnet { get; private set; }

	public JumpPowerUp JumpPowerUp { get; private set; }

	/// <summary>
	/// How far the levels were shifted down so far; added back to positions to get true heights.
	/// </summary>
	private float Shift => Game.Level.Positioner.MovedAmount;

	/// <summary>
	/// The last jump position, moved down by any shift since that jump.
	/// </summary>
	private Vector2 RevivePosition => ((Vector2)movement.LastJumpPosition).AddY(shiftAtJump - Shift);

	protected override void Awake()
	{
		base.Awake();

		// Registered at once, so the game controller reuses this player on a restart.
		Game.Player = this;

		movement = GetComponent<PlayerMovement>();
		sound = GetComponent<PlayerSound>();
		Magnet = GetComponentInChildren<StarMagnet>();
		JumpPowerUp = GetComponent<JumpPowerUp>();

		// Where it was created is where every round starts.
		startPosition = transform.position;

		MessageKit.addObserver(MessageType.PrepareGame, PrepareGameHandler);
		MessageKit<PlayerActionType>.addObserver(MessageType.PlayerAction, movement.PlayerActionHandler);
		MessageKit<GameState>.addObserver(MessageType.GameStateChanged, GameStateChangedHandler);
	}

	private void OnDestroy()
	{
		MessageKit.removeObserver(MessageType.PrepareGame, PrepareGameHandler);
		MessageKit<PlayerActionType>.removeObserver(MessageType.PlayerAction, movement.PlayerActionHandler);
		MessageKit<GameState>.removeObserver(MessageType.GameStateChanged, GameStateChangedHandler);
	}

	/// <summary>
	/// Round.Height keeps the highest point reached this round, counted from the start.
	/// </summary>
	private void FixedUpdate()
	{
		if (Game.State != GameState.Running)
		{
			return;
		}

		// A level loaded above waits to be let in, and nothing else lets it in during play.
		Game.Level.CanActivateLevel();

		float height = Rigidbody2D.position.y + Shift - startPosition.y;

		if (height > Game.Round.Height)
		{
			Game.Round.Height = height;
		}
	}

	private void PrepareGameHandler()
	{
		gameObject.SetActive(true);

		JumpPowerUp.Active = false;
		Magnet.Active = false;

		PlaceAt(startPosition);
		shiftAtJump = 0;

		movement.Reset();
		movement.Active = true;
	}

	private void GameStateChangedHandler(GameState gameState)
	{
		bool playing = gameState == GameState.Prepared || gameState == GameState.Running;

		movement.Active = playing;
		sound.Active = playing;
	}

	public override void Jump(Direction.Horizontal direction, Vector2 position, Surface.Type surface)
	{
		// The first jump of a prepared round starts it.
		if (Game.State == GameState.Prepared)
		{
			Game.Controller.StartGame();
		}

		sound.PlayJumpSound(surface);
		ShowJumpIndicator(position, surface);

		shiftAtJump = Shift;

		// A prepared power jump takes off with this jump.
		JumpPowerUp.TakeOff();
	}

	private void ShowJumpIndicator(Vector2 position, Surface.Type surface)
	{
		JumpIndicator indicator = Game.Factory.JumpIndicatorPool.Obtain();

		indicator.Show(position, surface == Surface.Type.Ice ? Game.Colors.JumpIndicatorIce : Game.Colors.JumpIndicatorRock);
	}

	/// <summary>
	/// Takes the velocity a camera wall pushes it back with.
	/// </summary>
	public void HitBack(Vector2 velocity)
	{
		Rigidbody2D.velocity = velocity;
	}

	/// <summary>
	/// The next jump becomes a power jump.
	/// </summary>
	public void PreparePowerJump()
	{
		JumpPowerUp.Active = true;
	}

	/// <summary>
	/// Stops the body and holds the player, still and out of the physics, where it will come back.
	/// </summary>
	public void ShowRevivePosition()
	{
		PlaceAt(RevivePosition);
		Rigidbody2D.simulated = false;
	}

	public void Revive()
	{
		PlaceAt(RevivePosition);
		movement.Active = true;
	}

	public void Hide()
	{
		JumpPowerUp.Active = false;
		Stop();
		gameObject.SetActive(false);
	}

	public void Kill(MonoBehaviour killer)
	{
		Game.Controller.KillPlayer();
	}

	public void StandOn(GameObject floor)
	{
		MessageKit.post(MessageType.PlayerOnTheFloor);
	}

	public void StandStopped(GameObject floor)
	{
		MessageKit.post(MessageType.PlayerLeftTheFloor);
	}

	/// <summary>
	/// Puts the body at the position, still, and back in the physics.
	/// </summary>
	private void PlaceAt(Vector2 position)
	{
		transform.position = new Vector3(position.x, position.y, transform.position.z);
		Rigidbody2D.position = position;
		Stop();
		Rigidbody2D.simulated = true;
	}

	private void Stop()
	{
		Rigidbody2D.velocity = Vector2.zero;
		Rigidbody2D.angularVelocity = 0;
	}
}
