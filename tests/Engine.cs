// Test set-up: the engine stand-in is static, so tests run one at a time, each on a fresh engine and data folder.
using System;
using System.IO;
using System.Threading;
using CalviLin;
using UnityEngine;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	/// <summary>
	/// Base of every test class: before each test, a fresh PERSISTENT_DATA_PATH, no outside network, and
	/// Host.Reset.
	/// </summary>
	public abstract class Engine
	{
		private static string last;

		protected Engine()
		{
			string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
			Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", folder);
			Environment.SetEnvironmentVariable("WEB_REQUEST_BASE", "http://127.0.0.1:9");
			Host.Reset();
			// Reset wrote the PlayerPrefs of the test before into its folder, which is no longer needed.
			if (last != null && Directory.Exists(last))
			{
				Directory.Delete(last, true);
			}
			last = folder;
		}

		/// <summary>
		/// Instantiates the Game prefab, which fills the CalviLin.Game statics, lets set run before the first
		/// frame (before any Start), then runs that frame.
		/// </summary>
		protected static void StartGame(Action set = null)
		{
			UnityEngine.Object.Instantiate(GamePrefab.Get());
			set?.Invoke();
			Host.Frames(1);
		}

		/// <summary>
		/// Starts the game (set as in StartGame), loads the game scene and waits until the round is prepared and its
		/// first levels are in.
		/// </summary>
		protected static void PrepareRound(Action set = null)
		{
			Scenes.Register();
			StartGame(set);
			Game.Navigation.NavigateToGame();
			Until(() => Game.State == GameState.Prepared);
			Host.Wait(1);
		}

		/// <summary>
		/// Runs frames until done holds (saves are encrypted on worker threads), failing after about 5 s.
		/// </summary>
		protected static void Until(Func<bool> done)
		{
			for (int i = 0; !done(); i++)
			{
				if (i == 500)
				{
					throw new TimeoutException();
				}
				Thread.Sleep(10);
				Host.Frames(1);
			}
		}
	}
}
