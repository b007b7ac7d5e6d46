/// <summary>
/// A shop item that adds a flower count, NumFlowers, to the base item's amount, description and
/// store info.
/// </summary>
public class FlowersShopItem : ShopItem
{
	private readonly int numFlowers;
	
	public FlowersShopItem(float amount, int numFlowers, 
		string description, ShopInfo info) : base(amount, description, info)
	{
		this.numFlowers = numFlowers;
	}

	public int NumFlowers => numFlowers;
}
