/*
 * Shows the revive offer only while the game state is Killed. Each time it appears, it writes the
 * revive price and affordability. It shows the video-ad option only when a rewarded ad is ready.
 * Buying, watching an ad and declining each play a click, then run their result 0.35 seconds later
 * through InvokeDelayed. Back while Killed counts as declining.
 */
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;

public class ReviveMenu : Menu
{
	[SerializeField]
	private AmountRippleButton buyButton;

	[SerializeField]
	private AmountRippleButton videoAdButton;

	[SerializeField]
	private RectTransform orText;

	[SerializeField]
	private RectTransform videoAdSpacer;

	[SerializeField]
	private RectTransform noVideoAdSpacer;

	[SerializeField]
	private BuyFlowersPopUp buyFlowersPopUp;

	private void Start()
	{
		GameStateChangedHandler(Game.State);
		MessageKit<GameState>.addObserver(MessageType.GameStateChanged, GameStateChangedHandler);
		MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
	}

	private void OnDestroy()
	{
		MessageKit<GameState>.removeObserver(MessageType.GameStateChanged, GameStateChangedHandler);
		MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
	}

	private void GameStateChangedHandler(GameState gameState)
	{
		// Start calls this with the current state before subscribing, so a Killed state set
		// earlier still shows the menu.
		bool killed = gameState == GameState.Killed;
		base.gameObject.SetActive(killed);
		if (killed)
		{
			UpdateUI();
		}
	}

	private void UpdateUI()
	{
		buyButton.Amount = Game.Economy.RevivePrice.ToString();
		buyButton.Affordable = Game.Economy.ReviveAffordable;
		// The ad button, the "or" label and the ad spacer appear together. Without a ready ad, the
		// other spacer takes their place to keep the layout.
		if (Game.Ads.IsRewardedAdReady())
		{
			videoAdButton.gameObject.SetActive(true);
			orText.gameObject.SetActive(true);
			videoAdSpacer.gameObject.SetActive(true);
			noVideoAdSpacer.gameObject.SetActive(false);
		}
		else
		{
			videoAdButton.gameObject.SetActive(false);
			orText.gameObject.SetActive(false);
			videoAdSpacer.gameObject.SetActive(false);
			noVideoAdSpacer.gameObject.SetActive(true);
		}
	}

	private void InputActionHandler(InputActionType actionType)
	{
		if (animating)
		{
			return;
		}
		if (Game.State != GameState.Killed)
		{
			return;
		}
		if (actionType == InputActionType.Back)
		{
			OnDecline();
		}
	}

	private void ShowBuyFlowersPopUp()
	{
		buyFlowersPopUp.Show(Cart.Revive, Game.Shop.DefaultFlowersShopItem);
	}

	private void ShowRewardedAd()
	{
		// The first delegate revives the player. The second only refreshes the buttons, so the ad
		// option matches IsRewardedAdReady again.
		Game.Ads.ShowRewardedAd(delegate
		{
			Game.Controller.Revive();
		}, delegate
		{
			UpdateUI();
		});
	}

	public void OnBuyRevive()
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			if (Game.Economy.BuyRevive())
			{
				InvokeDelayed(0.35f, Game.Controller.Revive);
				// RevivePrice is read after BuyRevive has succeeded, so the report carries the
				// price as it stands after the purchase.
				Game.Reporting.PowerUpBought(Game.Economy.RevivePrice, "revive");
			}
			else
			{
				InvokeDelayed(0.35f, ShowBuyFlowersPopUp);
			}
		}
	}

	public void OnWatchAd()
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			InvokeDelayed(0.35f, ShowRewardedAd);
		}
	}

	public void OnDecline()
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			InvokeDelayed(0.35f, Game.Controller.EndGame);
		}
	}
}
