/*
 * Raises PlayerDetectedListener with the game object of every collider entering this trigger,
 * without filtering by layer or tag; nothing happens when there are no subscribers.
 */
using UnityEngine;

[RequireComponent(typeof(Collider2D))]
public class PlayerDetector : MonoBehaviour
{
	public delegate void PlayerDetectedHandler(GameObject player);
	public event PlayerDetectedHandler PlayerDetectedListener;

	private void OnTriggerEnter2D(Collider2D collision)
	{
		if (PlayerDetectedListener != null)
		{
			PlayerDetectedListener(collision.gameObject);
		}
	}
}
