/*
 * Keeps an object drifting around the local position it had in Awake. Each move tweens to a random
 * point within the distance range of that start point after a random delay, and on completion
 * starts the next move. Enabling starts the chain and disabling kills the running tween. Targets
 * are always measured from the start point, so the object does not wander away over time.
 */
using DG.Tweening;
using UnityEngine;

public class RandomOscillationMover : MonoBehaviour
{
	public Ease ease;
	public FloatRange distance = new FloatRange(0, 1);
	public FloatRange speed = new FloatRange(1, 2);
	public FloatRange delay = new FloatRange(0, 1);

	private Vector3 startPosition;
	private Tweener tween;

	private void Awake()
	{
		startPosition = transform.localPosition;
	}

	private void OnEnable()
	{
		MoveToRandomPosition();
	}

	private void MoveToRandomPosition()
	{
		if (tween != null)
		{
			tween.Kill();
			tween = null;
		}

		var nextPosition = startPosition + VectorUtils.CylindricalCoordinate(distance.GetRandom(), Random.Range(0f, 2 * Mathf.PI), 0);
		// Duration is distance divided by a random speed, so the pace stays within the speed
		// range; for example, 1.5 units at speed 1.5 take 1 second.
		var duration = Vector3.Distance(nextPosition, transform.localPosition) / speed.GetRandom();

		tween = transform.DOLocalMove(nextPosition, duration)
						 .SetDelay(delay.GetRandom())
						 .SetEase(ease)
						 .OnComplete(MoveComplete);
	}

	private void MoveComplete()
	{
		if (tween != null)
		{
			tween.Kill();
			tween = null;
		}

		MoveToRandomPosition();
	}

	private void OnDisable()
	{
		if (tween != null)
		{
			tween.Kill();
			tween = null;
		}
	}
}
