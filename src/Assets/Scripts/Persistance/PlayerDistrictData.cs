// The game's own save record (missing from the sources): progress of one district, written from the fields its callers read.
using System;

[Serializable]
public class PlayerDistrictData
{
	public int id;

	public PlayerLevelData[] levels;

	public int lastLevelUnlockedId = -1;

	public bool foundRiddle;

	public DateTime lastRiddleTry_DateTime;
}
