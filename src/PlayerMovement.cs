/*
 * Turns jump input into physics jumps. PlayerActionHandler jumps at once when nextActionTime has
 * passed, or buffers one jump once nextInputTime has passed, and LateUpdate fires that buffered
 * jump when the action delay ends. Jump probes for ice and then rock, tells the surface and the
 * player, sets the velocity and restarts the timers. FixedUpdate sets gravity from the vertical
 * velocity and from a multiplier that an early JumpEnd switches to the short-jump value.
 */
using CalviLin;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public class PlayerMovement : MonoBehaviour
{
	public LayerMask rockLayer;
	public LayerMask iceLayer;

	public Vector2 jumpPosition = new Vector2(0, 0);
	public float jumpPositionRadius = 0.1f;
    public Vector2 jumpVelocity;
    /// <summary>
    /// These are in seconds: delay is the gap before another jump, nextInputDelay the gap before a
    /// jump can be buffered, and longJumpDelay the window in which a release still shortens the
    /// jump.
    /// </summary>
    public float delay = 0.1f;
    public float nextInputDelay = 0;
    public float fallGravityMultiplier = 1.5f;
    public float shortJumpGravityMultiplier = 1.5f;
    public float longJumpGravityMultiplier = 1;
    public float longJumpDelay = 0.1f;

    private Rigidbody2D rb2D;
    private float longJumpTime;

	public Vector3 LastJumpPosition { get; private set; }

	private float nextActionTime;
    private float nextInputTime;
	private float baseGravityScale;
    private float jumpGravityMultiplier;

	private PlayerBase player;
	public bool Active { get; set; }

	/// <summary>
	/// Only one jump is buffered, so a later press overwrites its direction; if the button is
	/// released before the jump fires, it fires as a short jump.
	/// </summary>
	private bool nextJumpPresent;
	private Direction.Horizontal nextJumpDirection;
	private bool nextJumpEnded;

	private Collider2D[] tempCollider2Ds = null;

	private void Awake()
	{
		player = GetComponent<PlayerBase>();
	}

	private void Start()
	{
		tempCollider2Ds = new Collider2D[10];

		rb2D = player.Rigidbody2D;
        baseGravityScale = rb2D.gravityScale;
        jumpGravityMultiplier = longJumpGravityMultiplier;
    }

	public void Reset()
	{
		LastJumpPosition = new Vector3(0, -100, 0);
	}

	private void LateUpdate()
	{
		if (nextJumpPresent == false)
		{
			return;
		}

		if (Time.time >= nextActionTime)
		{
			nextJumpPresent = false;
			Jump(nextJumpDirection, nextJumpEnded);
		}
	}

	private void FixedUpdate()
	{
        if (Active == false)
        {
            return;
        }

		// Falling uses the fall multiplier; any other motion uses the multiplier chosen by the
		// last jump. For example, base 2 with fall multiplier 1.5 gives 3 while descending.
		rb2D.gravityScale = rb2D.velocity.y < 0 ?
            baseGravityScale * fallGravityMultiplier :
            baseGravityScale * jumpGravityMultiplier;
	}

	public void PlayerActionHandler(PlayerActionType playerActionType)
	{
		if (Active == false)
		{
			return;
		}

		if (playerActionType == PlayerActionType.JumpEnd)
		{
			EndJump();
		}

		if (Time.time >= nextActionTime)
		{
			//allow player to jump
			switch (playerActionType)
			{
				case PlayerActionType.JumpLeftStart:
					//jump to left
					Jump(Direction.Horizontal.Left);
					break;
				case PlayerActionType.JumpRightStart:
					//jump to right
					Jump(Direction.Horizontal.Right);
					break;
			}
		}
		else if (Time.time >= nextInputTime)
		{
			//player can only register next jump
			switch (playerActionType)
			{
				// Inside the action delay but past the input delay, a press is stored instead of
				// dropped.
				case PlayerActionType.JumpLeftStart:
					//jump to left
					RegisterNextJump(Direction.Horizontal.Left);
					break;
				case PlayerActionType.JumpRightStart:
					//jump to right
					RegisterNextJump(Direction.Horizontal.Right);
					break;
			}
		}
	}

	private void Jump(Direction.Horizontal direction, bool shortJump = false)
	{
		nextJumpPresent = false;

		Surface.Type surface;

		var jumpVelocity = this.jumpVelocity;
        var currentJumpPosition = (Vector2) transform.position + jumpPosition;

		jumpVelocity = DirectVelocity(direction, jumpVelocity);

		// Ice is checked first, so where both layers overlap the jump counts as an ice jump. Ice
		// keeps 60% of the velocity, e.g. (3, 8) becomes (1.8, 4.8).
		var iceCollider = GetIce(currentJumpPosition);

		if (iceCollider != null)
		{
			surface = Surface.Type.Ice;
			jumpVelocity *= 0.60f;
			InformSurface(iceCollider.gameObject, currentJumpPosition, jumpVelocity);
		}
		else
		{
			var rockCollider = GetRock(currentJumpPosition);

			if (rockCollider != null)
			{
				surface = Surface.Type.Rock;
				InformSurface(rockCollider.gameObject, currentJumpPosition, jumpVelocity);
			}
			else
			{
				// With no surface under the probe, nothing changes: the velocity, the round jump
				// count and the timers stay as they were, so the next press can try again at once.
				return;
			}
		}

		player.Jump(direction, currentJumpPosition, surface);

		rb2D.velocity = jumpVelocity;

		jumpGravityMultiplier = shortJump ? shortJumpGravityMultiplier : longJumpGravityMultiplier;

        LastJumpPosition = transform.position;
        Game.Round.Jump();
		UpdateTimers();
	}

	public void DeactivateInput(float duration)
	{
		// Blocks direct jumps for duration seconds but allows buffering immediately, so a press
		// during the pause fires when the pause ends.
		nextActionTime = Time.time + duration;
		nextInputTime = Time.time;
        longJumpTime = Time.time + longJumpDelay;
    }

	private void UpdateTimers()
	{
		nextActionTime = Time.time + this.delay;
        nextInputTime = Time.time + this.nextInputDelay;
        longJumpTime = Time.time + longJumpDelay;
	}

	private void RegisterNextJump(Direction.Horizontal direction)
	{
		nextJumpPresent = true;
		nextJumpEnded = false;
		nextJumpDirection = direction;
	}

	private void EndJump()
	{
		nextJumpEnded = true;

		// After the long-jump window a release no longer changes gravity; with longJumpDelay 0.1,
		// a release 0.2 s after takeoff keeps the long jump.
		if(Time.time > longJumpTime)
		{
			return;
		}

		jumpGravityMultiplier = shortJumpGravityMultiplier;
	}

	private void InformSurface(GameObject jumpedSurface, Vector2 jumpPosition, Vector2 jumpVelocity)
	{
		var jumpable = jumpedSurface.GetComponent<IJumpable>();

		if (jumpable == null)
		{
			return;
		}

		jumpable.OnJumped(gameObject, jumpPosition, jumpVelocity);
	}

	private Vector2 DirectVelocity(Direction.Horizontal direction, Vector2 velocity)
	{
		if (direction == Direction.Horizontal.Left)
		{
			return velocity.ReflectX();
		}
		else
		{
			return velocity;
		}
	}

	private Collider2D GetRock(Vector2 position)
	{
		// GetRock and GetIce share tempCollider2Ds and use only the first hit.
		if (Physics2D.OverlapCircleNonAlloc
           (
               position,
               jumpPositionRadius,
               tempCollider2Ds,
               rockLayer) > 0)
		{
			return tempCollider2Ds[0];
		}
		else
		{
            return null;
		}
	}

	private Collider2D GetIce(Vector2 position)
	{
		if (Physics2D.OverlapCircleNonAlloc
           (
			    position,
				jumpPositionRadius,
				tempCollider2Ds,
				iceLayer) > 0)
        {
			return tempCollider2Ds[0];
        }
		else
        {
			return null;
		}
	}

    public void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position + (Vector3)jumpPosition, jumpPositionRadius);
	}

    public void OnDrawGizmos()
    {
        Gizmos.color = Color.red; 
        Gizmos.DrawSphere(transform.position + (Vector3)jumpPosition, 0.05f);
    }
}
