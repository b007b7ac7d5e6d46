/*
 * Object pool for Star components that adds no behaviour of its own.
 */
using UnityEngine;

public class StarPool : ObjectPool<Star>
{
}
