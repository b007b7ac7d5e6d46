/// <summary>
/// An object that can be put back into its starting state.
/// </summary>
public interface IResetable
{
	void Reset();
}
