using UnityEngine;

/// <summary>
/// Represents cave with tinted debris
/// </summary>
public class Cave : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Color of the least intense debris
	/// </summary>
	public Color bluntDebrisColor;
	/// <summary>
	/// Color of the most intense debris
	/// </summary>
	public Color intenseDebrisColor;
	/// <summary>
	/// Parent of the debris
	/// </summary>
	public Transform debrisOutline;
	/// <summary>
	/// Debris of the cave
	/// </summary>
	public CaveDebris[] debris;

	#endregion


	#region Methods

	public void SetDebrisColor ()
	{
	}

	[ContextMenu("Init Debris")]
	public void InitDebris ()
	{
		if (debrisOutline == null)
			return;
		//get references
		debris = debrisOutline.GetComponentsInChildren<CaveDebris>();
		//set colors
		SetDebrisIntensity();
	}

	/// <summary>
	/// Sets color intensity of each debris according to its angle from the outline
	/// </summary>
	private void SetDebrisIntensity ()
	{
		// Light comes from the lower left; debris facing that way gets the highest intensity.
		Vector2 lightDirection = new Vector2 (-1f, -1f);
		for (int i = 0; i < debris.Length; i++)
		{
			CaveDebris piece = debris[i];
			//get angle between light direction and debris
			float angle = Vector2.Angle (lightDirection, piece.transform.position - debrisOutline.transform.position);
			//set color
			piece.colorIntensity = Mathf.Clamp (1f - angle / 180f, 0f, 1f);
			piece.bluntColor = bluntDebrisColor;
			piece.intenseColor = intenseDebrisColor;
			piece.UpdateColor();
		}
	}

	#endregion
}
