using UnityEngine;
using CalviLin;
using Prime31.MessageKit;

[RequireComponent(typeof(BoxCollider2D))]
public class CameraWall : MonoBehaviour
{
	#region Variables

	public Direction.Horizontal direction;
	public Vector2 reactionVector;
	public float additionalHeight;
	public float colliderWidth;



	private BoxCollider2D coll2D;

	/// <summary>
	/// Left walls use -1 and right walls +1, so one script serves either side.
	/// </summary>
	private float directionMultiplier;

	#endregion


	#region Methods

	private void Awake ()
	{
		//get references
		coll2D = GetComponent<BoxCollider2D>();
		//init
		directionMultiplier = direction == Direction.Horizontal.Left ? -1f : 1f;
	}

	private void Start ()
	{
		//init
		OnCameraResized();
		//add observers
		MessageKit.addObserver
		(
			MessageType.CameraResized,
			OnCameraResized
		);
	}

	public void OnDestroy ()
	{
		//remove observers
		MessageKit.removeObserver
		(
			MessageType.CameraResized,
			OnCameraResized
		);
	}

	/// <summary>
	/// Handler for camera resize message
	/// </summary>
	private void OnCameraResized ()
	{
		//set transfrom
		float halfWidth = directionMultiplier * Game.Camera.Size.Width * 0.5f;
		transform.localPosition = transform.localPosition.SetX (halfWidth);
		//set collider
		coll2D.offset = new Vector2 (directionMultiplier * colliderWidth * 0.5f, 0f);
		// Taller than the view by additionalHeight so the wall covers the whole screen.
		coll2D.size = new Vector2 (colliderWidth, Game.Camera.Size.Height + additionalHeight);
	}

	/// <summary>
	/// Collision enter callback
	/// </summary>
	/// <param name="collision">Collision information</param>
	public void OnCollisionEnter2D (Collision2D collision)
	{
	}

	/// <summary>
	/// Trigger enter callback
	/// </summary>
	/// <param name="collision">Collision information</param>
	public void OnTriggerEnter2D (Collider2D collision)
	{
		ReactToHit (collision);
	}

	/// <summary>
	/// Trigger stay callback
	/// </summary>
	/// <param name="collision">Collision information</param>
	public void OnTriggerStay2D (Collider2D collision)
	{
		// Also reacting on stay pushes back a player that is still moving into the wall.
		ReactToHit (collision);
	}

	/// <summary>
	/// React to object entering the trigger
	/// </summary>
	/// <param name="collision">Collision information</param>
	private void ReactToHit (Collider2D collision)
	{
		//get hit object's Player reference and hit it back
		var player = collision.GetComponent<Player>();
		if (player == null)
			return;
		//get velocity
		Vector2 velocity = player.Rigidbody2D.velocity;
		Vector2 newVelocity = velocity;
		// A player already moving away from this wall is left alone, so it isn't pushed back
		// twice.
		if ((velocity.x * directionMultiplier) < 0f)
			return;
		//hit back
		newVelocity.x = -directionMultiplier * reactionVector.x;
		newVelocity.y = reactionVector.y;
		//change direction, if possible
		var changeable = collision.GetComponent<IDirectionChangeable>();
		if (changeable != null)
			changeable.ChangeDirection (Direction.Reflect(direction));
		//hit object
		player.HitBack (newVelocity);
	}

	#endregion
}
