using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Ripple button that shows an amount, such as a price, and is tinted with an unavailable colour
/// when the player cannot afford it. It stays clickable, so the click can offer a way to pay.
/// </summary>
public class AmountRippleButton : RippleButton
{
	[SerializeField]
	private Text amountText;

	/// <summary>
	/// Tinted with the amount text; the ripple is not among them.
	/// </summary>
	[SerializeField]
	private Image[] images;

	[SerializeField]
	private Color unavailableColor;

	private Color normalColor;

	private bool affordable = true;

	protected override void Awake()
	{
		base.Awake();
		// The first image's colour is the normal colour; with no images, white is used.
		normalColor = images.Length > 0 ? images[0].color : Color.white;
	}

	public string Amount
	{
		get => amountText.text;
		set => amountText.text = value;
	}

	public bool Affordable
	{
		get => affordable;
		set
		{
			affordable = value;
			Color color = affordable ? normalColor : unavailableColor;
			amountText.color = color;
			for (int i = 0; i < images.Length; i++)
			{
				images[i].color = color;
			}
		}
	}
}
