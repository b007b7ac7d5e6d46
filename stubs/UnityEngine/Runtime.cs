// Stand-in for UnityEngine's runtime services: Time (a simulated 60 frames/s clock), Debug, Screen, Application, Input, Camera, Gizmos.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	/// <summary>The simulated clock: the host advances it by 1/60 s of real time per frame.</summary>
	public static class Time
	{
		internal const float Frame = 1f / 60f;
		internal static double now, unscaledNow, fixedNow;
		internal static float dt;
		internal static int frame;
		internal static bool inFixedStep;
		private static float scale = 1;

		/// <summary>Scaled seconds since the reset; inside FixedUpdate, the fixed clock.</summary>
		public static float time => (float)(inFixedStep ? fixedNow : now);
		public static float unscaledTime => (float)unscaledNow;
		public static float deltaTime => inFixedStep ? fixedDeltaTime : dt;
		public static float unscaledDeltaTime => Frame;
		public static float fixedDeltaTime => 0.02f;

		public static float timeScale
		{
			get => scale;
			set => scale = Math.Max(0, value);
		}

		internal static void Advance()
		{
			frame++;
			dt = Frame * scale;
			now += dt;
			unscaledNow += Frame;
		}

		internal static void Reset()
		{
			now = unscaledNow = fixedNow = 0;
			dt = 0;
			frame = 0;
			scale = 1;
			inFixedStep = false;
		}
	}

	/// <summary>Log lines: messages and warnings to standard output, errors and exceptions to standard error.</summary>
	public static class Debug
	{
		public static void Log(object message) => Console.Out.WriteLine(message);
		public static void LogWarning(object message) => Console.Out.WriteLine("warning: " + message);
		public static void LogError(object message) => Console.Error.WriteLine("error: " + message);
		public static void LogException(Exception e) => Console.Error.WriteLine("exception: " + e);
	}

	/// <summary>A fixed portrait phone screen.</summary>
	public static class Screen
	{
		public static int width => 1080;
		public static int height => 1920;
	}

	/// <summary>Priority of background loading threads.</summary>
	public enum ThreadPriority
	{
		Low = 0,
		BelowNormal = 1
	}

	/// <summary>The application: quitting ends the host's run; the data folder comes from PERSISTENT_DATA_PATH.</summary>
	public static class Application
	{
		private static string dataPath;

		public static string version => "1.0";
		public static int targetFrameRate { get; set; } = -1;
		public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

		public static void Quit() => Host.quit = true;
		public static void OpenURL(string url) => Console.Out.WriteLine("open url: " + url);

		/// <summary>The folder named by PERSISTENT_DATA_PATH, else a default one; created if missing.</summary>
		public static string persistentDataPath
		{
			get
			{
				if (dataPath == null)
				{
					string path = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
					if (string.IsNullOrEmpty(path))
						path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "persistent-data");
					Directory.CreateDirectory(path);
					dataPath = Path.GetFullPath(path);
				}
				return dataPath;
			}
		}

		/// <summary>Forgets the folder so the environment setting is read again.</summary>
		internal static void Reset() => dataPath = null;
	}

	/// <summary>Where a touch is in its life.</summary>
	public enum TouchPhase
	{
		Began,
		Ended,
		Canceled
	}

	/// <summary>One finger on the screen.</summary>
	public struct Touch
	{
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>
	/// Buttons and touches, fed by the host's typed commands: each queued change takes effect at the start of a
	/// later frame, one change per frame, so a press and its release never fall on the same frame.
	/// </summary>
	public static class Input
	{
		private static readonly HashSet<string> held = new HashSet<string>(), pressed = new HashSet<string>(), released = new HashSet<string>();
		private static readonly List<Touch> touches = new List<Touch>();
		private static readonly Queue<Action> changes = new Queue<Action>();
		private static Vector3 pointer;

		public static bool GetButtonDown(string button) => pressed.Contains(button);
		public static bool GetButtonUp(string button) => released.Contains(button);

		/// <summary>This device is a touchscreen without mouse: taps come as touches only.</summary>
		public static bool GetMouseButtonDown(int button) => false;
		public static bool GetMouseButtonUp(int button) => false;

		/// <summary>The last point touched, in screen pixels.</summary>
		public static Vector3 mousePosition => pointer;
		public static int touchCount => touches.Count;
		public static Touch GetTouch(int index) => touches[index];

		internal static void Press(string button) => changes.Enqueue(() =>
		{
			if (held.Add(button))
				pressed.Add(button);
		});

		internal static void Release(string button) => changes.Enqueue(() =>
		{
			if (held.Remove(button))
				released.Add(button);
		});

		/// <summary>A touch at a viewport point that begins on one frame and ends on the next.</summary>
		internal static void Tap(float x, float y)
		{
			var at = new Vector2(x * Screen.width, y * Screen.height);
			changes.Enqueue(() => touches.Add(new Touch { position = pointer = at, phase = TouchPhase.Began }));
			changes.Enqueue(() => Phase(TouchPhase.Ended));
		}

		private static void Phase(TouchPhase phase)
		{
			for (int i = 0; i < touches.Count; i++)
				touches[i] = new Touch { position = touches[i].position, phase = phase };
		}

		/// <summary>Starts a frame: last frame's edges and ended touches go, then the next queued change applies.</summary>
		internal static void NextFrame()
		{
			pressed.Clear();
			released.Clear();
			touches.RemoveAll(t => t.phase == TouchPhase.Ended);
			if (changes.Count > 0)
				changes.Dequeue()();
		}

		internal static void Reset()
		{
			foreach (var set in new[] { held, pressed, released })
				set.Clear();
			touches.Clear();
			changes.Clear();
			pointer = default;
		}
	}

	/// <summary>An orthographic camera; its view has the screen's aspect.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize { get; set; } = 5;
		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>Screen pixels to 0..1 viewport coordinates.</summary>
		public Vector3 ScreenToViewportPoint(Vector3 position) => new Vector3(position.x / Screen.width, position.y / Screen.height, position.z);
	}

	/// <summary>Editor drawing helpers: nothing is drawn.</summary>
	public static class Gizmos
	{
		public static Color color { get; set; }

		public static void DrawSphere(Vector3 center, float radius)
		{
		}

		public static void DrawCube(Vector3 center, Vector3 size)
		{
		}

		public static void DrawLine(Vector3 from, Vector3 to)
		{
		}
	}
}
