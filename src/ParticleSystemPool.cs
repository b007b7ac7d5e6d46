using UnityEngine;

/// <summary>
/// Skips particle effects that a user has marked taken.
/// </summary>
public class ParticleSystemPool : ObjectPool<PooledPartitionSystem>
{
    protected override bool IsObjectAvailable(PooledPartitionSystem pooledObject)
    {
        return pooledObject.isAvailable;
    }
}
