/*
 * Shows a power-up price in normal or dimmed colours and fades the button's CanvasGroup in and
 * out. Reset, Show and Hide each first complete and drop any running fade, so no more than one
 * fade is live. The fades ignore Time.timeScale, so they still play when time is stopped. Reset
 * leaves the alpha at 0, ready for Show.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(CanvasGroup))]
public class PowerUpButton : MonoBehaviour
{
	[SerializeField]
	private Text priceText;

	[SerializeField]
	private Image[] images;

	[SerializeField]
	private Color unavailableColor;

	private CanvasGroup canvasGroup;

	private Tweener fadeTween;

	private Color normalColor;

	private void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
		// The normal colour comes from the first image as set up in the scene, or is white when
		// there are no images.
		normalColor = ((images.Length <= 0) ? Color.white : images[0].color);
	}

	public void Reset(int price, bool available)
	{
		if (fadeTween != null)
		{
			fadeTween.Kill(true);
			fadeTween = null;
		}
		priceText.text = price.ToString();
		Color color = (available ? normalColor : unavailableColor);
		priceText.color = color;
		for (int i = 0; i < images.Length; i++)
		{
			images[i].color = color;
		}
		canvasGroup.alpha = 0f;
	}

	public void Show()
	{
		if (fadeTween != null)
		{
			fadeTween.Kill(true);
			fadeTween = null;
		}
		base.gameObject.SetActive(true);
		fadeTween = canvasGroup.DOFade(1f, 0.5f).SetUpdate(UpdateType.Normal, true);
	}

	public void Hide()
	{
		if (fadeTween != null)
		{
			fadeTween.Kill(true);
			fadeTween = null;
		}
		fadeTween = canvasGroup.DOFade(0f, 0.5f).OnComplete(HideCompleteHandler).SetUpdate(UpdateType.Normal, true);
	}

	private void HideCompleteHandler()
	{
		fadeTween = null;
		base.gameObject.SetActive(false);
	}
}
