using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;


[RequireComponent(typeof(Animator))]
/// <summary>
/// Represents bat behaviour
/// </summary>
public class Bat : MonoBehaviour
{
	/// <summary>
	/// The hash is cached once and shared by every bat.
	/// </summary>
	private static readonly int FLY_ANIMATION = Animator.StringToHash("Fly");


	#region Variables

	/// <summary>
	/// Animator component of the bat
	/// </summary>
	private Animator animator;

	#endregion


	#region Methods

	/// <summary>
	/// Each call starts its own coroutine, so calling twice runs two paths at once.
	/// </summary>
	public void Fly (Transform[] targets, float delay)
	{
		StartCoroutine(FlyDelayed(targets, delay));
	}

	/// <summary>
	/// Starts out of the Fly animation so the bat sits still until Fly is called.
	/// </summary>
	private void Awake ()
	{
		//get references
		animator = GetComponent <Animator>();
		//init
		animator.SetBool (FLY_ANIMATION, false);
	}

	private IEnumerator FlyDelayed (Transform[] targets, float delay)
	{
		//wait until delay passes
		yield return new WaitForSeconds (delay);
		//get flyig direction
		if (transform.position.x > targets[0].position.x)
			transform.localScale = transform.localScale.ReflectX();
		//get flying duration
		float distance = 0f;
		Vector3 currentPosition = transform.position;
		Vector3[] positions = new Vector3[targets.Length];
		for (int i = 0; i < targets.Length; i++)
		{
			positions[i] = targets[i].position;
			// Adds up the length of each leg of the path, starting from the bat's own position.
			distance += Vector2.Distance (targets[i].position, currentPosition);
			currentPosition = targets[i].position;
		}
		//fly according to path
		transform.DOPath (positions, 0.12f * distance, PathType.CatmullRom, PathMode.Sidescroller2D)
			.SetEase (Ease.InSine)
			.OnComplete (FlyCompleteHandler);
		//enter flying animation
		animator.SetBool (FLY_ANIMATION, true);
	}

	/// <summary>
	/// The bat is only deactivated after the path, never destroyed.
	/// </summary>
	private void FlyCompleteHandler ()
	{
		//disable bat
		gameObject.SetActive (false);
	}

	#endregion
}
