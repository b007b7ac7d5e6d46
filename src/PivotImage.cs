using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI image for a character picture; setting Sprite shows it, and a null sprite hides the image
/// instead of drawing a blank box.
/// </summary>
[RequireComponent(typeof(Image))]
public class PivotImage : MonoBehaviour
{
	public Sprite Sprite
	{
		get => GetComponent<Image>().sprite;
		set
		{
			Image image = GetComponent<Image>();
			image.sprite = value;
			image.enabled = value != null;
		}
	}
}
