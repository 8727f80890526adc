// Starts the game as the player does, in a data folder of its own, and keeps what it prints.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class Harness : IDisposable
{
	public readonly string DataFolder = Path.Combine(Path.GetTempPath(), "boyard-tests-" + Guid.NewGuid().ToString("N"));
	public readonly List<string> Lines = new List<string>();

	public Harness()
	{
		Start();
	}

	// (Re)starts the game on the same data folder, as a new start of the player would.
	public void Start()
	{
		Engine.Log = s => Lines.Add(s);
		UnityEngine.Random.InitState(1);	// the same tracks and draws at each run of the tests
		Game.Start(DataFolder);
		Run("frames 10");
	}

	public void Run(params string[] lines)
	{
		foreach (string line in lines)
			Game.Execute(line);
		Assert.DoesNotContain(Lines, l => l.StartsWith("Exception") || l.StartsWith("Error:"));
	}

	// the game's debug method (no button calls it): +50 balls, +500 gold each time
	public void Cheat(int times = 1)
	{
		for (int i = 0; i < times; i++)
			UnityEngine.Object.FindObjectOfType<MainMenuManager>().OnAddMoney_Cheat();
	}

	public string Text(string path)
	{
		return Engine.FindPath(path).GetComponent<Text>().text;
	}

	public bool Active(string path)
	{
		return Engine.FindPath(path).activeInHierarchy;
	}

	public PlayerData Save
	{
		get { return DataManager.GetInstance().getPlayerDataManager().playerData; }
	}

	public void Dispose()
	{
		Engine.Log = Console.WriteLine;
		try { Directory.Delete(DataFolder, true); } catch (IOException) { }
	}
}
