using UnityEngine;

/// <summary>
/// Base of the player: holds its body, fetched in Awake so PlayerMovement can read it in Start,
/// and is told of each jump before PlayerMovement sets the jump velocity.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerBase : MonoBehaviour
{
	public Rigidbody2D Rigidbody2D { get; private set; }

	protected virtual void Awake()
	{
		Rigidbody2D = GetComponent<Rigidbody2D>();
	}

	/// <summary>
	/// A notification for sound and effects; the velocity is set by PlayerMovement right after.
	/// </summary>
	public virtual void Jump(Direction.Horizontal direction, Vector2 position, Surface.Type surface)
	{
	}
}
