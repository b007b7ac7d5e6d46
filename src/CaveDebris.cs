using UnityEngine;

/// <summary>
/// Represents single cave debris
/// </summary>
[RequireComponent(typeof(Renderer))]
public class CaveDebris : MonoBehaviour
{
	#region Variables

	/// <summary>
	/// Intensity of the color, from 0 to 1
	/// </summary>
	public float colorIntensity;
	/// <summary>
	/// Color at zero intensity
	/// </summary>
	public Color bluntColor;
	/// <summary>
	/// Color at full intensity
	/// </summary>
	public Color intenseColor;

	#endregion


	#region Methods

	public void UpdateColor ()
	{
		//set material color
		var rend = GetComponent<Renderer>();
		// The renderer's own material, so each debris keeps its color and the shared asset is left as is.
		rend.material.color = Color.Lerp (bluntColor, intenseColor, colorIntensity);
	}

	#endregion
}
