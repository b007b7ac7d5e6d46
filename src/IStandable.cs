using UnityEngine;

/// <summary>
/// Something told when it lands on a floor and when it leaves it.
/// </summary>
public interface IStandable
{
	void StandOn(GameObject floor);

	void StandStopped(GameObject floor);
}
