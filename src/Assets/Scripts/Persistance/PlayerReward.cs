// The game's own save record (missing from the sources): what PlayerDataManager.GetPlayerReward returns for a gift code.
using System;

[Serializable]
public class PlayerReward
{
	public int id;

	public bool earned;
}
