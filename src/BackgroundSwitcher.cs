using CalviLin;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Character selection background, tinted with the colour of the character's in-game background
/// material, so both screens share one colour per character.
/// </summary>
[RequireComponent(typeof(Image))]
public class BackgroundSwitcher : MonoBehaviour
{
	[SerializeField]
	private float switchDuration = 0.5f;

	private Tweener switchTween;

	/// <summary>
	/// Sets the colour at once, stopping any switch under way.
	/// </summary>
	public void InitBackgroundColor(int characterIndex)
	{
		KillSwitch();
		GetComponent<Image>().color = GetColor(characterIndex);
	}

	/// <summary>
	/// Fades from the current colour to the character's, over switchDuration; a new switch starts
	/// from wherever the previous one got to.
	/// </summary>
	public void SwitchBackgroundColor(int characterIndex)
	{
		KillSwitch();
		Image image = GetComponent<Image>();
		Color from = image.color;
		Color to = GetColor(characterIndex);
		float progress = 0f;
		switchTween = DOTween.To(() => progress, x =>
		{
			progress = x;
			image.color = Color.Lerp(from, to, x);
		}, 1f, switchDuration);
	}

	private void KillSwitch()
	{
		if (switchTween != null)
		{
			switchTween.Kill();
			switchTween = null;
		}
	}

	private void OnDestroy()
	{
		KillSwitch();
	}

	private static Color GetColor(int characterIndex)
	{
		return Game.Profile.GetCharacter(characterIndex).colors.backgroundMaterial.color;
	}
}
