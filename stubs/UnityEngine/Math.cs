// Stand-in for UnityEngine's math value types and helpers (Vector2, Vector3, Quaternion, Color, LayerMask, Mathf, Random).
using System;

namespace UnityEngine
{
	/// <summary>A 2D vector or point.</summary>
	[Serializable]
	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) => (this.x, this.y) = (x, y);

		public static Vector2 zero => default;
		public float sqrMagnitude => x * x + y * y;
		public float magnitude => MathF.Sqrt(sqrMagnitude);
		public Vector2 normalized => magnitude > 1e-5f ? this / magnitude : zero;

		public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
		public static Vector2 Lerp(Vector2 a, Vector2 b, float t) => a + (b - a) * Mathf.Clamp(t, 0, 1);

		/// <summary>Unsigned angle in degrees between the two directions.</summary>
		public static float Angle(Vector2 a, Vector2 b)
		{
			float d = MathF.Sqrt(a.sqrMagnitude * b.sqrMagnitude);
			return d < 1e-15f ? 0 : MathF.Acos(Mathf.Clamp((a.x * b.x + a.y * b.y) / d, -1, 1)) * 180f / Mathf.PI;
		}

		public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
		public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
		public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
		public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
		public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
		public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
	}

	/// <summary>A 3D vector or point.</summary>
	[Serializable]
	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);

		public static Vector3 zero => default;
		public static Vector3 one => new Vector3(1, 1, 1);
		public float sqrMagnitude => x * x + y * y + z * z;
		public float magnitude => MathF.Sqrt(sqrMagnitude);

		public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
		internal static Vector3 Mul(Vector3 a, Vector3 b) => new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
		internal static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(D(a.x, b.x), D(a.y, b.y), D(a.z, b.z));
		private static float D(float a, float b) => b == 0 ? 0 : a / b;

		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
	}

	/// <summary>A rotation (unit quaternion); only the transforms compose and apply it.</summary>
	[Serializable]
	public struct Quaternion
	{
		internal float x, y, z, w;

		internal Quaternion(float x, float y, float z, float w) => (this.x, this.y, this.z, this.w) = (x, y, z, w);

		internal static Quaternion identity => new Quaternion(0, 0, 0, 1);
		internal Quaternion Inverse => new Quaternion(-x, -y, -z, w);

		internal static Quaternion Mul(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
			a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);

		/// <summary>Rotates the point.</summary>
		internal Vector3 Rotate(Vector3 v)
		{
			var r = Mul(Mul(this, new Quaternion(v.x, v.y, v.z, 0)), Inverse);
			return new Vector3(r.x, r.y, r.z);
		}
	}

	/// <summary>An RGBA colour with components 0..1.</summary>
	[Serializable]
	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b, float a = 1) => (this.r, this.g, this.b, this.a) = (r, g, b, a);

		public static Color white => new Color(1, 1, 1);
		public static Color red => new Color(1, 0, 0);
		public static Color green => new Color(0, 1, 0);
		public static Color blue => new Color(0, 0, 1);
		public static Color yellow => new Color(1, 0.92f, 0.016f);

		public static Color Lerp(Color x, Color y, float t)
		{
			t = Mathf.Clamp(t, 0, 1);
			return new Color(x.r + (y.r - x.r) * t, x.g + (y.g - x.g) * t, x.b + (y.b - x.b) * t, x.a + (y.a - x.a) * t);
		}
	}

	/// <summary>A bit set of layers; bit n stands for GameObject layer n.</summary>
	[Serializable]
	public struct LayerMask
	{
		private int mask;

		public static implicit operator int(LayerMask m) => m.mask;
		public static implicit operator LayerMask(int v) => new LayerMask { mask = v };
	}

	/// <summary>Float math helpers.</summary>
	public static class Mathf
	{
		public const float PI = MathF.PI;

		public static float Abs(float v) => Math.Abs(v);
		public static int Abs(int v) => Math.Abs(v);
		public static float Min(float a, float b) => a < b ? a : b;
		public static int Min(int a, int b) => a < b ? a : b;
		public static float Max(float a, float b) => a > b ? a : b;
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static int Clamp(int v, int min, int max) => v < min ? min : v > max ? max : v;
		public static int FloorToInt(float v) => (int)MathF.Floor(v);
		public static int RoundToInt(float v) => (int)MathF.Round(v, MidpointRounding.ToEven);
		public static float Sin(float v) => MathF.Sin(v);
		public static float Cos(float v) => MathF.Cos(v);

		/// <summary>True when the two values differ by less than a small relative tolerance.</summary>
		public static bool Approximately(float a, float b) => Math.Abs(b - a) < Math.Max(1e-6f * Math.Max(Math.Abs(a), Math.Abs(b)), float.Epsilon * 8);
	}

	/// <summary>Seedable random numbers; the host seeds it the same way at each reset, so runs repeat.</summary>
	public static class Random
	{
		private static System.Random rng = new System.Random(0);

		public static void InitState(int seed) => rng = new System.Random(seed);

		/// <summary>An int in [min, max), or min when max &lt;= min.</summary>
		public static int Range(int min, int max) => max <= min ? min : rng.Next(min, max);

		/// <summary>A float in [min, max], both ends included.</summary>
		public static float Range(float min, float max) => min + (max - min) * (rng.Next(0, (1 << 24) + 1) / (float)(1 << 24));
	}
}
