/*
 * A rock that breaks apart when jumped on. Its child rigidbodies are pushed away from the jump
 * point, the outer collider is turned off, and after five seconds the pieces are hidden. When the
 * player is revived, a broken rock is put back as kinematic bodies at the positions and rotations
 * saved just before the break, with its collider on again.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using Prime31.MessageKit;
using CalviLin;

[RequireComponent(typeof(PolygonCollider2D))]
public class FallingRocks : Rock, IJumpable
{
	private Rigidbody2D[] rocks;
	private Collider2D coll2D;
	private Vector2[] rockStartingPositions;
	private float[] rockStartingRotations;
	private Coroutine disableCoroutine;
	private bool destroyed;

	[HideInInspector]
	public bool lightColor = true;

	private void Awake ()
	{
		coll2D = GetComponent<Collider2D>();
		rocks = GetComponentsInChildren<Rigidbody2D>();
		rockStartingPositions = new Vector2[rocks.Length];
		rockStartingRotations = new float[rocks.Length];
		
		MessageKit.addObserver (MessageType.PlayerRevived, PlayerRevivedHandler);
	}

	private void OnDestroy ()
	{
		MessageKit.removeObserver (MessageType.PlayerRevived, PlayerRevivedHandler);
	}

	private void PlayerRevivedHandler ()
	{
		if (!destroyed)
			return;
		coll2D.enabled = true;
		//stop coroutine disabling rocks
		if (disableCoroutine != null)
		{
			// Stopping the coroutine keeps a pending hide from deactivating the restored rocks.
			StopCoroutine (disableCoroutine);
			disableCoroutine = null;
		}
		//set rocks into starting positions and rotations
		for (int i = 0; i < rocks.Length; i++)
		{
			//activate gameobject
			rocks[i].gameObject.SetActive (true);
			//simulate
			rocks[i].simulated = true;
			//set to kinematic
			rocks[i].isKinematic = true;
			//set position
			rocks[i].position = rockStartingPositions[i];
			//set rotation
			rocks[i].rotation = rockStartingRotations[i];
			//set velocity to zero
			rocks[i].velocity = Vector2.zero;
			rocks[i].angularVelocity = 0f;
		}
	}

	public void OnJumped (GameObject jumper, Vector2 jumpPosition, Vector2 jumpVelocity)
	{
		//save starting points
		for (int i = 0; i < rocks.Length; i++)
		{
			// These poses, saved at break time, are what PlayerRevivedHandler restores.
			rockStartingPositions[i] = rocks[i].position;
			rockStartingRotations[i] = rocks[i].rotation;
		}
		//calculate force to each debris
		Vector2 direction = jumpVelocity.normalized;
		for (int i = 0; i < rocks.Length; i++)
		{
			//calculate force
			Vector2 delta = rocks[i].position - jumpPosition;
			// A piece gets a push of 3 plus GetRandomPolar(0, 3) if it lies behind the jump's
			// horizontal direction and is either low or within about 0.71 of the jump point; any
			// other piece gets 1 plus GetRandomPolar(0, 1). With jumpVelocity (4, 5) and delta
			// (-1, 0), -1 times -4 is 4 > 0 and delta.y < 0.5, so the base push is (-3, 0).
			Vector2 force = (delta.x * -jumpVelocity.x) > 0f && (delta.y < 0.5f || delta.sqrMagnitude < 0.5f) ? delta.normalized * 3f + VectorUtils.GetRandomPolar(0f, 3f) : delta.normalized * 1f + VectorUtils.GetRandomPolar(0f, 1f);
			// Any upward part is dropped, so this impulse never lifts a piece.
			if (force.y > 0f)
				force.y = 0f;
			//set as not kinematic
			rocks[i].isKinematic = false;
			//simulate
			rocks[i].simulated = true;
			//add force
			rocks[i].AddForceAtPosition (force, rocks[i].position + VectorUtils.GetRandomPolar(0f, 1f), ForceMode2D.Impulse);
		}
		//disable collider
		coll2D.enabled = false;
		destroyed = true;
		//disable rocks
		disableCoroutine = StartCoroutine (DisableRocksDelayed (5f));
		//play sound
		Game.Audio.PlayFallingRocks();
	}

	private System.Collections.IEnumerator DisableRocksDelayed (float delay)
	{
		yield return new WaitForSeconds (delay);
		for (int i = 0; i < rocks.Length; i++)
		{
			//reset velocity and disable simulation
			rocks[i].velocity = Vector2.zero;
			rocks[i].simulated = false;
			//disable gameobject
			rocks[i].gameObject.SetActive (false);
		}
	}
}
