using UnityEngine;

/// <summary>
/// Something a kill zone can kill.
/// </summary>
public interface IKillable
{
	void Kill(MonoBehaviour killer);
}
