/// <summary>
/// A shop item with no data beyond the base class; its type alone sets it apart.
/// </summary>
public class RemoveAdsShopItem : ShopItem
{
	public RemoveAdsShopItem(float amount, string description, ShopInfo info) : base(amount, description, info)
	{
	}
}
