// Stand-in for UnityEngine.Events (UnityEvent, UnityEvent<T0>, UnityAction): listeners kept in a list and invoked in order.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	/// <summary>A call with no argument.</summary>
	public delegate void UnityAction();

	/// <summary>A call with one argument.</summary>
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>Shared listener list; Instantiate deep-copies it and re-binds delegates into the copy.</summary>
	[Serializable]
	public abstract class UnityEventBase
	{
		protected List<Delegate> listeners = new List<Delegate>();

		/// <summary>A snapshot, so listeners may add or remove listeners while the event runs.</summary>
		protected Delegate[] Calls()
		{
			return listeners.ToArray();
		}
	}

	/// <summary>An event without argument.</summary>
	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		public void AddListener(UnityAction call)
		{
			listeners.Add(call);
		}

		public void Invoke()
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction) call)();
			}
		}
	}

	/// <summary>An event with one argument.</summary>
	[Serializable]
	public abstract class UnityEvent<T0> : UnityEventBase
	{
		public void AddListener(UnityAction<T0> call)
		{
			listeners.Add(call);
		}

		public void RemoveListener(UnityAction<T0> call)
		{
			listeners.Remove(call);
		}

		public void Invoke(T0 arg0)
		{
			foreach (Delegate call in Calls())
			{
				((UnityAction<T0>) call)(arg0);
			}
		}
	}
}
