/*
 * Marks a pooled particle system as free or in use through isAvailable, which starts true, and
 * caches its ParticleSystem in Awake.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class PooledParticleSystem : MonoBehaviour
{
    public bool isAvailable = true;

    public ParticleSystem ParticleSystem { get; private set; }

    private void Awake()
    {
        ParticleSystem = GetComponent<ParticleSystem>();
    }
}
