/*
 * Marks an end height above this object: EndPosition adds the serialized end to the world y, so y
 * 3 with end 10 gives 13. In the editor it draws that point as gizmos and puts every child line
 * renderer on one sorting layer.
 */
using UnityEngine;

public class BackgroundLines : MonoBehaviour
{
	public float EndPosition { get { return transform.position.y + end; } }

	[SerializeField]
	private float end;
	
	private void OnDrawGizmosSelected ()
	{
		Gizmos.color = Color.yellow;
		Gizmos.DrawSphere(transform.position + new Vector3(0f, end, 0f), 1f);
		Gizmos.color = Color.red;
		Gizmos.DrawSphere(transform.position + new Vector3(0f, end, -0.75f), 0.25f);
	}

	[ContextMenu("Set Sorting Layer")]
	private void SetSortingLayer ()
	{
		var lineRenderers = GetComponentsInChildren<LineRenderer>();
		foreach (LineRenderer lRend in lineRenderers)
		{
			lRend.sortingLayerName = "RockLines";
		}
	}
}
