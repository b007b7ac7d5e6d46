/*
 * Pool of pooled particle systems that reads availability from each entry's own isAvailable flag.
 */
using UnityEngine;

public class ParticleSystemPool : ObjectPool<PooledParticleSystem>
{
    protected override bool IsObjectAvailable(PooledParticleSystem pooledObject)
    {
        return pooledObject.isAvailable;
    }
}
