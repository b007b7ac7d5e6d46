/*
 * Pulls attractable bodies inside its circular trigger toward its centre. On entry the body is
 * told that attraction started. On each physics step while it stays inside, its velocity is damped
 * and a pull inversely proportional to distance is added. On exit its velocity is zeroed. Active
 * turns the trigger on or off and restarts the particle effect when switched on.
 */
using CalviLin;
using UnityEngine;

public class StarMagnet : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem particleSystem = null;
    [SerializeField]
    private float force = 1;
    [SerializeField, Range(0, 1)]
    private float velocityDamping = 0.5f;


    private bool active;
    private CircleCollider2D coll2D;

    private void Awake()
    {
        coll2D = GetComponent<CircleCollider2D>();
    }
	private void OnTriggerEnter2D(Collider2D other)
	{
		var attractable = other.GetComponent<IAttractable>();

		if (attractable == null)
		{
			return;
		}

		attractable.AttractionStarted(gameObject);
	}

	private void OnTriggerStay2D(Collider2D other)
    {
        var attractable = other.GetComponent<IAttractable>();

        if(attractable == null)
        {
            return;
        }

        var toAttractorVector = (Vector2)transform.position - attractable.Rigidbody2D.position;
        var distance = toAttractorVector.magnitude;
        // With damping 0.5 and force 1, a body 2 units away keeps half its velocity and gains 0.5
        // toward the magnet; at 0.5 units the added pull is 2.
        attractable.Rigidbody2D.velocity = 
            attractable.Rigidbody2D.velocity * (1 - velocityDamping) 
            + toAttractorVector.normalized * force / distance;
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        var attractable = other.GetComponent<IAttractable>();

        if (attractable == null)
        {
            return;
        }

        // Leaving the field stops the body rather than letting it keep its velocity.
        attractable.Rigidbody2D.velocity = Vector2.zero;
    }

    public bool Active
    {
        get { return active; }
        set {
            active = value;
            coll2D.enabled = active;

            if(active)
            {
                particleSystem.Stop();
                particleSystem.Play();
            }
        }
    }

    public float Force
    {
        get { return force;}
        set { force = value; }
    }

    public float Radius
    {
        get { return coll2D.radius; }
        set { coll2D.radius = value; }
    }
}
