/*
 * Lists the shop's available items, the player's flowers and an optional video-ad entry, and
 * rebuilds everything whenever flowers are bought. UpdateUI destroys every item row, unhooking its
 * BuyEvent, and then creates fresh rows, so the rows follow Game.Shop.Items. The shop's
 * flowersBoughtEvent and the rewarded ad both lead to FlowersBoughtHandler, which rebuilds and
 * then shows the received-flowers toast.
 */
using System.Collections.Generic;
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;
using UnityEngine.UI;

public class ShopMenu : CurtainMenu
{
	[SerializeField]
	private Text flowersText;

	[SerializeField]
	private ScrollRect scroller;

	[SerializeField]
	private RectTransform itemsContainer;

	[SerializeField]
	private GameObject videoAdItem;

	[SerializeField]
	private ShopMenuItem shopMenuItemPrefab;

	[SerializeField]
	private Text removeAdsInformationText;

	[Header("Flowers Received Toast")]
	[SerializeField]
	private FlowersReceivedToast flowersReceivedToast;

	[SerializeField]
	private float flowersReceivedToastDuration;

	[SerializeField]
	private float flowersReceivedToastHideDuration;

	private List<ShopMenuItem> shopMenuItems;

	protected override void Start()
	{
		base.Start();
		// The list must exist before UpdateUI runs, because RemoveShopItems walks and clears it.
		shopMenuItems = new List<ShopMenuItem>();
		UpdateUI();
		Time.timeScale = 1f;
		Game.Audio.SetNormalSound();
		Game.Shop.flowersBoughtEvent.AddListener(FlowersBoughtHandler);
		MessageKit<InputActionType>.addObserver(MessageType.InputAction, InputActionHandler);
	}

	private void OnDestroy()
	{
		Game.Shop.flowersBoughtEvent.RemoveListener(FlowersBoughtHandler);
		MessageKit<InputActionType>.removeObserver(MessageType.InputAction, InputActionHandler);
	}

	private void UpdateUI()
	{
		flowersText.text = Game.Profile.Flowers.ToString();
		videoAdItem.SetActive(Game.Ads.IsRewardedAdReady());
		// The remove-ads note appears only when interstitial ads are on, nothing has been bought
		// and ads are not already removed.
		removeAdsInformationText.gameObject.SetActive(Game.Ads.ShowInterstitialAds && !Game.Profile.ItemBought && !Game.Profile.AdsRemoved);
		// Every refresh hides the toast, which is why FlowersBoughtHandler shows it only after
		// calling UpdateUI.
		flowersReceivedToast.Hide();
		RemoveShopItems();
		CreateShopItems();
	}

	private void FlowersBoughtHandler(int numFlowers)
	{
		UpdateUI();
		flowersReceivedToast.Show(numFlowers, flowersReceivedToastDuration, flowersReceivedToastHideDuration);
	}

	private void CreateShopItems()
	{
		List<ShopItem> items = Game.Shop.Items;
		for (int i = 0; i < items.Count; i++)
		{
			// Items that are not Available get no row.
			if (items[i].Available)
			{
				ShopMenuItem shopMenuItem = UnityEngine.Object.Instantiate(shopMenuItemPrefab, itemsContainer);
				shopMenuItem.SetShopItem(items[i]);
				shopMenuItem.BuyEvent += BuyHandler;
				shopMenuItems.Add(shopMenuItem);
			}
		}
	}

	private void RemoveShopItems()
	{
		for (int i = 0; i < shopMenuItems.Count; i++)
		{
			shopMenuItems[i].BuyEvent -= BuyHandler;
			// DestroyImmediate removes each row within this call, before CreateShopItems adds its
			// replacements to the same container.
			UnityEngine.Object.DestroyImmediate(shopMenuItems[i].gameObject);
		}
		shopMenuItems.Clear();
	}

	private void InputActionHandler(InputActionType actionType)
	{
		if (!animating && actionType == InputActionType.Back)
		{
			OnMainMenu();
		}
	}

	private void BuyHandler(ShopItem shopItem)
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			Game.Shop.Buy(shopItem, Cart.Shop);
		}
	}

	private void ShowRewardedAd()
	{
		Game.Ads.ShowRewardedAd(delegate
		{
			// The reward adds 5 flowers and reuses the purchase handler for the rebuild and toast,
			// then reports the same 5. The second delegate is a plain refresh.
			Game.Profile.AddFlowers(5);
			FlowersBoughtHandler(5);
			Game.Reporting.VideoAdRewarded(5);
		}, UpdateUI);
	}

	public void OnMainMenu()
	{
		if (!animating)
		{
			Game.Audio.PlayButtonClick();
			StartCoroutine(HideAndInvoke(Game.Navigation.NavigateToMenu));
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
}
