// Stand-in for UnityEngine's GameObject, Component, Behaviour and MonoBehaviour, with the lifecycle messages sent by name.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	/// <summary>A node of the scene tree holding components; it always has a Transform (a RectTransform for UI).</summary>
	public sealed class GameObject : Object
	{
		/// <summary>Every GameObject not destroyed, in creation order.</summary>
		internal static readonly List<GameObject> all = new List<GameObject>();

		/// <summary>Above zero while a scene builds: its objects wake when the build is over.</summary>
		internal static int suspended;

		internal readonly List<Component> components = new List<Component>();
		internal SceneManager.Loaded home;
		internal bool asset;
		private bool selfActive = true;

		public int layer { get; set; }
		public Transform transform { get; internal set; }

		/// <summary>The object itself.</summary>
		public GameObject gameObject => this;

		/// <summary>A new object in the active scene (or the scene being built) with the given components.</summary>
		public GameObject(string name, params Type[] types)
		{
			this.name = name;
			home = SceneManager.Current;
			all.Add(this);
			transform = new Transform();
			transform.gameObject = this;
			components.Add(transform);
			Array.ForEach(types, t => AddComponent(t));
		}

		/// <summary>An empty copy of the source's own state, for Instantiate.</summary>
		internal GameObject(GameObject source)
		{
			name = source.name;
			selfActive = source.selfActive;
			layer = source.layer;
			home = SceneManager.Current;
			all.Add(this);
		}

		public bool activeSelf => selfActive;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transform; t is not null; t = t.up)
					if (!t.gameObject.selfActive)
						return false;
				return true;
			}
		}

		internal GameObject Root => transform.up is null ? this : transform.up.gameObject.Root;

		/// <summary>True for a prefab asset and everything under it.</summary>
		internal bool IsAsset => Root.asset;

		/// <summary>Active in the hierarchy, not destroyed and not part of an asset.</summary>
		internal bool IsLive => activeInHierarchy && !IsAsset && !destroyed;

		public void SetActive(bool value)
		{
			if (selfActive == value)
				return;
			selfActive = value;
			Sync(this);
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		/// <summary>Adds the [RequireComponent] types first; a UI type turns the transform into a RectTransform.</summary>
		public Component AddComponent(Type type)
		{
			bool rect = false;
			for (Type t = type; t != null; t = t.BaseType)
				rect |= t == typeof(Canvas) || t == typeof(CanvasGroup) || t.Namespace == "UnityEngine.UI" || t.Namespace == "UnityEngine.EventSystems";
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type need in r.types)
					if (need != null && !need.IsAbstract && components.Find(need.IsInstanceOfType) is null)
						AddComponent(need);
			if ((rect || type == typeof(RectTransform)) && !(transform is RectTransform))
			{
				var rt = new RectTransform();
				rt.TakeOver(transform);
				components[components.IndexOf(transform)] = rt;
				transform.destroyed = true;
				transform = rt;
			}
			if (typeof(Transform).IsAssignableFrom(type))
				return transform;
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			components.Add(c);
			(c as MonoBehaviour)?.Sync();
			return c;
		}

		/// <summary>The components assignable to T (a class or an interface) on the objects, in order.</summary>
		internal static List<T> Of<T>(IEnumerable<GameObject> objects)
		{
			var found = new List<T>();
			foreach (GameObject g in objects)
				foreach (Component c in g.components)
					if (c is T t)
						found.Add(t);
			return found;
		}

		internal static T First<T>(List<T> found) => found.Count > 0 ? found[0] : default;

		public T GetComponent<T>() => First(Of<T>(new[] { this }));
		public T[] GetComponents<T>() => Of<T>(new[] { this }).ToArray();

		/// <summary>Depth first from this object; inactive objects are skipped unless includeInactive.</summary>
		public T GetComponentInChildren<T>(bool includeInactive = false) => First(Children<T>(includeInactive));
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Children<T>(includeInactive).ToArray();
		private List<T> Children<T>(bool includeInactive) => Of<T>(includeInactive || activeInHierarchy ? Subtree(includeInactive) : new List<GameObject>());

		public T GetComponentInParent<T>()
		{
			var line = new List<GameObject>();
			for (Transform t = transform; t is not null; t = t.up)
				line.Add(t.gameObject);
			return First(Of<T>(line));
		}

		/// <summary>This object and its descendants, depth first (inactive branches only when asked).</summary>
		internal List<GameObject> Subtree(bool includeInactive)
		{
			var list = new List<GameObject>();
			void Walk(GameObject g)
			{
				if (!includeInactive && !g.selfActive)
					return;
				list.Add(g);
				g.transform.children.ForEach(c => Walk(c.gameObject));
			}
			Walk(this);
			return list;
		}

		/// <summary>Brings every behaviour of the subtree in line with its state (Awake, OnEnable, OnDisable).</summary>
		internal static void Sync(GameObject root)
		{
			if (suspended == 0)
				foreach (MonoBehaviour b in Of<MonoBehaviour>(root.Subtree(true)))
					b.Sync();
		}

		/// <summary>Calls the method (0 or 1 parameter, private too) on each enabled behaviour of this active object.</summary>
		internal void SendToBehaviours(string method, object arg)
		{
			if (!destroyed && activeInHierarchy)
				foreach (MonoBehaviour b in Of<MonoBehaviour>(new[] { this }))
					if (b.enabled && !b.destroyed)
						b.Send(method, arg);
		}
	}

	/// <summary>Base of everything attached to a GameObject.</summary>
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;

		public override string name
		{
			get => gameObject.name;
			set => gameObject.name = value;
		}

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T[] GetComponents<T>() => gameObject.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => gameObject.GetComponentInParent<T>();
	}

	/// <summary>A component that can be enabled and disabled.</summary>
	public class Behaviour : Component
	{
		private bool enabledState = true;

		public bool enabled
		{
			get => enabledState;
			set
			{
				if (enabledState == value)
					return;
				enabledState = value;
				(this as MonoBehaviour)?.Sync();
			}
		}
	}

	/// <summary>A script: lifecycle messages (Awake, OnEnable, Start, Update...) are found by name, private ones too.</summary>
	public class MonoBehaviour : Behaviour
	{
		/// <summary>Awake was sent; OnEnable was sent and OnDisable not since; Start was sent.</summary>
		internal bool awoken, live, started;

		/// <summary>Set when a behaviour goes live, so the host looks for behaviours to Start.</summary>
		internal static bool fresh;

		private static readonly Dictionary<(Type, string), (MethodInfo, bool)> messages = new Dictionary<(Type, string), (MethodInfo, bool)>();

		public Coroutine StartCoroutine(IEnumerator routine) => Coroutine.Start(this, routine);
		public void StopCoroutine(Coroutine routine) => routine?.Stop();

		/// <summary>Awake once the object is first active (and not an asset); OnEnable or OnDisable as it goes live or not.</summary>
		internal void Sync()
		{
			if (GameObject.suspended > 0 || destroyed)
				return;
			GameObject g = gameObject;
			bool active = g.activeInHierarchy && !g.IsAsset;
			if (active && !awoken)
			{
				awoken = true;
				Send("Awake");
				active = !destroyed && g.activeInHierarchy;
			}
			if (active && enabled && !live)
			{
				live = fresh = true;
				Send("OnEnable");
			}
			else if (live && !(active && enabled))
			{
				Disable();
				if (!active)
					Coroutine.StopAll(this);
			}
		}

		internal void Disable()
		{
			if (!live)
				return;
			live = false;
			Send("OnDisable");
		}

		/// <summary>
		/// Invokes the named method (0 or 1 parameter) if the script has one; a returned IEnumerator runs as a
		/// coroutine; an exception is logged and the caller goes on, as Unity does.
		/// </summary>
		internal void Send(string message, object arg = null)
		{
			Type type = GetType();
			if (!messages.TryGetValue((type, message), out var found))
			{
				MethodInfo m = null;
				for (Type t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
					m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == message && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
				messages[(type, message)] = found = (m, m != null && m.GetParameters().Length == 1);
			}
			try
			{
				if (found.Item1?.Invoke(this, found.Item2 ? new[] { arg } : null) is IEnumerator routine)
					StartCoroutine(routine);
			}
			catch (Exception e)
			{
				Debug.LogException(e is TargetInvocationException t ? t.InnerException : e);
			}
		}
	}
}
