// Helpers for the job tests: the game started as the start program starts it and driven by typed commands.
using System;
using System.IO;
using System.Text;
using CalviLin;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Tests
{
	/// <summary>
	/// Base of the job tests: starts the game from LoadingScene, types commands and reads what `show` prints.
	/// </summary>
	public abstract class Play : Engine
	{
		/// <summary>
		/// Registers the scenes and loads LoadingScene, as the start program does, then runs the commands.
		/// </summary>
		protected static string Boot(params string[] commands)
		{
			Scenes.Register();
			SceneManager.LoadScene("LoadingScene");
			return Run(commands);
		}

		/// <summary>
		/// Runs typed commands and returns what the game printed meanwhile.
		/// </summary>
		protected static string Run(params string[] commands)
		{
			TextWriter old = Console.Out;
			StringWriter output = new StringWriter();
			Console.SetOut(output);
			try
			{
				foreach (string command in commands)
				{
					Host.Execute(command);
				}
			}
			finally
			{
				Console.SetOut(old);
			}
			return output.ToString();
		}

		/// <summary>
		/// The lines `show` prints: the loaded scenes, then "text NAME: TEXT" and "button NAME" lines.
		/// </summary>
		protected static string[] Screen() => Run("show").Split('\n', StringSplitOptions.RemoveEmptyEntries);

		/// <summary>
		/// The first loaded scene, as `show` names it.
		/// </summary>
		protected static string Scene() => Screen()[0].Substring("scenes: ".Length).Split(',')[0];

		/// <summary>
		/// The nth active text named name, or null.
		/// </summary>
		protected static string Text(string name, int n = 1)
		{
			string prefix = "text " + name + ": ";
			string[] lines = Array.FindAll(Screen(), l => l.StartsWith(prefix));
			return lines.Length < n ? null : lines[n - 1].Substring(prefix.Length);
		}

		protected static bool Shows(string button) => Array.IndexOf(Screen(), "button " + button) >= 0;

		/// <summary>
		/// A long jump to one side (the button held 0.2 s), then most of a second to land.
		/// </summary>
		protected static string Jump(bool left)
		{
			string button = left ? "JumpLeft" : "JumpRight";
			return Run("down " + button, "wait 0.2", "up " + button, "wait 0.8");
		}

		/// <summary>
		/// Jumps towards the far side of the cave until the height reaches height, the round stops running or
		/// 400 jumps were made.
		/// </summary>
		protected static string Climb(float height)
		{
			StringBuilder log = new StringBuilder(Jump(Game.Player.transform.position.x > 0));
			for (int i = 0; i < 400 && Game.State == GameState.Running && Game.Round.Height < height; i++)
			{
				log.Append(Jump(Game.Player.transform.position.x > 0));
			}
			return log.ToString();
		}

		/// <summary>
		/// Until the player is killed (at most 40 tries): a jump towards the near wall, which only a crumbling
		/// ledge gives way under, then one up to the far side; then a second's wait.
		/// </summary>
		protected static string Fall()
		{
			StringBuilder log = new StringBuilder();
			for (int i = 0; i < 40 && (Game.State == GameState.Prepared || Game.State == GameState.Running); i++)
			{
				log.Append(Jump(Game.Player.transform.position.x <= 0));
				if (Game.State == GameState.Running)
				{
					log.Append(Jump(Game.Player.transform.position.x > 0));
				}
			}
			return log.Append(Run("wait 1")).ToString();
		}

		/// <summary>
		/// The main menu after the start, with the tutorial counted as played (set directly: playing it is job
		/// 2's test), so that play goes to character selection.
		/// </summary>
		protected static string Menu()
		{
			string log = Boot("wait 2");
			Game.Profile.SetTutorialPlayed();
			return log;
		}

		/// <summary>
		/// From the start, a round with character 0 through character selection, prepared.
		/// </summary>
		protected static string Round() => Menu() + Run("click OnPlay", "wait 1", "click OnPlay", "wait 2");
	}
}
