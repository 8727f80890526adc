// Build index 0, the boot scene: one object with FakeLoader, which loads "Home" (src/Scripts/Application/FakeLoader.cs).
using UnityEngine;

public static class BootScene
{
	public static void Build()
	{
		GameObject loader = new GameObject("FakeLoader");
		loader.AddComponent<FakeLoader>();
	}
}
