// Stand-in for UnityEngine's 2D physics (Rigidbody2D, colliders, triggers, area effector), plain but real.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>How AddForceAtPosition applies its force: over the next step, or at once.</summary>
	public enum ForceMode2D
	{
		Force,
		Impulse
	}

	/// <summary>
	/// A body moved by Physics2D.Step: gravity, forces, linear damping, velocity. Its position is its
	/// transform's world position; a kinematic body moves by its velocity only and is never pushed out.
	/// </summary>
	public class Rigidbody2D : Component
	{
		public float mass = 1f;
		/// <summary>Linear damping.</summary>
		public float drag;
		public float gravityScale = 1f;
		public bool isKinematic;
		/// <summary>A body not simulated does not move, and its colliders are out of the physics.</summary>
		public bool simulated = true;
		public Vector2 velocity;
		/// <summary>Degrees per second.</summary>
		public float angularVelocity;
		private Vector2 force;
		private float torque;
		/// <summary>How far the last step's integration moved the body.</summary>
		internal Vector2 moved;

		public Vector2 position
		{
			get
			{
				Vector3 p = transform.position;
				return new Vector2(p.x, p.y);
			}
			set
			{
				transform.position = new Vector3(value.x, value.y, transform.position.z);
			}
		}

		/// <summary>Degrees about z, the transform's world rotation (shapes are taken unrotated).</summary>
		public float rotation
		{
			get
			{
				Quaternion q = transform.rotation;
				return 2f * MathF.Atan2(q.z, q.w) * (180f / MathF.PI);
			}
			set
			{
				float h = value * (MathF.PI / 360f);
				transform.rotation = new Quaternion(0f, 0f, MathF.Sin(h), MathF.Cos(h));
			}
		}

		/// <summary>Pushes the body at a world point, which also spins it about its position.</summary>
		public void AddForceAtPosition(Vector2 force, Vector2 position, ForceMode2D mode)
		{
			if (isKinematic)
				return;
			Vector2 r = position - this.position;
			float t = r.x * force.y - r.y * force.x;
			if (mode == ForceMode2D.Force)
			{
				this.force += force;
				torque += t;
				return;
			}
			velocity += force / mass;
			angularVelocity += t / Inertia() * (180f / MathF.PI);
		}

		/// <summary>Adds a force for the next step (the area effector's push).</summary>
		internal void AddForce(Vector2 f)
		{
			force += f;
		}

		/// <summary>Moment of inertia of a box as large as the body's first collider.</summary>
		private float Inertia()
		{
			var c = GetComponentInChildren<Collider2D>();
			if (c == null)
				return mass * 0.1f;
			var s = c.World();
			float ex = (s.max.x - s.min.x) * 0.5f, ey = (s.max.y - s.min.y) * 0.5f;
			return mass * MathF.Max((ex * ex + ey * ey) / 3f, 0.001f);
		}

		/// <summary>One step: semi-implicit Euler with gravity, forces and damping.</summary>
		internal void Integrate(float dt)
		{
			if (!isKinematic)
			{
				velocity += (Physics2D.gravity * gravityScale + force / mass) * dt;
				velocity *= 1f / (1f + dt * drag);
				if (torque != 0f)
					angularVelocity += torque / Inertia() * (180f / MathF.PI) * dt;
			}
			force = new Vector2(0f, 0f);
			torque = 0f;
			moved = velocity * dt;
			if (moved.x != 0f || moved.y != 0f)
				position += moved;
			if (angularVelocity != 0f)
				rotation += angularVelocity * dt;
		}
	}

	/// <summary>
	/// A 2D shape on a GameObject; its world shape follows the transform's position and lossyScale (a
	/// negative scale mirrors the offset). Solid unless isTrigger.
	/// </summary>
	public abstract class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;

		/// <summary>The Rigidbody2D on this object or a parent, if any.</summary>
		public Rigidbody2D attachedRigidbody => GetComponentInParent<Rigidbody2D>();

		/// <summary>The shape in world space around its centre, with the transform's scale.</summary>
		internal abstract Physics2D.Shape Shape(Vector2 centre, Vector2 scale);

		internal Physics2D.Shape World()
		{
			Vector3 p = transform.position, s = transform.lossyScale;
			var shape = Shape(new Vector2(p.x + offset.x * s.x, p.y + offset.y * s.y), new Vector2(s.x, s.y));
			shape.col = this;
			return shape;
		}
	}

	/// <summary>A box of size, centred on offset.</summary>
	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1f, 1f);

		internal override Physics2D.Shape Shape(Vector2 c, Vector2 s)
		{
			return Physics2D.Shape.Box(c, MathF.Abs(size.x * s.x) * 0.5f, MathF.Abs(size.y * s.y) * 0.5f);
		}
	}

	/// <summary>A circle of radius, centred on offset.</summary>
	public class CircleCollider2D : Collider2D
	{
		public float radius = 0.5f;

		internal override Physics2D.Shape Shape(Vector2 c, Vector2 s)
		{
			float r = radius * MathF.Max(MathF.Abs(s.x), MathF.Abs(s.y));
			return Physics2D.Shape.Circle(c, r);
		}
	}

	/// <summary>A polygon of points (local, around offset), taken by its bounds.</summary>
	public class PolygonCollider2D : Collider2D
	{
		public Vector2[] points = { new Vector2(-0.5f, -0.5f), new Vector2(0.5f, -0.5f), new Vector2(0.5f, 0.5f), new Vector2(-0.5f, 0.5f) };

		internal override Physics2D.Shape Shape(Vector2 c, Vector2 s)
		{
			var shape = Physics2D.Shape.Box(c, 0f, 0f);
			foreach (var p in points)
			{
				float x = c.x + p.x * s.x, y = c.y + p.y * s.y;
				shape.min = new Vector2(MathF.Min(shape.min.x, x), MathF.Min(shape.min.y, y));
				shape.max = new Vector2(MathF.Max(shape.max.x, x), MathF.Max(shape.max.y, y));
			}
			return shape;
		}
	}

	/// <summary>Argument of OnCollisionEnter2D. This stand-in sends no collision messages: src's only handler is empty.</summary>
	public class Collision2D
	{
	}

	/// <summary>
	/// Pushes every non-kinematic body whose solid collider is inside this object's colliders with a
	/// force of forceMagnitude along forceAngle (degrees, world), each step.
	/// </summary>
	public class AreaEffector2D : Behaviour
	{
		public float forceAngle;
		public float forceMagnitude;

		internal void Push(List<Physics2D.Shape> all)
		{
			float a = forceAngle * (MathF.PI / 180f);
			var f = new Vector2(MathF.Cos(a) * forceMagnitude, MathF.Sin(a) * forceMagnitude);
			var pushed = new HashSet<Rigidbody2D>();
			foreach (var mine in all)
			{
				if (mine.col.gameObject != gameObject)
					continue;
				foreach (var s in all)
					if (s.body != null && s.body != mine.body && !s.body.isKinematic && !s.col.isTrigger
						&& Physics2D.Overlap(mine, s, 0f) && pushed.Add(s.body))
						s.body.AddForce(f);
			}
		}
	}

	/// <summary>The 2D physics world: gravity, the fixed step, and overlap queries.</summary>
	public static class Physics2D
	{
		public static Vector2 gravity = new Vector2(0f, -9.81f);
		/// <summary>Shapes this close count as touching for triggers, so resting contacts don't flicker.</summary>
		private const float Skin = 0.01f;
		/// <summary>Coulomb friction of every contact (Unity's default material).</summary>
		private const float Friction = 0.4f;
		/// <summary>Trigger pairs that overlapped at the last step.</summary>
		private static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();

		internal static void Reset() => touching.Clear();

		/// <summary>A collider's world bounds (and circle radius, r, or -1 for a box) for one step.</summary>
		internal sealed class Shape
		{
			public Collider2D col;
			public Rigidbody2D body;
			public Vector2 min, max;
			public float r = -1f;

			public static Shape Box(Vector2 c, float hx, float hy)
			{
				return new Shape { min = new Vector2(c.x - hx, c.y - hy), max = new Vector2(c.x + hx, c.y + hy) };
			}

			public static Shape Circle(Vector2 c, float r)
			{
				var shape = Box(c, r, r);
				shape.r = r;
				return shape;
			}

			public float X => (min.x + max.x) * 0.5f;
			public float Y => (min.y + max.y) * 0.5f;
		}

		/// <summary>Fills results with the colliders on layerMask's layers touching the circle; returns their count.</summary>
		public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask)
		{
			var q = Shape.Circle(point, radius);
			int n = 0;
			foreach (var s in Shapes())
				if (n < results.Length && (layerMask & (1 << s.col.gameObject.layer)) != 0 && Overlap(q, s, 0f))
					results[n++] = s.col;
			return n;
		}

		/// <summary>
		/// One fixed step: effector forces, integration, push-out of dynamic bodies from solid colliders,
		/// then trigger Exit/Enter/Stay messages to both objects.
		/// </summary>
		internal static void Step(float dt)
		{
			var effectors = Object.FindLive<AreaEffector2D>();
			if (effectors.Count > 0)
			{
				var before = Shapes();
				foreach (var e in effectors)
					if (e.enabled)
						e.Push(before);
			}
			foreach (var b in Object.FindLive<Rigidbody2D>())
				if (b.simulated)
					b.Integrate(dt);
			var all = Shapes();
			foreach (var a in all)
				Resolve(a, all);
			Triggers(all);
		}

		/// <summary>Every enabled collider of a live object that is not on a non-simulated body.</summary>
		private static List<Shape> Shapes()
		{
			var list = new List<Shape>();
			foreach (var c in Object.FindLive<Collider2D>())
			{
				if (!c.enabled)
					continue;
				var b = c.attachedRigidbody;
				if (b != null && !b.simulated)
					continue;
				var s = c.World();
				s.body = b;
				list.Add(s);
			}
			return list;
		}

		/// <summary>Do two shapes overlap (or come within skin)? Boxes and polygons by bounds, circles as circles.</summary>
		internal static bool Overlap(Shape a, Shape b, float skin)
		{
			if (a.min.x > b.max.x + skin || b.min.x > a.max.x + skin || a.min.y > b.max.y + skin || b.min.y > a.max.y + skin)
				return false;
			if (a.r < 0f && b.r < 0f)
				return true;
			Shape c = a.r >= 0f ? a : b, k = c == a ? b : a;
			float dx, dy, d = c.r + skin;
			if (k.r >= 0f)
			{
				dx = c.X - k.X;
				dy = c.Y - k.Y;
				d += k.r;
			}
			else
			{
				dx = c.X - Math.Clamp(c.X, k.min.x, k.max.x);
				dy = c.Y - Math.Clamp(c.Y, k.min.y, k.max.y);
			}
			return dx * dx + dy * dy <= d * d;
		}

		/// <summary>
		/// Pushes a dynamic body's solid shape out of every other solid shape, by bounds: along the axis on
		/// which they were apart before this step's move, else the least penetration; the velocity into
		/// the contact stops and friction slows the other component.
		/// </summary>
		private static void Resolve(Shape a, List<Shape> all)
		{
			var body = a.body;
			if (body == null || body.isKinematic || a.col.isTrigger)
				return;
			foreach (var o in all)
			{
				if (o.body == body || o.col.isTrigger)
					continue;
				float l = a.max.x - o.min.x, r = o.max.x - a.min.x, dn = a.max.y - o.min.y, up = o.max.y - a.min.y;
				if (l <= 0f || r <= 0f || dn <= 0f || up <= 0f)
					continue;
				Vector2 m = body.moved;
				bool apartX = l - m.x <= 0f || r + m.x <= 0f, apartY = dn - m.y <= 0f || up + m.y <= 0f;
				bool alongY = apartX == apartY ? MathF.Min(up, dn) <= MathF.Min(l, r) : apartY;
				var d = alongY ? new Vector2(0f, up <= dn ? up : -dn) : new Vector2(l < r ? -l : r, 0f);
				body.position += d;
				foreach (var s in all)
					if (s.body == body)
					{
						s.min += d;
						s.max += d;
					}
				Vector2 v = body.velocity;
				if (d.x * v.x < 0f)
				{
					v.y = Slow(v.y, Friction * MathF.Abs(v.x));
					v.x = 0f;
				}
				if (d.y * v.y < 0f)
				{
					v.x = Slow(v.x, Friction * MathF.Abs(v.y));
					v.y = 0f;
				}
				body.velocity = v;
			}
		}

		private static float Slow(float v, float by)
		{
			return MathF.Sign(v) * MathF.Max(0f, MathF.Abs(v) - by);
		}

		/// <summary>
		/// Pairs with a trigger and a body (not both on one body) that touch: Exit for pairs that stopped
		/// (a collider disabled, gone or deactivated too), then Enter for new pairs and Stay for the rest.
		/// </summary>
		private static void Triggers(List<Shape> all)
		{
			var now = new List<(Collider2D a, Collider2D b, bool was)>();
			for (int i = 0; i < all.Count; i++)
				for (int j = i + 1; j < all.Count; j++)
				{
					Shape a = all[i], b = all[j];
					if (a.body == b.body || (!a.col.isTrigger && !b.col.isTrigger) || !Overlap(a, b, Skin))
						continue;
					bool was = touching.Remove((a.col, b.col)) || touching.Remove((b.col, a.col));
					now.Add((a.col, b.col, was));
				}
			var gone = touching;
			touching = new HashSet<(Collider2D, Collider2D)>();
			foreach (var p in now)
				touching.Add((p.a, p.b));
			foreach (var (a, b) in gone)
				Send("OnTriggerExit2D", a, b);
			foreach (var p in now)
				Send(p.was ? "OnTriggerStay2D" : "OnTriggerEnter2D", p.a, p.b);
		}

		/// <summary>Tells both objects, each with the other's collider; nothing if one was destroyed.</summary>
		private static void Send(string message, Collider2D a, Collider2D b)
		{
			if (a == null || b == null)
				return;
			a.gameObject.SendToBehaviours(message, b);
			b.gameObject.SendToBehaviours(message, a);
		}
	}
}
