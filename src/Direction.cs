/// <summary>
/// Direction enums and helpers.
/// </summary>
public static class Direction
{
	public enum Horizontal
	{
		Left,
		Right
	}

	public enum Planar
	{
		Up,
		Down,
		Left,
		Right
	}

	/// <summary>
	/// Planar's members with the same values, plus Center for no direction.
	/// </summary>
	public enum PlanarCenter
	{
		Up = Planar.Up,
		Down = Planar.Down,
		Left = Planar.Left,
		Right = Planar.Right,
		Center
	}

	/// <summary>
	/// The opposite horizontal direction.
	/// </summary>
	public static Horizontal Reflect(Horizontal direction)
	{
		return direction == Horizontal.Left ? Horizontal.Right : Horizontal.Left;
	}
}
