using System;
using UnityEngine;

/// <summary>
/// Inspector-editable range of floats.
/// </summary>
[Serializable]
public struct FloatRange
{
	public float min;
	public float max;

	public FloatRange(float min, float max)
	{
		this.min = min;
		this.max = max;
	}

	/// <summary>
	/// A uniformly random value in [min, max].
	/// </summary>
	public float GetRandom()
	{
		return UnityEngine.Random.Range(min, max);
	}
}
