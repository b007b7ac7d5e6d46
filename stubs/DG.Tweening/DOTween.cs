// Stand-in for DOTween (DG.Tweening): tweens that progress with the frame clock, with eases, delays and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
	/// <summary>A tween callback.</summary>
	public delegate void TweenCallback();

	/// <summary>Easing curves; a tween given none eases OutQuad.</summary>
	public enum Ease
	{
		Linear, InSine, OutSine, InOutSine, OutQuad
	}

	/// <summary>When tweens update; only the normal frame update here.</summary>
	public enum UpdateType
	{
		Normal
	}

	/// <summary>Path shape; every path is followed as straight legs here.</summary>
	public enum PathType
	{
		CatmullRom
	}

	/// <summary>How a path orients its target (orientation is not applied here).</summary>
	public enum PathMode
	{
		Sidescroller2D
	}

	/// <summary>Runs the live tweens; the host's frame loop steps them.</summary>
	public static class DOTween
	{
		private static readonly List<Tweener> tweens = new List<Tweener>();

		internal static void Reset() => tweens.Clear();

		/// <summary>Tweens a value through a getter and a setter.</summary>
		public static Tweener To(Func<float> getter, Action<float> setter, float endValue, float duration)
		{
			return Make(null, getter, setter, endValue, duration, ShortcutExtensions.Lerp);
		}

		internal static Tweener Make<T>(object target, Func<T> get, Action<T> set, T end, float duration, Func<T, T, float, T> lerp)
		{
			return Add(new Tweener(target, duration, () =>
			{
				T from = get();
				return p => set(p == 1f ? end : lerp(from, end, p));
			}));
		}

		internal static Tweener Add(Tweener tween)
		{
			tweens.Add(tween);
			return tween;
		}

		/// <summary>Kills the live tweens of target.</summary>
		internal static void Kill(object target)
		{
			foreach (Tweener tween in tweens)
			{
				if (tween.target == target)
				{
					tween.Kill();
				}
			}
		}

		/// <summary>One frame: advances every tween by its clock's delta; drops tweens whose target was destroyed.</summary>
		internal static void Step(float scaledDt, float unscaledDt)
		{
			foreach (Tweener tween in tweens.ToArray())
			{
				if (tween.target is UnityEngine.Object o && o == null)
				{
					tween.active = false;
				}
				if (tween.active)
				{
					tween.Advance(tween.unscaled ? unscaledDt : scaledDt);
				}
			}
			tweens.RemoveAll(t => !t.active);
		}

		/// <summary>Eased progress for t in 0..1.</summary>
		internal static float Evaluate(Ease ease, float t)
		{
			float u = 1 - t;
			switch (ease)
			{
				case Ease.Linear: return t;
				case Ease.InSine: return 1 - (float) Math.Cos(t * Math.PI / 2);
				case Ease.OutSine: return (float) Math.Sin(t * Math.PI / 2);
				case Ease.InOutSine: return (1 - (float) Math.Cos(t * Math.PI)) / 2;
				default: return 1 - u * u;
			}
		}
	}

	/// <summary>
	/// A tween: after its delay it moves its value from the value found at its start to the end value over its
	/// duration in scaled time (or unscaled, with SetUpdate(..., true)), then calls OnComplete and dies.
	/// </summary>
	public class Tweener
	{
		internal object target;
		internal bool active = true;
		internal bool unscaled;
		internal Ease ease = Ease.OutQuad;
		private readonly float duration;
		private float delay;
		private float elapsed;
		private TweenCallback onComplete;
		private Func<Action<float>> startup;
		private Action<float> apply;

		/// <summary>startup reads the start value when the tween begins and returns the setter of eased progress.</summary>
		internal Tweener(object target, float duration, Func<Action<float>> startup)
		{
			this.target = target;
			this.duration = duration;
			this.startup = startup;
		}

		public Tweener SetEase(Ease ease)
		{
			this.ease = ease;
			return this;
		}

		public Tweener SetDelay(float delay)
		{
			this.delay = delay;
			return this;
		}

		/// <summary>isIndependentUpdate: run on unscaled time, unaffected by Time.timeScale.</summary>
		public Tweener SetUpdate(UpdateType updateType, bool isIndependentUpdate)
		{
			unscaled = isIndependentUpdate;
			return this;
		}

		public Tweener OnComplete(TweenCallback action)
		{
			onComplete = action;
			return this;
		}

		/// <summary>Stops the tween; with complete, it first jumps to its end and calls OnComplete.</summary>
		public void Kill(bool complete = false)
		{
			if (!active)
			{
				return;
			}
			active = false;
			if (complete)
			{
				Complete();
			}
		}

		internal void Advance(float dt)
		{
			if (delay > 0)
			{
				delay -= dt;
				if (delay > 0)
				{
					return;
				}
				dt = -delay;
			}
			elapsed += dt;
			if (elapsed >= duration)
			{
				active = false;
				Complete();
				return;
			}
			Apply(DOTween.Evaluate(ease, elapsed / duration));
		}

		/// <summary>Sets the end value exactly and calls back.</summary>
		private void Complete()
		{
			Apply(1);
			onComplete?.Invoke();
		}

		private void Apply(float progress)
		{
			if (apply == null)
			{
				apply = startup();
			}
			apply(progress);
		}
	}

	/// <summary>The DO... shortcuts on Unity components.</summary>
	public static class ShortcutExtensions
	{
		/// <summary>Stops the tweens of target without calling their OnComplete.</summary>
		public static void DOKill(this Component target)
		{
			DOTween.Kill(target);
		}

		public static Tweener DOFade(this Graphic target, float endValue, float duration)
		{
			return FadeColor(target, () => target.color, c => target.color = c, endValue, duration);
		}

		public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
		{
			return FadeColor(target, () => target.color, c => target.color = c, endValue, duration);
		}

		/// <summary>Tweens the alpha of a colour read and written through get and set.</summary>
		private static Tweener FadeColor(UnityEngine.Object target, Func<Color> get, Action<Color> set, float endValue, float duration)
		{
			return DOTween.Make(target, () => get().a, a =>
			{
				Color c = get();
				c.a = a;
				set(c);
			}, endValue, duration, Lerp);
		}

		public static Tweener DOFade(this CanvasGroup target, float endValue, float duration)
		{
			return DOTween.Make(target, () => target.alpha, a => target.alpha = a, endValue, duration, Lerp);
		}

		public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make(target, () => target.localScale, v => target.localScale = v, endValue, duration, Lerp);
		}

		public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
		{
			return DOTween.Make(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, Lerp);
		}

		public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
		{
			return DOTween.Make(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, Vector2.Lerp);
		}

		/// <summary>Moves the world position from where it is through the waypoints at even speed.</summary>
		public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
		{
			Vector3[] waypoints = (Vector3[]) path.Clone();
			return DOTween.Add(new Tweener(target, duration, () => FollowPath(target, waypoints)));
		}

		/// <summary>Setter of path progress: from the current position through the waypoints, by distance.</summary>
		private static Action<float> FollowPath(Transform target, Vector3[] waypoints)
		{
			var points = new List<Vector3> { target.position };
			points.AddRange(waypoints);
			var lengths = new float[points.Count - 1];
			float total = 0;
			for (int i = 0; i < lengths.Length; i++)
			{
				lengths[i] = Vector3.Distance(points[i], points[i + 1]);
				total += lengths[i];
			}
			return p =>
			{
				if (p == 1f || lengths.Length == 0)
				{
					target.position = points[points.Count - 1];
					return;
				}
				float d = p * total;
				int leg = 0;
				while (leg < lengths.Length - 1 && d > lengths[leg])
				{
					d -= lengths[leg++];
				}
				float f = lengths[leg] > 0 ? d / lengths[leg] : 1;
				target.position = Lerp(points[leg], points[leg + 1], f);
			};
		}

		internal static float Lerp(float a, float b, float p)
		{
			return a + (b - a) * p;
		}

		private static Vector3 Lerp(Vector3 a, Vector3 b, float p)
		{
			return a + (b - a) * p;
		}
	}

	/// <summary>The editor's path component; the scene code gives no object one, so it holds only DOKill.</summary>
	public class DOTweenPath : MonoBehaviour
	{
		/// <summary>Stops the tweens of this component.</summary>
		public void DOKill()
		{
			DOTween.Kill(this);
		}
	}
}
