using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of a prefab kept under this object: Obtain hands out a free copy or makes one,
/// Release deactivates a copy and takes it back under the pool.
/// </summary>
public class ObjectPool<T> : MonoBehaviour where T : Component
{
	[SerializeField]
	private T prefab;

	private readonly List<T> objects = new List<T>();

	/// <summary>
	/// A free pooled object, or a new copy of the prefab made under the pool; the caller activates
	/// and positions it.
	/// </summary>
	public T Obtain()
	{
		// Copies destroyed elsewhere (e.g. with an unloaded scene) are dropped.
		objects.RemoveAll(pooledObject => pooledObject == null);

		foreach (var pooledObject in objects)
		{
			if (IsObjectAvailable(pooledObject))
			{
				return pooledObject;
			}
		}

		var newObject = Instantiate(prefab, transform);
		objects.Add(newObject);
		return newObject;
	}

	/// <summary>
	/// Deactivates the object and parents it back under the pool, so it outlives the level that
	/// held it.
	/// </summary>
	public void Release(T pooledObject)
	{
		pooledObject.gameObject.SetActive(false);
		pooledObject.transform.SetParent(transform);
	}

	/// <summary>
	/// By default an object is free while its GameObject is inactive.
	/// </summary>
	protected virtual bool IsObjectAvailable(T pooledObject)
	{
		return !pooledObject.gameObject.activeSelf;
	}
}
