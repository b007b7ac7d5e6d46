using CalviLin;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pop-up offering a flowers pack when the player is short of flowers; buying hands the item to
/// the shop with the cart it was opened from. Fades run in unscaled time.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class BuyFlowersPopUp : MonoBehaviour
{
	[SerializeField]
	private Text flowersText;

	[SerializeField]
	private AmountRippleButton buyButton;

	[SerializeField]
	private float fadeDuration = 0.25f;

	private FlowersShopItem item;

	private Cart cart;

	private Tweener fadeTween;

	/// <summary>
	/// A null item offers the shop's default flowers pack; with no pack at all nothing opens.
	/// </summary>
	public void Show(Cart cart, FlowersShopItem item)
	{
		if (item == null)
		{
			item = Game.Shop.DefaultFlowersShopItem;
		}
		if (item == null)
		{
			return;
		}
		this.cart = cart;
		this.item = item;
		flowersText.text = item.NumFlowers.ToString();
		buyButton.Amount = "$" + item.Amount;
		if (!gameObject.activeSelf)
		{
			GetComponent<CanvasGroup>().alpha = 0f;
			gameObject.SetActive(true);
		}
		Fade(1f, false);
	}

	private void Hide()
	{
		if (gameObject.activeSelf)
		{
			Fade(0f, true);
		}
	}

	/// <summary>
	/// The purchase finishes in the store, later; the pop-up closes at once.
	/// </summary>
	public void OnBuyFlowers()
	{
		Game.Audio.PlayButtonClick();
		Game.Shop.Buy(item, cart);
		Hide();
	}

	public void OnClosePopUp()
	{
		Game.Audio.PlayButtonClick();
		Hide();
	}

	private void Fade(float alpha, bool deactivate)
	{
		if (fadeTween != null)
		{
			// Killed uncompleted, so a pending hide does not deactivate a pop-up shown again.
			fadeTween.Kill();
		}
		fadeTween = GetComponent<CanvasGroup>().DOFade(alpha, fadeDuration).SetUpdate(UpdateType.Normal, true).OnComplete(delegate
		{
			fadeTween = null;
			if (deactivate)
			{
				gameObject.SetActive(false);
			}
		});
	}
}
