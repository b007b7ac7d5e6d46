// Stand-in for Unity's audio (AudioSource, AudioClip, UnityEngine.Audio mixer and snapshots): source values kept, nothing heard.
using UnityEngine.Audio;

namespace UnityEngine
{
	/// <summary>A sound asset; only its name and length matter here.</summary>
	public class AudioClip : Object
	{
		/// <summary>Length in seconds.</summary>
		public float length { get; private set; }

		/// <summary>A silent clip of lengthSamples samples at frequency per second.</summary>
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, length = frequency > 0 ? (float) lengthSamples / frequency : 0 };
		}
	}

	/// <summary>
	/// Plays a clip silently. It counts as playing from Play until Stop; a clip that does not loop stops by itself
	/// once its length (if any), scaled by pitch, has passed in unscaled time.
	/// </summary>
	public class AudioSource : Behaviour
	{
		private bool playing;
		private float startTime;

		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1;
		public float pitch { get; set; } = 1;
		public bool loop { get; set; }

		public bool isPlaying
		{
			get
			{
				if (!playing || clip == null || loop || clip.length <= 0)
				{
					return playing;
				}
				return Time.unscaledTime - startTime < clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
			}
		}

		public void Play()
		{
			playing = clip != null;
			startTime = Time.unscaledTime;
		}

		public void Stop()
		{
			playing = false;
		}
	}
}

namespace UnityEngine.Audio
{
	/// <summary>A mixer: the sound it shapes is not played here, so its parameters and snapshots change nothing.</summary>
	public class AudioMixer : Object
	{
		public bool SetFloat(string name, float value)
		{
			return true;
		}
	}

	/// <summary>A stored mixer state, made by the scene code for its mixer.</summary>
	public class AudioMixerSnapshot : Object
	{
		public AudioMixerSnapshot(AudioMixer mixer, string name)
		{
			this.name = name;
		}

		/// <summary>The blend to this state is not simulated.</summary>
		public void TransitionTo(float timeToReach)
		{
		}
	}
}
