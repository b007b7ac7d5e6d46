// Stand-in for UnityEngine's coroutines and yield instructions (Coroutine, WaitForSeconds, WaitForEndOfFrame, AsyncOperation).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Base of the things a coroutine may yield.</summary>
	public class YieldInstruction
	{
	}

	/// <summary>Waits the given seconds of scaled game time.</summary>
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}

	/// <summary>Waits until the end of the current frame, after LateUpdate.</summary>
	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	/// <summary>Something that completes over frames; a coroutine yielding it waits for isDone.</summary>
	public class AsyncOperation : YieldInstruction
	{
		public virtual bool isDone { get; internal set; }
		public float progress { get; internal set; }
		public bool allowSceneActivation { get; set; } = true;
	}

	/// <summary>A running coroutine of a MonoBehaviour; the host resumes it each frame as its yield asks.</summary>
	public sealed class Coroutine : YieldInstruction
	{
		private static readonly List<Coroutine> running = new List<Coroutine>();
		private readonly MonoBehaviour owner;
		private readonly IEnumerator routine;
		private readonly List<Coroutine> waiters = new List<Coroutine>();
		private bool done, endOfFrame;
		private int frame;

		/// <summary>Whether the wait is over (checked from the frame after the yield on); null while waiting for a coroutine.</summary>
		private Func<bool> ready;

		private Coroutine(MonoBehaviour owner, IEnumerator routine) => (this.owner, this.routine) = (owner, routine);

		/// <summary>Runs the routine at once up to its first yield, as StartCoroutine does.</summary>
		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null || !owner.gameObject.activeInHierarchy)
			{
				Debug.LogError($"Coroutine couldn't be started on '{owner.name}': " + (routine == null ? "routine is null" : "the game object is inactive"));
				return null;
			}
			var c = new Coroutine(owner, routine);
			running.Add(c);
			c.Resume();
			return c;
		}

		private void Resume()
		{
			while (!done)
			{
				bool more = false;
				try
				{
					more = routine.MoveNext();
				}
				catch (Exception e)
				{
					Debug.LogException(e);
				}
				if (done)
					return;
				if (!more)
				{
					Finish();
					return;
				}
				object y = routine.Current;
				Coroutine awaited = y as Coroutine;
				if (y is IEnumerator nested && (awaited = Start(owner, nested)) is not { done: false })
					continue;
				frame = Time.frame + 1;
				endOfFrame = y is WaitForEndOfFrame;
				float until = y is WaitForSeconds w ? Time.time + w.seconds : 0;
				ready = awaited is { done: false } ? null : y is AsyncOperation op ? () => op.isDone : () => Time.time >= until - 1e-4f;
				if (ready == null)
					awaited.waiters.Add(this);
				return;
			}
		}

		/// <summary>Ends the coroutine; those waiting for it go on at once.</summary>
		private void Finish()
		{
			Stop();
			waiters.ForEach(w => w.Resume());
		}

		internal void Stop()
		{
			done = true;
			running.Remove(this);
		}

		internal static void StopAll(MonoBehaviour owner) => running.FindAll(c => ReferenceEquals(c.owner, owner)).ForEach(c => c.Stop());

		/// <summary>Resumes those whose wait is over: after Update (atEnd false), or at the frame's end for WaitForEndOfFrame.</summary>
		internal static void Tick(bool atEnd)
		{
			foreach (Coroutine c in running.ToArray())
				if (!c.done && (atEnd ? c.endOfFrame : !c.endOfFrame && Time.frame >= c.frame && c.ready != null && c.ready()))
					c.Resume();
		}

		internal static void Reset() => running.Clear();
	}
}
