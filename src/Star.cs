/*
 * Collectable star worth value points. On collection it passes value to
 * Game.Controller.CollectStars, hides itself by disabling its collider, renderer and mover, and
 * plays a pooled particle effect at its position whose trigger uses the player's particles
 * collector. Reset re-enables the star, OnDisable hands the effect back to the pool, and
 * AttractionStarted calls DOKill on its DOTweenPath if it has one.
 */
using CalviLin;
using UnityEngine;

[RequireComponent(typeof(Collider2D), typeof(Rigidbody2D))]
public class Star : MonoBehaviour, ICollectable, IAttractable, IResetable
{
    [SerializeField]
    private int value = 0;

    private Collider2D coll2D;
    private Renderer rend;

    private RandomOscillationMover mover;
    private PooledParticleSystem collectionEffect;

    public Rigidbody2D Rigidbody2D { get; private set; }

    private void Awake()
    {
        coll2D = GetComponent<Collider2D>();
        rend = GetComponentInChildren<Renderer>();
        mover = GetComponentInChildren<RandomOscillationMover>();
        Rigidbody2D = GetComponent<Rigidbody2D>();
    }

    private void OnDisable()
    {
        // Releasing the effect here means a disabled star never keeps it marked in use, and
        // clearing the reference stops it being released again later.
        if(collectionEffect != null)
        {
            collectionEffect.isAvailable = true;
            collectionEffect = null;
        }
    }
    public void Reset()
    {
        SetEnabled(true);
    }

    public void Collect(GameObject collector)
    {
        Game.Controller.CollectStars(value);
        SetEnabled(false);
		ShowCollectionEffect();
    }

    private void ShowCollectionEffect()
    {
        // An effect kept from an earlier collection goes back to the pool before a new one is taken.
        if (collectionEffect != null)
        {
            collectionEffect.isAvailable = true;
        }

        collectionEffect = Game.Factory.StarCollectedEffectPool.Obtain();
        collectionEffect.isAvailable = false;
        collectionEffect.transform.position = this.transform.position;
        collectionEffect.gameObject.SetActive(true);
		collectionEffect.ParticleSystem.trigger.SetCollider(0, Game.Player.particlesCollector);

        collectionEffect.ParticleSystem.Play();
    }

    private void SetEnabled(bool enabled)
    {
		// Turning off the collider stops further trigger contacts, so a star cannot be collected
		// twice before Reset. The renderer and mover are optional and are only changed when found.
		coll2D.enabled = enabled;

		if (rend)
		{
			rend.enabled = enabled;
		}

		if (mover)
		{
			mover.enabled = enabled;
		}
	}

    public void AttractionStarted(GameObject attractor)
    {
        var tween = GetComponent<DG.Tweening.DOTweenPath>();

        if(tween == null)
        {
            return;
        }

        tween.DOKill();
    }
}
