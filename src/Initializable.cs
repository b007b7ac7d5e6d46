using UnityEngine;

/// <summary>
/// A component that is set up by an explicit Initialize call rather than on its own.
/// </summary>
public abstract class Initializable : MonoBehaviour
{
	public abstract void Initialize();
}
