using CalviLin;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Pooled marker at a jump point: it appears in the surface's colour, grows and fades out, then
/// goes back to the pool.
/// </summary>
[RequireComponent(typeof(SpriteRenderer))]
public class JumpIndicator : MonoBehaviour
{
	[SerializeField]
	private float duration = 0.5f;
	[SerializeField]
	private float startScale = 0.5f;
	[SerializeField]
	private float endScale = 1.5f;

	private Tweener scaleTween;
	private Tweener fadeTween;

	public void Show(Vector2 position, Color color)
	{
		gameObject.SetActive(true);

		transform.position = position;
		transform.localScale = Vector3.one * startScale;

		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.color = color;

		scaleTween = transform.DOScale(Vector3.one * endScale, duration).SetEase(Ease.OutSine);
		fadeTween = spriteRenderer.DOFade(0, duration).SetEase(Ease.InSine).OnComplete(FadedHandler);
	}

	private void FadedHandler()
	{
		scaleTween = fadeTween = null;

		Game.Factory.JumpIndicatorPool.Release(this);
	}

	/// <summary>
	/// A marker put away early, e.g. with its scene, stops its tweens.
	/// </summary>
	private void OnDisable()
	{
		if (scaleTween != null)
		{
			scaleTween.Kill();
			fadeTween.Kill();
			scaleTween = fadeTween = null;
		}
	}
}
