// Stand-in for UnityEngine.Object (Instantiate as a deep copy, Destroy, finding), ScriptableObject, prefab assets and the scripting attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>Base of everything the engine manages; a destroyed object equals null and is false.</summary>
	public class Object
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		internal bool destroyed;
		private static readonly List<Object> doomed = new List<Object>();
		private static readonly Dictionary<Type, List<FieldInfo>> copied = new Dictionary<Type, List<FieldInfo>>();
		private static readonly MethodInfo memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);

		public virtual string name { get; set; } = "";

		private static bool Alive(Object o) => o is not null && !o.destroyed;
		public static implicit operator bool(Object o) => Alive(o);
		public static bool operator ==(Object a, Object b) => Alive(a) || Alive(b) ? ReferenceEquals(a, b) : true;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object other) => ReferenceEquals(this, other);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>A copy of the original's whole GameObject tree in the active scene (or a component's copy).</summary>
		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

		/// <summary>A copy placed under parent, keeping the original's local position, rotation and scale.</summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

		/// <summary>Destroys at the end of the current frame.</summary>
		public static void Destroy(Object obj)
		{
			if (Alive(obj))
				doomed.Add(obj);
		}

		public static void DestroyImmediate(Object obj) => Kill(obj);

		/// <summary>Keeps the object's root GameObject across Single scene loads.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			var go = target as GameObject ?? (target as Component)?.gameObject;
			if (go is not null)
				go.Root.home = SceneManagement.SceneManager.Kept;
		}

		public static T FindObjectOfType<T>() where T : Object => GameObject.First(FindLive<T>());

		/// <summary>Every component assignable to T on a live GameObject (active, not an asset), in creation order.</summary>
		internal static List<T> FindLive<T>() => GameObject.Of<T>(GameObject.all.FindAll(g => g.IsLive));

		/// <summary>Destroys everything Destroy asked for this frame, including what their OnDestroy asks for.</summary>
		internal static void Flush()
		{
			while (doomed.Count > 0)
			{
				var now = doomed.ToArray();
				doomed.Clear();
				Array.ForEach(now, Kill);
			}
		}

		internal static void ForgetDoomed() => doomed.Clear();

		/// <summary>Destroys at once: OnDisable, then OnDestroy go to the behaviours, then the objects are gone.</summary>
		internal static void Kill(Object obj)
		{
			if (!Alive(obj) || obj is Transform)
				return;
			var go = obj as GameObject;
			var tree = go?.Subtree(true);
			var behaviours = go is null ? new List<MonoBehaviour>() : GameObject.Of<MonoBehaviour>(tree);
			if (obj is MonoBehaviour mb)
				behaviours.Add(mb);
			behaviours.ForEach(b => b.Disable());
			foreach (MonoBehaviour b in behaviours)
			{
				if (b.awoken)
				{
					b.awoken = false;
					b.Send("OnDestroy");
				}
				Coroutine.StopAll(b);
			}
			obj.destroyed = true;
			if (go is null)
			{
				(obj as Component)?.gameObject.components.Remove((Component)obj);
				return;
			}
			go.transform.Detach();
			foreach (GameObject g in tree)
			{
				g.destroyed = true;
				g.components.ForEach(c => c.destroyed = true);
			}
			GameObject.all.RemoveAll(g => g.destroyed);
		}

		private static Object Clone(Object original, Transform parent)
		{
			var source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject root = CopyTree(source, map);
			foreach (var pair in new List<KeyValuePair<object, object>>(map))
			{
				if (pair.Key is Component from)
					foreach (FieldInfo f in CopiedFields(from.GetType()))
						f.SetValue(pair.Value, Translate(f.GetValue(from), map));
			}
			root.name = source.name + "(Clone)";
			Transform t = root.transform, s = source.transform;
			if (parent is not null)
				t.Adopt(parent);
			else
			{
				t.localPosition = s.position;
				t.localRotation = s.rotation;
				t.localScale = s.lossyScale;
			}
			GameObject.Sync(root);
			return (Object)map[original];
		}

		private static GameObject CopyTree(GameObject source, Dictionary<object, object> map)
		{
			var copy = new GameObject(source);
			map[source] = copy;
			foreach (Component c in source.components)
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
				if (n is Transform nt)
					copy.transform = nt;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, map).transform.Adopt(copy.transform);
			return copy;
		}

		/// <summary>
		/// The fields Instantiate copies: all instance fields below Component, except the engine's bookkeeping (those of
		/// MonoBehaviour, and Transform's links, which are the only Transform fields not of a vector or rotation type).
		/// </summary>
		private static List<FieldInfo> CopiedFields(Type type)
		{
			if (copied.TryGetValue(type, out var list))
				return list;
			list = new List<FieldInfo>();
			for (Type t = type; t != typeof(Component); t = t.BaseType)
			{
				if (t != typeof(MonoBehaviour))
					list.AddRange(Array.FindAll(t.GetFields(Fields), f => t != typeof(Transform) || f.FieldType == typeof(Vector3) || f.FieldType == typeof(Quaternion)));
			}
			return copied[type] = list;
		}

		/// <summary>
		/// A field value for the copy: objects of the copied tree become their copies, delegates on them are re-bound;
		/// arrays, lists, dictionaries, structs and [Serializable] classes are copied deeply; anything else is shared.
		/// </summary>
		private static object Translate(object v, Dictionary<object, object> map)
		{
			if (v is null || v is string || v is Object && !map.ContainsKey(v))
				return v;
			if (map.TryGetValue(v, out var done))
				return done;
			Type type = v.GetType();
			if (type.IsPrimitive || type.IsEnum)
				return v;
			if (v is Delegate d)
			{
				Delegate result = null;
				foreach (Delegate one in d.GetInvocationList())
				{
					bool rebind = one.Target is Object && map.ContainsKey(one.Target);
					result = Delegate.Combine(result, rebind ? Delegate.CreateDelegate(one.GetType(), map[one.Target], one.Method) : one);
				}
				return result;
			}
			if (v is Array a && a.Rank == 1)
			{
				var n = (Array)a.Clone();
				map[v] = n;
				for (int i = 0; i < n.Length; i++)
					n.SetValue(Translate(a.GetValue(i), map), i);
				return n;
			}
			if (type.IsGenericType && (v is IList || v is IDictionary))
			{
				object n = Activator.CreateInstance(type);
				map[v] = n;
				if (v is IList list)
					foreach (object x in list)
						((IList)n).Add(Translate(x, map));
				else
					foreach (DictionaryEntry e in (IDictionary)v)
						((IDictionary)n).Add(Translate(e.Key, map), Translate(e.Value, map));
				return n;
			}
			if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
			{
				object n = memberwise.Invoke(v, null);
				if (!type.IsValueType)
					map[v] = n;
				for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(Fields))
						f.SetValue(n, Translate(f.GetValue(v), map));
				return n;
			}
			return v;
		}
	}

	/// <summary>A data asset not attached to any GameObject.</summary>
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
	}

	/// <summary>Helper for the scene code: prefab assets, which live outside every scene and never run.</summary>
	public static class Prefab
	{
		/// <summary>
		/// A GameObject that is an asset: never awakened, started or updated, not found by Find*, kept across scene
		/// loads. Objects parented under it belong to the asset; Instantiate makes live copies.
		/// </summary>
		public static GameObject Create(string name) => new GameObject(name) { home = null, asset = true };
	}

	/// <summary>Thrown when a needed object is missing.</summary>
	public class MissingReferenceException : Exception
	{
		public MissingReferenceException(string message) : base(message)
		{
		}
	}

	/// <summary>Marks a private field as serialized (kept by Instantiate and JsonUtility).</summary>
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute
	{
	}

	/// <summary>Makes AddComponent add the given component types first when missing.</summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	public sealed class RequireComponent : Attribute
	{
		internal readonly Type[] types;

		public RequireComponent(Type type) => types = new[] { type };
		public RequireComponent(Type type, Type type2) => types = new[] { type, type2 };
		public RequireComponent(Type type, Type type2, Type type3) => types = new[] { type, type2, type3 };
	}

	/// <summary>Inspector layout only.</summary>
	public sealed class HeaderAttribute : Attribute
	{
		public HeaderAttribute(string header)
		{
		}
	}

	/// <summary>Inspector layout only.</summary>
	public sealed class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height)
		{
		}
	}

	/// <summary>Inspector slider limits only.</summary>
	public sealed class RangeAttribute : Attribute
	{
		public RangeAttribute(float min, float max)
		{
		}
	}

	/// <summary>Inspector layout only.</summary>
	public sealed class HideInInspector : Attribute
	{
	}

	/// <summary>An editor menu entry; never invoked here.</summary>
	public sealed class ContextMenu : Attribute
	{
		public ContextMenu(string itemName)
		{
		}
	}

	/// <summary>An editor menu entry for creating the asset; never invoked here.</summary>
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
}
