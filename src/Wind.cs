/*
 * Runs a wind zone through its AreaEffector2D. Awake hides the audio and both particle systems and
 * subscribes to sound-toggle messages. Init then turns on the audio, the dust, the leaves and
 * finally the force, one step every 0.7 s. Forces come from forceDurations: with none the effector
 * keeps its setup, one is applied once, and several are cycled forever. Each SetForce eases the
 * effector's magnitude over one second, changes the audio volume when sound is on, and rescales
 * and turns both particle systems.
 */
using System.Collections;
using DG.Tweening;
using CalviLin;
using Prime31.MessageKit;
using UnityEngine;

[RequireComponent(typeof(BoxCollider2D))]
[RequireComponent(typeof(AreaEffector2D))]
public class Wind : MonoBehaviour
{
	public ParticleSystem dustParticles;
	public ParticleSystem leafParticles;

	public AdvancedAudioSource advancedAudioSource;

	[Header("Force and Duration")]
	public ForceDuration[] forceDurations = { new ForceDuration(10, 5) };

	[System.Serializable]
	public struct ForceDuration
	{
		public float force;
		public float duration;

		public ForceDuration(float force, float duration)
		{
			this.force = force;
			this.duration = duration;
		}
	}

	private BoxCollider2D boxCollider2D;
	private AreaEffector2D areaEffector2D;
	private float currentForce;

	private void Awake()
	{
		boxCollider2D = GetComponent<BoxCollider2D>();
		areaEffector2D = GetComponent<AreaEffector2D>();
		advancedAudioSource.gameObject.SetActive(false);
		dustParticles.gameObject.SetActive(false);
		leafParticles.gameObject.SetActive(false);

		// Paired with removeObserver in OnDestroy, so the handler stops being called once this
		// object is destroyed.
		MessageKit<bool>.addObserver(MessageType.SoundEnabledChanged, SoundEnabledChangedHandler);
	}

	private void OnDestroy()
	{
		MessageKit<bool>.removeObserver(MessageType.SoundEnabledChanged, SoundEnabledChangedHandler);
	}

	private void SoundEnabledChangedHandler(bool soundEnabled)
	{
		// When sound is turned off the target volume is 0; otherwise it is the force-based volume.
		advancedAudioSource.ChangeVolume(soundEnabled ? GetAudioVolume() : 0, 0.1f);
	}

	private void Start()
	{
		StartCoroutine(Init(0.7f));
	}

	private IEnumerator Init(float delay)
	{
		var wait = new WaitForSeconds(delay);

		yield return wait;

		advancedAudioSource.gameObject.SetActive(true);
		SoundEnabledChangedHandler(Game.Settings.SoundEnabled);

		yield return wait;
		dustParticles.gameObject.SetActive(true);

		yield return wait;
		leafParticles.gameObject.SetActive(true);

		yield return wait;
		InitializeForceChange();
	}

	private void InitializeForceChange()
	{
		// With no entries nothing is set, and a single entry is applied once without starting a
		// coroutine.
		if (forceDurations.Length == 0)
		{
			return;
		}

		if (forceDurations.Length == 1)
		{
			this.SetForce(forceDurations[0].force);
			return;
		}

		StartCoroutine(SwitchForce());
	}

	private IEnumerator SwitchForce()
	{
		var index = 0;

		while (true)
		{
			var forceDuration = forceDurations[index];
			SetForce(forceDuration.force);

			yield return new WaitForSeconds(forceDuration.duration);

			// The index wraps, so three entries play in the order 0, 1, 2, 0, each for its own
			// duration.
			index = (index + 1) % forceDurations.Length;
		}
	}

	public void Reflect()
	{
		var areaEffector = GetComponent<AreaEffector2D>();
		// Mirrors the wind horizontally, e.g. an angle of 0 becomes 180 and 30 becomes 150.
		areaEffector.forceAngle = 180 - areaEffector.forceAngle;
	}

	private void SetForce(float force)
	{
		currentForce = force;

		// The tween reads and writes forceMagnitude through the two lambdas, easing from its
		// current value to currentForce over 1 second.
		DOTween.To(
			() => areaEffector2D.forceMagnitude,
			x =>
			{
				areaEffector2D.forceMagnitude = x;
			},
			currentForce,
			1f);

		if (Game.Settings.SoundEnabled)
		{
			advancedAudioSource.ChangeVolume(GetAudioVolume(), 1.5f);
		}

		// Emission scales with box height and force: height 10 and force 10 give dust 0.86 × 10 ×
		// 0.1 × 10 = 8.6 per second and leaves 4.2 per second.
		UpdateParticles(dustParticles, 0.86f * boxCollider2D.size.y, currentForce);
		UpdateParticles(leafParticles, 0.42f * boxCollider2D.size.y, currentForce);
	}

	private void UpdateParticles(ParticleSystem particles, float baseRate, float force)
	{
		SetEmission(particles, baseRate * 0.1f * Mathf.Abs(force));

		// A zero force keeps the particles on whichever side they were last set to.
		if (Mathf.Approximately(force, 0) == false)
		{
			SetPosition(particles, force > 0 ? Direction.Horizontal.Right : Direction.Horizontal.Left);
		}
	}

	private void SetEmission(ParticleSystem particles, float rate)
	{
		var emission = particles.emission;
		emission.rateOverTime = rate;
	}

	private float GetAudioVolume()
	{
		// Volume is the absolute force divided by 10, e.g. 10 gives 1 and -5 gives 0.5.
		return Mathf.Abs(this.currentForce / 10);
	}

	private static void SetPosition(ParticleSystem particles, Direction.Horizontal position)
	{
		var particlesPosition = particles.transform.localPosition;
		// For rightward wind the emitter moves to the negative-x side and x velocity becomes
		// positive, e.g. a local x of 3 becomes -3; leftward wind does the opposite.
		particlesPosition.x = (position == Direction.Horizontal.Right ? -1 : 1) * Mathf.Abs(particlesPosition.x);
		particles.transform.localPosition = particlesPosition;

		var velocityModule = particles.velocityOverLifetime;
		var velocity = velocityModule.x;
		var positionDirection = position == Direction.Horizontal.Right ? 1 : -1;
		velocity.constantMin = positionDirection * Mathf.Abs(particles.velocityOverLifetime.x.constantMin);
		velocity.constantMax = positionDirection * Mathf.Abs(particles.velocityOverLifetime.x.constantMax);
		// The curve is a struct copy, so it has to be assigned back to the module to take effect.
		velocityModule.x = velocity;
	}
}
