using System;
using System.IO;
using UnityEngine;

namespace Host
{
	/// <summary>Does the engine's part: registers the scenes built in code, then reads commands from standard input.</summary>
	public static class Program
	{
		public static void RegisterScenes()
		{
			Engine.RegisterScene("Menu", Scenes.Menu);
			Engine.RegisterScene("Game", Scenes.Game);
			Engine.RegisterScene("Kit", Scenes.Kit);
		}

		public static void Main()
		{
			PlayerPrefs.path = Environment.GetEnvironmentVariable("PLAYERPREFS") ?? Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
			RegisterScenes();
			var shell = new Shell(Console.Out);
			string line;
			while ((line = Console.ReadLine()) != null)
			{
				Console.WriteLine("> " + line);
				if (!shell.Execute(line)) break;
			}
		}
	}
}
