using System;
using System.Collections.Generic;
using CalviLin;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases: the products set up here become shop items, and the store is asked for their
/// ids. Only a purchase the store confirms credits anything; a failed one changes nothing.
/// </summary>
public class ShopManager : MonoBehaviour, IStoreListener
{
	private const string CURRENCY = "USD";

	[Serializable]
	public class FlowersProduct
	{
		public ShopItem.ShopInfo info;
		public float price;
		public int numFlowers;
		public string description;
	}

	[Serializable]
	public class RemoveAdsProduct
	{
		public ShopItem.ShopInfo info;
		public float price;
		public string description;
	}

	/// <summary>
	/// The first one is the default pack the buy-flowers pop-up offers.
	/// </summary>
	[SerializeField]
	private FlowersProduct[] flowersProducts;

	[SerializeField]
	private RemoveAdsProduct removeAdsProduct;

	/// <summary>
	/// Invoked with the number of flowers after a flowers purchase is credited.
	/// </summary>
	public UnityIntEvent flowersBoughtEvent = new UnityIntEvent();

	private List<ShopItem> items;

	private RemoveAdsShopItem removeAdsItem;

	private IStoreController controller;

	/// <summary>
	/// The item and cart of the purchase under way; a store confirmation without one (a restored
	/// purchase) credits but is not reported as bought.
	/// </summary>
	private ShopItem pendingItem;

	private Cart pendingCart;

	public List<ShopItem> Items => items;

	public FlowersShopItem DefaultFlowersShopItem { get; private set; }

	private void Awake()
	{
		items = new List<ShopItem>();
		for (int i = 0; i < flowersProducts.Length; i++)
		{
			FlowersProduct product = flowersProducts[i];
			items.Add(new FlowersShopItem(product.price, product.numFlowers, product.description, product.info));
		}
		DefaultFlowersShopItem = items.Count > 0 ? (FlowersShopItem) items[0] : null;
		removeAdsItem = new RemoveAdsShopItem(removeAdsProduct.price, removeAdsProduct.description, removeAdsProduct.info);
		items.Add(removeAdsItem);
	}

	/// <summary>
	/// Runs after every Awake, once the profile is loaded.
	/// </summary>
	private void Start()
	{
		removeAdsItem.Available = !Game.Profile.AdsRemoved;
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
		for (int i = 0; i < items.Count; i++)
		{
			builder.AddProduct(items[i].Info.Id, items[i].Info.Consumable ? ProductType.Consumable : ProductType.NonConsumable);
		}
		UnityPurchasing.Initialize(this, builder);
	}

	/// <summary>
	/// Starts a purchase; the store answers later through ProcessPurchase or OnPurchaseFailed. An
	/// item not available, or a store not ready, buys nothing.
	/// </summary>
	public void Buy(ShopItem item, Cart cart)
	{
		if (controller == null)
		{
			Debug.LogWarning("Store not initialized, cannot buy " + item.Info.Id);
			return;
		}
		if (!item.Available)
		{
			return;
		}
		pendingItem = item;
		pendingCart = cart;
		controller.InitiatePurchase(item.Info.Id);
	}

	/// <summary>
	/// Gives back the remove-ads product when the store holds a receipt for it.
	/// </summary>
	public void RestorePurchases()
	{
		if (controller == null)
		{
			Debug.LogWarning("Store not initialized, cannot restore purchases");
			return;
		}
		Product product = controller.products.WithID(removeAdsItem.Info.Id);
		if (removeAdsItem.Available && product != null && product.hasReceipt)
		{
			Debug.Log("Restored " + product.definition.id);
			Credit(removeAdsItem);
		}
	}

	/// <summary>
	/// A remove-ads product the store already knows as owned is restored at once.
	/// </summary>
	public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
	{
		this.controller = controller;
		RestorePurchases();
	}

	public void OnInitializeFailed(InitializationFailureReason reason)
	{
		Debug.LogWarning("Store initialization failed: " + reason);
	}

	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
	{
		Product product = args.purchasedProduct;
		ShopItem item = FindItem(product.definition.id);
		if (item == null)
		{
			Debug.LogError("Unknown product bought: " + product.definition.id);
			return PurchaseProcessingResult.Complete;
		}
		bool requested = pendingItem == item;
		if (requested)
		{
			pendingItem = null;
		}
		Credit(item);
		if (requested)
		{
			Game.Reporting.ShopItemBought(CURRENCY, Mathf.RoundToInt(item.Amount * 100f), item is FlowersShopItem ? "flowers" : "removeAds", product.definition.id, pendingCart, product.receipt);
		}
		// Flowers are announced last, once the purchase is credited and reported.
		if (item is FlowersShopItem flowersItem)
		{
			flowersBoughtEvent.Invoke(flowersItem.NumFlowers);
		}
		return PurchaseProcessingResult.Complete;
	}

	public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
	{
		Debug.Log("Purchase of " + product.definition.id + " failed: " + reason);
		if (pendingItem != null && pendingItem.Info.Id == product.definition.id)
		{
			pendingItem = null;
		}
	}

	/// <summary>
	/// Flowers are added to the profile; remove-ads is owned from now on, so it is no longer
	/// offered.
	/// </summary>
	private void Credit(ShopItem item)
	{
		if (item is FlowersShopItem flowersItem)
		{
			Game.Profile.BuyFlowers(flowersItem.NumFlowers);
			Game.Reporting.FlowersBought(flowersItem.NumFlowers);
		}
		else if (item is RemoveAdsShopItem)
		{
			Game.Profile.RemoveAds();
			item.Available = false;
		}
	}

	private ShopItem FindItem(string id)
	{
		for (int i = 0; i < items.Count; i++)
		{
			if (items[i].Info.Id == id)
			{
				return items[i];
			}
		}
		return null;
	}
}
