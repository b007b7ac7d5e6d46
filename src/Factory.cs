/*
 * Gives read-only access to object pools assigned in the Inspector: pools for stars, flowers and
 * jump indicators, and particle pools for waterfall clouds in front and behind and for the star
 * and flower collection effects. It creates nothing itself. Each property returns the serialized
 * reference, which is null if it was not assigned.
 */
using UnityEngine;

public class Factory : MonoBehaviour
{
    [SerializeField]
    private StarPool starPool;

    [SerializeField]
    private FlowerPool flowerPool;

    [SerializeField]
    private JumpIndicatorPool jumpIndicatorPool;

	[SerializeField]
	private ParticleSystemPool waterfallFrontCloudsPool;

	[SerializeField]
	private ParticleSystemPool waterfallBackCloudsPool;

	[SerializeField]
	private ParticleSystemPool starCollectedEffectPool;

	[SerializeField]
	private ParticleSystemPool flowerCollectedEffectPool;

    public StarPool StarPool
    {
        get
        {
            return starPool;
        }
    }

    public FlowerPool FlowerPool
    {
        get
        {
            return flowerPool;
        }
    }

    public JumpIndicatorPool JumpIndicatorPool
    {
        get
        {
            return jumpIndicatorPool;
        }
    }

	public ParticleSystemPool WaterfallFrontCloudsPool
	{
		get
		{
			return waterfallFrontCloudsPool;
		}
	}

	public ParticleSystemPool WaterfallBackCloudsPool
	{
		get
		{
			return waterfallBackCloudsPool;
		}
	}

	public ParticleSystemPool StarCollectedEffectPool
	{
		get
		{
			return starCollectedEffectPool;
		}
	}

	public ParticleSystemPool FlowerCollectedEffectPool
	{
		get
		{
			return flowerCollectedEffectPool;
		}
	}
}
