/*
 * A trigger that fires on its first entry. It sends every child Bat along the shared targets path,
 * each after its own delay drawn from the delay range. It then plays the bats' flying sound at
 * this position and records the encounter on the round.
 */
using UnityEngine;
using CalviLin;

[RequireComponent(typeof(Collider2D))]
public class BatsGroup : MonoBehaviour
{
	#region Variables

	[SerializeField]
	private Transform[] targets;
	[SerializeField]
	private FloatRange delay = new FloatRange (0f, 0.8f);



	private bool ready;

	private Bat[] bats;
	
	private readonly int FLY_ANIMATION = Animator.StringToHash ("Fly");

	#endregion


	#region Methods

	private void Awake ()
	{
		ready = true;
		bats = GetComponentsInChildren <Bat>();
	}

	private void OnTriggerEnter2D (Collider2D collision)
	{
		// Only the first entry counts, because ready is never set back, so the group fires once.
		if (!ready)
			return;
		ready = false;
		//fly bats
		for (int i = 0; i < bats.Length; i++)
			bats[i].Fly (targets, delay.GetRandom());
		//play bat flying sound
		Game.Audio.PlayBatsFlying (transform.position);
		//set encountered bats
		Game.Round.EncounterBats();
	}

	private void OnDrawGizmos ()
	{
		Vector3 previous = transform.position;
		for (int i = 0; i < targets.Length; i++)
		{
			Gizmos.DrawLine (previous, targets[i].position);
			previous = targets[i].position;
		}
	}

	#endregion
}
