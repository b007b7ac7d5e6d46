/// <summary>
/// Something that can be turned to face a given horizontal direction, e.g. by a wall it hits.
/// </summary>
public interface IDirectionChangeable
{
	void ChangeDirection(Direction.Horizontal direction);
}
