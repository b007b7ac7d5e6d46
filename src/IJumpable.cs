using UnityEngine;

/// <summary>
/// A surface told when something jumps off it.
/// </summary>
public interface IJumpable
{
	void OnJumped(GameObject jumper, Vector2 jumpPosition, Vector2 jumpVelocity);
}
