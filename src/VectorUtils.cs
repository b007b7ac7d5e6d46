using UnityEngine;

/// <summary>
/// Vector and colour helpers: copies with one component changed, and a few random and polar vectors.
/// </summary>
public static class VectorUtils
{
	/// <summary>
	/// The colour with its alpha replaced.
	/// </summary>
	public static Color SetA(this Color color, float a)
	{
		color.a = a;
		return color;
	}

	public static Vector2 SetX(this Vector2 vector, float x)
	{
		vector.x = x;
		return vector;
	}

	public static Vector3 SetX(this Vector3 vector, float x)
	{
		vector.x = x;
		return vector;
	}

	public static Vector3 SetY(this Vector3 vector, float y)
	{
		vector.y = y;
		return vector;
	}

	public static Vector3 SetXY(this Vector3 vector, float x, float y)
	{
		vector.x = x;
		vector.y = y;
		return vector;
	}

	public static Vector2 AddX(this Vector2 vector, float x)
	{
		vector.x += x;
		return vector;
	}

	public static Vector2 AddY(this Vector2 vector, float y)
	{
		vector.y += y;
		return vector;
	}

	public static Vector3 AddY(this Vector3 vector, float y)
	{
		vector.y += y;
		return vector;
	}

	/// <summary>
	/// The vector mirrored horizontally (x negated).
	/// </summary>
	public static Vector2 ReflectX(this Vector2 vector)
	{
		vector.x = -vector.x;
		return vector;
	}

	public static Vector3 ReflectX(this Vector3 vector)
	{
		vector.x = -vector.x;
		return vector;
	}

	/// <summary>
	/// A vector of random direction whose length is uniform in [minLength, maxLength].
	/// </summary>
	public static Vector2 GetRandomPolar(float minLength, float maxLength)
	{
		var angle = Random.Range(0f, 2f * Mathf.PI);
		var length = Random.Range(minLength, maxLength);
		return new Vector2(Mathf.Cos(angle) * length, Mathf.Sin(angle) * length);
	}

	/// <summary>
	/// Cartesian point of the cylindrical coordinates (radius, angle in radians, z).
	/// </summary>
	public static Vector3 CylindricalCoordinate(float radius, float angle, float z)
	{
		return new Vector3(Mathf.Cos(angle) * radius, Mathf.Sin(angle) * radius, z);
	}

	/// <summary>
	/// The dominant axis direction of the vector; Center for a zero vector.
	/// </summary>
	public static Direction.PlanarCenter GetDirection2D(Vector2 vector)
	{
		if (vector.x == 0f && vector.y == 0f)
		{
			return Direction.PlanarCenter.Center;
		}

		if (Mathf.Abs(vector.x) >= Mathf.Abs(vector.y))
		{
			return vector.x < 0f ? Direction.PlanarCenter.Left : Direction.PlanarCenter.Right;
		}

		return vector.y < 0f ? Direction.PlanarCenter.Down : Direction.PlanarCenter.Up;
	}
}
