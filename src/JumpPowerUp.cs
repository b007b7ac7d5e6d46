using System.Collections.Generic;
using CalviLin;
using UnityEngine;

/// <summary>
/// The power jump: once Active, the player's next jump becomes a flight straight up of about
/// height units (EconomyManager's expectedPowerJumpHeight) through the ledges, with the power-jump
/// wind, after which it is inactive again.
/// </summary>
[RequireComponent(typeof(Rigidbody2D), typeof(PlayerMovement))]
public class JumpPowerUp : MonoBehaviour
{
	[SerializeField]
	private float height = 350;
	[SerializeField]
	private float speed = 30;
	/// <summary>
	/// The last stretch of the flight, over which it slows down to minSpeed.
	/// </summary>
	[SerializeField]
	private float brakeDistance = 30;
	[SerializeField]
	private float minSpeed = 5;
	[SerializeField]
	private float windFadeIn = 0.5f;
	[SerializeField]
	private float windFadeOut = 1f;

	private bool active;
	private Rigidbody2D rb2D;
	private PlayerMovement movement;
	/// <summary>
	/// The player's own solid colliders, off during the flight so it passes the ledges above.
	/// </summary>
	private List<Collider2D> solidColliders;
	/// <summary>
	/// Flight goal as a true height, so a shift of the levels during the flight does not matter.
	/// </summary>
	private float targetHeight;

	public bool Flying { get; private set; }

	/// <summary>
	/// Turning it off during a flight ends the flight at once.
	/// </summary>
	public bool Active
	{
		get { return active; }
		set
		{
			active = value;

			if (!active && Flying)
			{
				Land();
			}
		}
	}

	private float TrueHeight => rb2D.position.y + Game.Level.Positioner.MovedAmount;

	private void Awake()
	{
		rb2D = GetComponent<Rigidbody2D>();
		movement = GetComponent<PlayerMovement>();
		solidColliders = new List<Collider2D>();

		foreach (Collider2D coll2D in GetComponents<Collider2D>())
		{
			if (!coll2D.isTrigger)
			{
				solidColliders.Add(coll2D);
			}
		}
	}

	/// <summary>
	/// Called on each jump; only a prepared power jump of an enabled power-up, not yet flying, takes off.
	/// </summary>
	public void TakeOff()
	{
		if (!enabled || !active || Flying)
		{
			return;
		}

		Flying = true;
		targetHeight = TrueHeight + height;
		SetSolid(false);

		Game.Audio.PlayPowerJumpWind(windFadeIn);
	}

	/// <summary>
	/// Holds the upward speed each step, overriding the jump's velocity and gravity, slowing down
	/// over the last brakeDistance.
	/// </summary>
	private void FixedUpdate()
	{
		if (!Flying)
		{
			return;
		}

		float remaining = targetHeight - TrueHeight;

		if (remaining <= 0)
		{
			Active = false;
			return;
		}

		rb2D.velocity = new Vector2(0, Mathf.Max(minSpeed, speed * Mathf.Min(1, remaining / brakeDistance)));

		// Renewed each step, as the take-off jump sets its own timers after TakeOff: jumps wait,
		// buffered, until the flight ends.
		movement.DeactivateInput(2 * Time.fixedDeltaTime);
	}

	private void Land()
	{
		Flying = false;
		SetSolid(true);

		Game.Audio.StopPowerJumpWind(windFadeOut);
	}

	private void SetSolid(bool solid)
	{
		for (int i = 0; i < solidColliders.Count; i++)
		{
			solidColliders[i].enabled = solid;
		}
	}
}
