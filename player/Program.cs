// Entry point: `dotnet run --project player [-- --data DIR]`, then typed commands, one a line.
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string data = Game.DefaultDataFolder();
		for (int i = 0; i < args.Length - 1; i++)
			if (args[i] == "--data")
				data = args[i + 1];
		Game.Start(data);
		Engine.Log(Game.Help);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			try
			{
				Game.Execute(line);
			}
			catch (Exception e)
			{
				Engine.Log("error: " + (e.InnerException ?? e).Message);
			}
		}
		return 0;
	}
}
