using System;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// AudioSource with fades, done by tweening its volume in unscaled time, so fades also run while
/// the game is paused.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class AdvancedAudioSource : MonoBehaviour
{
	/// <summary>
	/// Starts playing whenever the object is enabled, for a looping sound that its owner only
	/// switches on, as Wind does.
	/// </summary>
	[SerializeField]
	private bool playOnEnable;

	/// <summary>
	/// The volume fades in to; ChangeVolume sets it.
	/// </summary>
	[SerializeField, Range(0, 1)]
	private float volume = 1f;

	private Tweener volumeTween;

	/// <summary>
	/// Set while fading out for a stop or a clip change; a source stopping counts as not playing.
	/// </summary>
	private bool fadingOut;

	private AudioSource Source => GetComponent<AudioSource>();

	public bool isPlaying => Source.isPlaying && !fadingOut;

	private void OnEnable()
	{
		if (playOnEnable)
		{
			Play(0f);
		}
	}

	private void OnDisable()
	{
		KillFade();
		Source.Stop();
	}

	/// <summary>
	/// Plays from the start, fading in from silence over fadeIn seconds.
	/// </summary>
	public void Play(float fadeIn)
	{
		KillFade();
		AudioSource source = Source;
		source.Stop();
		source.volume = fadeIn > 0f ? 0f : volume;
		source.Play();
		if (fadeIn > 0f)
		{
			FadeTo(volume, fadeIn, null);
		}
	}

	/// <summary>
	/// Fades out over fadeOut seconds, then stops; with no duration it stops at once.
	/// </summary>
	public void Stop(float fadeOut = 0f)
	{
		KillFade();
		if (fadeOut > 0f && Source.isPlaying)
		{
			FadeOut(fadeOut, Source.Stop);
		}
		else
		{
			Source.Stop();
		}
	}

	/// <summary>
	/// Fades out what is playing, then plays clip fading in; each fade takes fade seconds. A null
	/// clip leaves the source stopped.
	/// </summary>
	public void ChangeAndPlayClip(AudioClip clip, float fade)
	{
		KillFade();
		if (fade > 0f && Source.isPlaying)
		{
			FadeOut(fade, () => StartClip(clip, fade));
		}
		else
		{
			StartClip(clip, fade);
		}
	}

	/// <summary>
	/// Moves the volume to the given one over duration seconds and keeps it for later fade-ins; a
	/// fade-out under way runs on.
	/// </summary>
	public void ChangeVolume(float volume, float duration)
	{
		this.volume = volume;
		if (fadingOut)
		{
			return;
		}
		KillFade();
		if (duration > 0f)
		{
			FadeTo(volume, duration, null);
		}
		else
		{
			Source.volume = volume;
		}
	}

	private void StartClip(AudioClip clip, float fade)
	{
		Source.Stop();
		Source.clip = clip;
		if (clip != null)
		{
			Play(fade);
		}
	}

	private void FadeOut(float duration, Action faded)
	{
		fadingOut = true;
		FadeTo(0f, duration, faded);
	}

	/// <summary>
	/// The completion runs only if this fade was not replaced or killed first.
	/// </summary>
	private void FadeTo(float target, float duration, Action completed)
	{
		AudioSource source = Source;
		Tweener tween = null;
		tween = DOTween.To(() => source.volume, x => source.volume = x, target, duration).SetUpdate(UpdateType.Normal, true).OnComplete(delegate
		{
			if (volumeTween != tween)
			{
				return;
			}
			volumeTween = null;
			fadingOut = false;
			if (completed != null)
			{
				completed();
			}
		});
		volumeTween = tween;
	}

	private void KillFade()
	{
		fadingOut = false;
		if (volumeTween != null)
		{
			volumeTween.Kill();
			volumeTween = null;
		}
	}
}
