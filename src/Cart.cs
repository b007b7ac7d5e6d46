/// <summary>
/// Where a purchase was made; the member name is sent to analytics as the cart type.
/// </summary>
public enum Cart
{
	Shop,
	PowerUp,
	PlayerSelection,
	Revive
}
