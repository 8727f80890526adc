// The game's own save record (missing from the sources): one try of the day's endless series (PlayerDataManager.GetTryResult).
using System;

[Serializable]
public class PlayerEndlessModeTry
{
	public int characterId = -1;

	public int districtId;

	public int distance;
}
