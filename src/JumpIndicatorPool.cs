/*
 * Object pool for JumpIndicator components that adds no behaviour of its own.
 */
using UnityEngine;

public class JumpIndicatorPool : ObjectPool<JumpIndicator>
{
}
