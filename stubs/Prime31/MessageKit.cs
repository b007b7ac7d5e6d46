// Stand-in for Prime31's MessageKit: observers keyed by int message type, with and without a payload.
using System;
using System.Collections.Generic;

namespace Prime31.MessageKit
{
	/// <summary>Messages without a payload.</summary>
	public static class MessageKit
	{
		static readonly Observers<Action> observers = new Observers<Action>();

		public static void addObserver(int messageType, Action handler) => observers.Add(messageType, handler);

		public static void removeObserver(int messageType, Action handler) => observers.Remove(messageType, handler);

		public static void post(int messageType) => observers.Each(messageType, h => h());
	}

	/// <summary>Messages with a payload of type T; each T has its own observers.</summary>
	public static class MessageKit<T>
	{
		static readonly Observers<Action<T>> observers = new Observers<Action<T>>();

		public static void addObserver(int messageType, Action<T> handler) => observers.Add(messageType, handler);

		public static void removeObserver(int messageType, Action<T> handler) => observers.Remove(messageType, handler);

		public static void post(int messageType, T param) => observers.Each(messageType, h => h(param));
	}

	/// <summary>A list of handlers per message type.</summary>
	class Observers<D> : Dictionary<int, List<D>>
	{
		public Observers()
		{
			Tables.all.Add(Clear);
		}

		public void Add(int type, D handler)
		{
			if (!TryGetValue(type, out var list))
				this[type] = list = new List<D>();
			list.Add(handler);
		}

		public void Remove(int type, D handler)
		{
			if (TryGetValue(type, out var list))
				list.Remove(handler);
		}

		/// <summary>Calls the handlers registered when the post starts; one removed meanwhile is skipped.</summary>
		public void Each(int type, Action<D> call)
		{
			if (TryGetValue(type, out var list))
				foreach (var handler in list.ToArray())
					if (list.Contains(handler))
						call(handler);
		}
	}

	/// <summary>The clear of every observers table, so the host's reset can empty them all.</summary>
	internal static class Tables
	{
		internal static readonly List<Action> all = new List<Action>();
	}
}
