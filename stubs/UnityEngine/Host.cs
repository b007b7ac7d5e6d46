// Stand-in for the Unity player: the frame loop on a simulated 60 frames/s clock and the typed commands that stand in for the touchscreen.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace UnityEngine
{
	/// <summary>Runs frames in Unity's order and carries out typed commands (wait, click, down, up, tap, swipe, show, quit).</summary>
	public static class Host
	{
		/// <summary>Set by Application.Quit and the quit command: no more frames or commands.</summary>
		internal static bool quit;

		/// <summary>
		/// Tears everything down (scene registrations stay), resets the clock, input and random seed, writes the
		/// PlayerPrefs of the run before and reads them again from the current PERSISTENT_DATA_PATH.
		/// </summary>
		public static void Reset()
		{
			GameObject.all.FindAll(g => g.transform.parent is null).ForEach(Object.Kill);
			GameObject.all.Clear();
			GameObject.suspended = 0;
			Object.ForgetDoomed();
			Coroutine.Reset();
			SceneManager.Reset();
			Time.Reset();
			Input.Reset();
			Random.InitState(0);
			Prime31.MessageKit.Tables.all.ForEach(clear => clear());
			DG.Tweening.DOTween.Reset();
			Physics2D.Reset();
			GooglePlayGames.PlayGamesPlatform.Reset();
			Social.Reset();
			GoogleMobileAds.Api.RewardBasedVideoAd.Reset();
			Purchasing.UnityPurchasing.Reset();
			MonoBehaviour.fresh = false;
			quit = false;
			PlayerPrefs.Flush();
			Application.Reset();
			PlayerPrefs.Load();
		}

		public static void Frames(int n)
		{
			for (int i = 0; i < n && !quit; i++)
				Frame();
		}

		/// <summary>Runs the given seconds of unscaled time, 60 frames a second.</summary>
		public static void Wait(float seconds) => Frames((int)Math.Round(seconds * 60));

		/// <summary>
		/// Carries out every command line until quit or the end of input, then, as a phone runs on after the last
		/// touch, runs frames for half a second of real time, so that a save under way (encrypted on a worker thread,
		/// written on a later frame) lands; then writes the PlayerPrefs.
		/// </summary>
		public static void Run(TextReader input)
		{
			string line;
			while (!quit && (line = input.ReadLine()) != null)
				Execute(line);
			for (var clock = Stopwatch.StartNew(); clock.ElapsedMilliseconds < 500; Thread.Sleep(1000 / 60))
				Frame();
			PlayerPrefs.Flush();
		}

		/// <summary>One typed command; blank lines and lines starting with # are skipped.</summary>
		public static void Execute(string commandLine)
		{
			string line = commandLine.Trim();
			if (line.Length == 0 || line[0] == '#')
				return;
			string[] a = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			Action command = null;
			try
			{
				command = a[0] switch
				{
					"wait" when a.Length == 2 => Run(Wait, Number(a[1])),
					"click" when a.Length <= 3 => Run(Click, a[1], a.Length == 3 ? int.Parse(a[2], CultureInfo.InvariantCulture) : 1),
					"down" when a.Length == 2 => () => Input.Press(a[1]),
					"up" when a.Length == 2 => () => Input.Release(a[1]),
					"tap" when a.Length == 3 => Run(Input.Tap, Number(a[1]), Number(a[2])),
					"swipe" when a.Length == 2 && (a[1] == "left" || a[1] == "right") => () => Swipe(a[1] == "left"),
					"show" when a.Length == 1 => Show,
					"quit" when a.Length == 1 => () => quit = true,
					_ => null
				};
			}
			catch (Exception e) when (e is FormatException || e is OverflowException || e is IndexOutOfRangeException)
			{
			}
			if (command == null)
			{
				Console.Out.WriteLine("error: bad command: " + line);
				return;
			}
			command();
		}

		private static float Number(string s) => float.Parse(s, NumberStyles.Float, CultureInfo.InvariantCulture);
		private static Action Run<T>(Action<T> f, T x) => () => f(x);
		private static Action Run<T, U>(Action<T, U> f, T x, U y) => () => f(x, y);

		/// <summary>One frame, in Unity's order.</summary>
		private static void Frame()
		{
			Time.Advance();
			Input.NextFrame();
			SceneManager.Step();
			Starts();
			while (Time.fixedNow + Time.fixedDeltaTime <= Time.now + 1e-6)
			{
				Time.fixedNow += Time.fixedDeltaTime;
				Time.inFixedStep = true;
				Call("FixedUpdate");
				Guard(() => Physics2D.Step(Time.fixedDeltaTime));
				Time.inFixedStep = false;
			}
			Starts();
			Call("Update");
			Coroutine.Tick(false);
			Guard(() => DG.Tweening.DOTween.Step(Time.deltaTime, Time.unscaledDeltaTime));
			Guard(() => Animator.Step(Time.deltaTime));
			Call("LateUpdate");
			Coroutine.Tick(true);
			Object.Flush();
		}

		private static void Guard(Action step)
		{
			try
			{
				step();
			}
			catch (Exception e)
			{
				Debug.LogException(e);
			}
		}

		/// <summary>Start for every live behaviour not started yet, also for those that these Starts create.</summary>
		private static void Starts()
		{
			while (MonoBehaviour.fresh)
			{
				MonoBehaviour.fresh = false;
				foreach (MonoBehaviour b in Object.FindLive<MonoBehaviour>())
				{
					if (b.live && !b.started && !b.destroyed)
					{
						b.started = true;
						b.Send("Start");
					}
				}
			}
		}

		private static void Call(string message)
		{
			foreach (MonoBehaviour b in Object.FindLive<MonoBehaviour>())
			{
				if (b.live && b.started && !b.destroyed)
					b.Send(message);
			}
		}

		/// <summary>The enabled components of type T on active objects that no CanvasGroup hides, scene by scene in hierarchy order.</summary>
		private static List<T> Visible<T>() where T : Behaviour
		{
			var found = new List<T>();
			foreach (var scene in SceneManager.Shown())
				foreach (GameObject root in SceneManager.Roots(scene))
					found.AddRange(Array.FindAll(root.GetComponentsInChildren<T>(), c => c.enabled && !FadedOut(c.transform)));
			return found;
		}

		/// <summary>On or under an enabled CanvasGroup at alpha 0, which leaves nothing of it on the screen.</summary>
		private static bool FadedOut(Transform t) => t is not null && (t.GetComponent<CanvasGroup>() is CanvasGroup group && group.enabled && group.alpha <= 0 || FadedOut(t.up));

		/// <summary>Prints the loaded scenes, then every active Text and every active, interactable Button.</summary>
		private static void Show()
		{
			Console.Out.WriteLine("scenes: " + string.Join(", ", Enumerable.Range(0, SceneManager.sceneCount).Select(i => SceneManager.GetSceneAt(i).name)));
			foreach (Text text in Visible<Text>())
			{
				Console.Out.WriteLine($"text {text.gameObject.name}: {(text.text ?? "").Replace("\n", "\\n")}");
			}
			foreach (Button button in Visible<Button>())
			{
				if (button.interactable)
					Console.Out.WriteLine("button " + button.gameObject.name);
			}
		}

		/// <summary>Runs the onClick of the Nth active, interactable Button named name, then one frame.</summary>
		private static void Click(string name, int n)
		{
			var buttons = Visible<Button>().FindAll(b => b.interactable && b.gameObject.name == name);
			if (n < 1 || n > buttons.Count)
			{
				Console.Out.WriteLine($"error: no active button {name}" + (n > 1 ? " " + n : ""));
				return;
			}
			Guard(buttons[n - 1].onClick.Invoke);
			Frame();
		}

		/// <summary>A pointer down and up across the active EventTrigger that answers both, then one frame.</summary>
		private static void Swipe(bool left)
		{
			EventTrigger trigger = Visible<EventTrigger>().Find(t => t.triggers.Exists(e => e.eventID == EventTriggerType.PointerDown) && t.triggers.Exists(e => e.eventID == EventTriggerType.PointerUp));
			if (trigger == null)
			{
				Console.Out.WriteLine("error: nothing to swipe");
				return;
			}
			float y = Screen.height * 0.5f;
			Pointer(trigger, EventTriggerType.PointerDown, new Vector2(Screen.width * (left ? 0.75f : 0.25f), y));
			Pointer(trigger, EventTriggerType.PointerUp, new Vector2(Screen.width * (left ? 0.25f : 0.75f), y));
			Frame();
		}

		private static void Pointer(EventTrigger trigger, EventTriggerType type, Vector2 at)
		{
			foreach (EventTrigger.Entry entry in trigger.triggers.ToArray())
			{
				if (entry.eventID == type)
				{
					Guard(() => entry.callback.Invoke(new PointerEventData { position = at }));
				}
			}
		}
	}
}
