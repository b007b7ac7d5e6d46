using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the scenes built in code, loads the first and runs the frame loop on typed
/// commands from the file named as the argument, or from standard input.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		Scenes.Register();
		SceneManager.LoadScene("LoadingScene");
		using (TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In)
		{
			Host.Run(input);
		}
	}
}
