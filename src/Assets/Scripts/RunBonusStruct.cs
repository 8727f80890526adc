// The game's own struct (missing from the sources), written from its callers (AvatarRunBonusManager, BonusRunGUIManager).
// Run bonus shown by BonusRunGUIManager's coroutine "SetNewRunBonus".
public struct RunBonusStruct
{
	public bool isRandom;
	public RunBonusData runBonusData;
}
