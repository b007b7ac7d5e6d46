using UnityEngine;

/// <summary>
/// A body that a magnet can pull.
/// </summary>
public interface IAttractable
{
	Rigidbody2D Rigidbody2D { get; }

	/// <summary>
	/// Called when the body enters the attractor's field.
	/// </summary>
	void AttractionStarted(GameObject attractor);
}
