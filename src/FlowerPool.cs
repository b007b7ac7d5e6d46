/*
 * Object pool for Flower components that adds no behaviour of its own.
 */
using UnityEngine;

public class FlowerPool : ObjectPool<Flower>
{
}
