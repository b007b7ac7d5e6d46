using System.Collections;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Full-screen cover that fades in and out in unscaled time, so it also works while the game is
/// paused at time scale zero. It is hidden when deactivated.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class Curtain : MonoBehaviour
{
	[SerializeField]
	private float fadeDuration = 0.35f;

	private Tweener fadeTween;

	/// <summary>
	/// Fades the cover in and ends once the screen is fully covered; a Hide in the meantime ends
	/// it early.
	/// </summary>
	public IEnumerator Show()
	{
		bool wasActive = gameObject.activeSelf;
		gameObject.SetActive(true);
		if (wasActive && fadeTween == null && GetComponent<CanvasGroup>().alpha >= 1f)
		{
			yield break;
		}
		Tweener tween = Fade(1f, false);
		while (fadeTween == tween)
		{
			yield return null;
		}
	}

	/// <summary>
	/// Fades the cover out, then deactivates it.
	/// </summary>
	public void Hide()
	{
		if (gameObject.activeSelf)
		{
			Fade(0f, true);
		}
	}

	/// <summary>
	/// Replaces any running fade; the old one is killed uncompleted, so a pending hide does not
	/// deactivate a cover that is being shown again.
	/// </summary>
	private Tweener Fade(float alpha, bool deactivate)
	{
		if (fadeTween != null)
		{
			fadeTween.Kill();
		}
		Tweener tween = null;
		tween = GetComponent<CanvasGroup>().DOFade(alpha, fadeDuration).SetUpdate(UpdateType.Normal, true).OnComplete(delegate
		{
			if (fadeTween == tween)
			{
				fadeTween = null;
			}
			if (deactivate)
			{
				gameObject.SetActive(false);
			}
		});
		fadeTween = tween;
		return tween;
	}
}
