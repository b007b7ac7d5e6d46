/*
 * Base surface component whose Type enum names the Rock and Ice kinds that jumps report.
 */
using UnityEngine;

public class Surface : MonoBehaviour
{
	public enum Type
	{
		Rock,
		Ice
	}
}
