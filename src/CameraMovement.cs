using UnityEngine;
using CalviLin;
using Prime31.MessageKit;
using Prime31.StateKit;

[RequireComponent(typeof(Rigidbody2D))]
public class CameraMovement : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Difference on y axis between the player and bottom of the camera
	/// </summary>
	public float distanceFromBottom;
	/// <summary>
	/// Speed of lerp
	/// </summary>
	public float lerpSpeed;
	/// <summary>
	/// Multiplier of lerp
	/// </summary>
	public float lerpMultiplier = 1f;
	/// <summary>
	/// True if horizontal position is locked
	/// </summary>
	public bool blockHorizontal = true;
	/// <summary>
	/// True if camera can't move downwards
	/// </summary>
	public bool onlyUpward = true;



	/// <summary>
	/// Rigidbody2D component of the camera
	/// </summary>
	private Rigidbody2D rb2D;
	/// <summary>
	/// Player's Rigidbody2D reference
	/// </summary>
	private Rigidbody2D target;


	/// <summary>
	/// True if camera follows players
	/// </summary>
	private bool active;

	
	/// <summary>
	/// StateMachine
	/// </summary>
	private SKStateMachine<CameraMovement> stateMachine;



	/// <summary>
	/// Half height of the camera
	/// </summary>
	private float halfHeight;
	
	#endregion


	#region Properties

	/// <summary>
	/// Switches state only on a real change, so the state machine is not restarted needlessly.
	/// </summary>
	public bool Active { 
		get
		{
			return active;
		}
		set
		{
			if (active == value)
				return;
			active = value;
			if (active)
				stateMachine.changeState<FollowTargetsState>();
			else
				stateMachine.changeState<StationaryState>();
		}
	}

	#endregion


	#region Methods

	#region Unity

	private void Awake ()
	{
		//get references
		rb2D = GetComponent<Rigidbody2D>();
		//init
		stateMachine = new SKStateMachine<CameraMovement>(this, new StationaryState());
		stateMachine.addState(new FollowTargetsState());
	}

	private void Start ()
	{
		//init
		OnCameraResized();
		// The state is only read once Game is set up; otherwise the camera waits for the message.
		if (Game.Initialized)
			OnGameStateChanged(Game.State);
		//add observers
		MessageKit.addObserver
		(
			MessageType.CameraResized,
			OnCameraResized
		);
		MessageKit<GameState>.addObserver
		(
			MessageType.GameStateChanged,
			OnGameStateChanged
		);
	}

	/// <summary>
	/// Runs in FixedUpdate because it moves a Rigidbody2D position.
	/// </summary>
	private void FixedUpdate ()
	{
		//update state machine
		stateMachine.update (Time.fixedDeltaTime);
	}

	public void OnDestroy ()
	{
		//remove observers
		MessageKit.removeObserver
		(
			MessageType.CameraResized,
			OnCameraResized
		);
		MessageKit<GameState>.removeObserver
		(
			MessageType.GameStateChanged,
			OnGameStateChanged
		);
	}

	#endregion



	/// <summary>
	/// Handler for CameraResized message
	/// </summary>
	private void OnCameraResized ()
	{
		// Cached for FollowTargetsState so it doesn't read the camera size each step.
		halfHeight = Game.Camera.Size.Height * 0.5f;
	}

	/// <summary>
	/// Handler for GameStateChanged message
	/// </summary>
	/// <param name="gameState">Current game state</param>
	private void OnGameStateChanged (GameState gameState)
	{
		bool following = gameState == GameState.Running || gameState == GameState.Prepared;
		if (following)
			target = Game.Player.Rigidbody2D;
		// A new round starts with the camera back on the player, which a restart puts below it.
		if (gameState == GameState.Prepared)
			rb2D.position = new Vector2(rb2D.position.x, target.position.y - distanceFromBottom + halfHeight);
		Active = following;
	}

	#endregion
	

	#region States

	/// <summary>
	/// Represents camera following players state
	/// </summary>
	private class FollowTargetsState : SKState <CameraMovement>
	{
		public override void update(float deltaTime)
		{
			//get position
			Vector2 position = _context.target.position;
			//set distance from bottom
			position.y = position.y - _context.distanceFromBottom + _context.halfHeight;
			//set rest according to inspector settings
			if (_context.blockHorizontal)
				position.x = _context.rb2D.position.x;
			if (_context.onlyUpward)
				position.y = Mathf.Max (position.y, _context.rb2D.position.y);
			//set next position
			_context.rb2D.position = Vector2.Lerp (_context.rb2D.position, position, deltaTime * _context.lerpSpeed * _context.lerpMultiplier);
		}
	}

	/// <summary>
	/// Represents stationary camera state
	/// </summary>
	private class StationaryState : SKState <CameraMovement>
	{
		public override void update(float deltaTime)
		{
		}
	}

	#endregion
}
