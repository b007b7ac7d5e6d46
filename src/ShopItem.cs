/*
 * Base for shop entries. Each holds an amount, a description and an availability flag that starts
 * true. Its serializable ShopInfo carries an id, per-store product ids and a consumable flag, and
 * subclasses add their own data.
 */
using System;
using UnityEngine;

public abstract class ShopItem
{
	protected float amount;
	protected string description;
	protected bool available = true;
	private readonly ShopInfo shopInfo;

	protected ShopItem(float amount, string description, ShopInfo shopInfo)
	{
		this.amount = amount;
		this.description = description;
		this.shopInfo = shopInfo;
	}

	public float Amount => amount;

	public string Description => description;
	
	public bool Available
	{
		get => available;
		set => available = value;
	}

	public ShopInfo Info => shopInfo;

	[Serializable]
	public class ShopInfo
	{
		[SerializeField] private string id;
		[SerializeField] private string googlePlayId;
		[SerializeField] private string appStoreId;
		
		[SerializeField] private bool consumable;

		public string Id => id;

		public string GooglePlayId => googlePlayId;

		public string AppStoreId => appStoreId;

		public bool Consumable => consumable;
	}
}
