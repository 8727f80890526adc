// The game's own save record (missing from the sources): progress of one level, written from the fields its callers read.
using System;

[Serializable]
public class PlayerLevelData
{
	public int levelIndex;

	public int nbStars;

	public bool hasPerfect;
}
