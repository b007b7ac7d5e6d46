using CalviLin;
using DG.Tweening;
using UnityEngine;

/// <summary>
/// Collectable flower, the currency. It starts closed and blooms when told, or by itself when a
/// child PlayerDetector sees the player; collected, it is hidden rather than destroyed.
/// </summary>
public class Flower : MonoBehaviour, ICollectable, IResetable
{
	/// <summary>
	/// The part that opens and closes; the flower itself when unset.
	/// </summary>
	[SerializeField]
	private Transform blossom = null;
	/// <summary>
	/// Size of the closed bud, as a share of the open blossom.
	/// </summary>
	[SerializeField]
	private float closedScale = 0.3f;
	[SerializeField]
	private float bloomDuration = 0.6f;
	[SerializeField]
	private float collectDuration = 0.3f;

	private Collider2D coll2D;
	private Renderer[] renderers;
	private PlayerDetector detector;
	private PooledParticleSystem collectionEffect;
	private Tweener tween;
	private Vector3 openScale;
	private bool bloomed;

	private void Awake()
	{
		if (blossom == null)
		{
			blossom = transform;
		}

		openScale = blossom.localScale;
		blossom.localScale = openScale * closedScale;

		coll2D = GetComponent<Collider2D>();
		renderers = GetComponentsInChildren<Renderer>();
		detector = GetComponentInChildren<PlayerDetector>();

		if (detector != null)
		{
			detector.PlayerDetectedListener += PlayerDetectedHandler;
		}
	}

	/// <summary>
	/// Gives the borrowed effect back and stops the animation when the flower is disabled.
	/// </summary>
	private void OnDisable()
	{
		KillTween();

		if (collectionEffect != null)
		{
			collectionEffect.isAvailable = true;
			collectionEffect = null;
		}
	}

	/// <summary>
	/// Shown and collectable again: open, or closed until the player comes near when a detector
	/// is there to see it.
	/// </summary>
	public void Reset()
	{
		KillTween();
		SetEnabled(true);

		bloomed = detector == null;
		blossom.localScale = bloomed ? openScale : openScale * closedScale;
	}

	/// <summary>
	/// The flower is counted before it is hidden.
	/// </summary>
	public void Collect(GameObject collector)
	{
		Game.Controller.CollectFlower();
		AnimateCollect(true, true);
	}

	/// <summary>
	/// Opens from the bud, with the bloom sound unless playSound is false.
	/// </summary>
	public void Bloom(bool playSound = true)
	{
		KillTween();
		bloomed = true;

		blossom.localScale = openScale * closedScale;
		tween = blossom.DOScale(openScale, bloomDuration).SetEase(Ease.OutSine);

		if (playSound)
		{
			Game.Audio.PlayFlowerBloom();
		}
	}

	/// <summary>
	/// Shrinks the blossom away. The gameplay side effects are the switches: showEffect plays the
	/// collected effect from the pool, hide turns the collider and renderers off at the end.
	/// </summary>
	public void AnimateCollect(bool showEffect, bool hide)
	{
		KillTween();

		if (coll2D != null)
		{
			coll2D.enabled = false;
		}

		if (showEffect)
		{
			ShowCollectionEffect();
		}

		tween = blossom.DOScale(Vector3.zero, collectDuration).SetEase(Ease.InSine);

		if (hide)
		{
			tween.OnComplete(() => SetEnabled(false));
		}
	}

	private void PlayerDetectedHandler(GameObject other)
	{
		// The detector reports anything that enters, so only the player counts.
		if (bloomed || other.GetComponentInParent<Player>() == null)
		{
			return;
		}

		Bloom();
	}

	private void ShowCollectionEffect()
	{
		// An effect kept from an earlier collection goes back to the pool before a new one is taken.
		if (collectionEffect != null)
		{
			collectionEffect.isAvailable = true;
		}

		collectionEffect = Game.Factory.FlowerCollectedEffectPool.Obtain();
		collectionEffect.isAvailable = false;
		collectionEffect.transform.position = transform.position;
		collectionEffect.gameObject.SetActive(true);
		collectionEffect.ParticleSystem.trigger.SetCollider(0, Game.Player.particlesCollector);

		collectionEffect.ParticleSystem.Play();
	}

	private void SetEnabled(bool enabled)
	{
		if (coll2D != null)
		{
			coll2D.enabled = enabled;
		}

		for (int i = 0; i < renderers.Length; i++)
		{
			renderers[i].enabled = enabled;
		}
	}

	private void KillTween()
	{
		if (tween != null)
		{
			tween.Kill();
			tween = null;
		}
	}
}
