/*
 * Plays a randomized jump sound for the surface jumped from. Nothing plays unless Active is set
 * and sound is enabled in settings. Rock uses the rock source and clips, and any other surface
 * type uses the ice ones. Each call picks a random clip and applies random volume and pitch
 * factors before restarting the source.
 */
using CalviLin;
using UnityEngine;

public class PlayerSound : MonoBehaviour
{
	[Header("Jump")]
	[SerializeField]
	private AudioClip[] rockJumpAudioClips = null;
	[SerializeField]
	private AudioClip[] iceJumpAudioClips = null;
	[SerializeField]
	private AudioSource rockJumpAudioSource = null;
	[SerializeField]
	private AudioSource iceJumpAudioSource = null;
	[SerializeField]
	private FloatRange jumpVolumeRange = new FloatRange(0.9f, 1.1f);
	[SerializeField]
	private FloatRange jumpPitchRange = new FloatRange(0.9f, 1.1f);

	private float baseRockJumpVolume;
	private float baseIceJumpVolume;

	public bool Active { get; set; }

	private void Start()
	{
		// Base volumes are read once, so each random volume scales the configured level rather
		// than the previous random one, e.g. 0.8 × 1.05 = 0.84.
		baseRockJumpVolume = rockJumpAudioSource.volume;
		baseIceJumpVolume = iceJumpAudioSource.volume;
	}

	public void PlayJumpSound(Surface.Type surfaceType)
	{
		if (Active == false)
		{
			return;
		}

		if (Game.Settings.SoundEnabled == false)
		{
			return;
		}

		AudioSource audioSource;

		if (surfaceType == Surface.Type.Rock)
		{
			audioSource = rockJumpAudioSource;
			audioSource.clip = rockJumpAudioClips[Random.Range(0, rockJumpAudioClips.Length)];
			audioSource.volume = jumpVolumeRange.GetRandom() * baseRockJumpVolume;
			audioSource.pitch = jumpPitchRange.GetRandom();
		}
		else
		{
			audioSource = iceJumpAudioSource;
			audioSource.clip = iceJumpAudioClips[Random.Range(0, iceJumpAudioClips.Length)];
			audioSource.volume = jumpVolumeRange.GetRandom() * baseIceJumpVolume;
			audioSource.pitch = jumpPitchRange.GetRandom();
		}

		// Stopping first restarts the sound even when the previous jump sound is still playing.
		audioSource.Stop();
		audioSource.Play();
	}
}
