// Stand-in for Unity's rendering and animation (materials, renderers, meshes, sprites, particle systems, Animator with timed events): values kept, nothing drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>A shader asset, known by name only.</summary>
	public class Shader : Object
	{
		/// <summary>Every shader exists here: returns one of that name.</summary>
		public static Shader Find(string name)
		{
			return new Shader { name = name };
		}
	}

	/// <summary>A material: named colours are kept; float properties change nothing drawn here.</summary>
	public class Material : Object
	{
		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();

		public Material(Shader shader)
		{
			name = shader != null ? shader.name : "";
		}

		/// <summary>The main colour, the "_Color" property.</summary>
		public Color color
		{
			get { return GetColor("_Color"); }
			set { SetColor("_Color", value); }
		}

		public void SetColor(string name, Color value)
		{
			colors[name] = value;
		}

		/// <summary>White when never set.</summary>
		public Color GetColor(string name)
		{
			return colors.TryGetValue(name, out Color value) ? value : Color.white;
		}

		public void SetFloat(string name, float value)
		{
		}
	}

	/// <summary>Draws an object (here: keeps its material, sorting layer and on/off state).</summary>
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material sharedMaterial { get; set; }
		public string sortingLayerName { get; set; } = "Default";

		/// <summary>The renderer's material (not instanced per renderer here).</summary>
		public Material material
		{
			get { return sharedMaterial; }
			set { sharedMaterial = value; }
		}
	}

	public class MeshRenderer : Renderer
	{
	}

	public class LineRenderer : Renderer
	{
	}

	/// <summary>Draws a sprite tinted by color.</summary>
	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	/// <summary>Mesh data, which only a renderer would read.</summary>
	public class Mesh : Object
	{
		public void SetVertices(List<Vector3> inVertices)
		{
		}
	}

	/// <summary>Holds the mesh a MeshRenderer draws.</summary>
	public class MeshFilter : Component
	{
		public Mesh sharedMesh { get; set; }
	}

	/// <summary>A blank image placeholder; the scene code makes one with new Sprite { name = ... }.</summary>
	public class Sprite : Object
	{
	}

	/// <summary>
	/// A particle effect: no particles are simulated; module values are kept. Modules are
	/// views onto the system, as in Unity, so setting a module's property changes the system.
	/// </summary>
	public class ParticleSystem : Component
	{
		private MinMaxCurve emissionRate = 10;
		private Vector3 shapeScale = Vector3.one;
		private MinMaxCurve velocityX;

		/// <summary>A constant or a random value between two constants.</summary>
		public struct MinMaxCurve
		{
			public float constantMin;
			public float constantMax;

			public static implicit operator MinMaxCurve(float constant)
			{
				return new MinMaxCurve { constantMin = constant, constantMax = constant };
			}
		}

		public struct EmissionModule
		{
			internal ParticleSystem system;

			public MinMaxCurve rateOverTime
			{
				get { return system.emissionRate; }
				set { system.emissionRate = value; }
			}
		}

		public struct ShapeModule
		{
			internal ParticleSystem system;

			public Vector3 scale
			{
				get { return system.shapeScale; }
				set { system.shapeScale = value; }
			}
		}

		public struct VelocityOverLifetimeModule
		{
			internal ParticleSystem system;

			public MinMaxCurve x
			{
				get { return system.velocityX; }
				set { system.velocityX = value; }
			}
		}

		/// <summary>The colliders whose volumes trigger particle callbacks.</summary>
		public struct TriggerModule
		{
			/// <summary>No particles, so nothing to trigger.</summary>
			public void SetCollider(int index, Component collider)
			{
			}
		}

		public EmissionModule emission
		{
			get { return new EmissionModule { system = this }; }
		}

		public ShapeModule shape
		{
			get { return new ShapeModule { system = this }; }
		}

		public VelocityOverLifetimeModule velocityOverLifetime
		{
			get { return new VelocityOverLifetimeModule { system = this }; }
		}

		public TriggerModule trigger
		{
			get { return new TriggerModule(); }
		}

		public void Play()
		{
		}

		public void Stop()
		{
		}
	}

	/// <summary>
	/// Stands in for animation clips' events: the scene code adds timed events for a
	/// trigger with AddEvent; SetTrigger then sends each event's function to the object's behaviours once its
	/// time has passed in scaled game time, as an animation clip's events do.
	/// </summary>
	public class Animator : Behaviour
	{
		[Serializable]
		private class TimedEvent
		{
			public string trigger;
			public string function;
			public float time;
		}

		private List<TimedEvent> events = new List<TimedEvent>();
		/// <summary>Events under way: their function and the time left, soonest first.</summary>
		private List<TimedEvent> pending = new List<TimedEvent>();

		/// <summary>A stable id for a parameter name (FNV-1a).</summary>
		public static int StringToHash(string name)
		{
			uint hash = 2166136261;
			foreach (char c in name)
			{
				hash = (hash ^ c) * 16777619;
			}
			return (int) hash;
		}

		/// <summary>Only animation clips would read the parameters, and there are none.</summary>
		public void SetBool(int id, bool value)
		{
		}

		/// <summary>Starts the events added for this trigger.</summary>
		public void SetTrigger(string name)
		{
			foreach (TimedEvent e in events)
			{
				if (e.trigger == name)
				{
					var run = new TimedEvent { function = e.function, time = e.time };
					int at = pending.FindIndex(p => p.time > run.time);
					pending.Insert(at < 0 ? pending.Count : at, run);
				}
			}
		}

		/// <summary>Stand-in for an animation clip's event: after SetTrigger(trigger), calls function at time seconds.</summary>
		public void AddEvent(string trigger, float time, string function)
		{
			events.Add(new TimedEvent { trigger = trigger, time = time, function = function });
		}

		/// <summary>Advances the events of every live, enabled animator by dt seconds of scaled time.</summary>
		internal static void Step(float dt)
		{
			foreach (Animator animator in FindLive<Animator>())
			{
				if (animator == null || !animator.enabled || animator.pending.Count == 0)
				{
					continue;
				}
				var due = new List<TimedEvent>();
				foreach (TimedEvent run in animator.pending)
				{
					run.time -= dt;
					if (run.time <= 0)
					{
						due.Add(run);
					}
				}
				animator.pending.RemoveAll(due.Contains);
				foreach (TimedEvent run in due)
				{
					if (animator != null)
					{
						animator.gameObject.SendToBehaviours(run.function, null);
					}
				}
			}
		}
	}
}
