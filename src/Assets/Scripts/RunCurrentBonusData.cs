// The game's own struct (missing from the sources), written from its callers (AvatarRunBonusManager).
// Run bonus to launch, handed to AvatarRunBonusManager's coroutine "ProcessCurrentBonus".
public struct RunCurrentBonusData
{
	public float delay;
	public RunBonusData newBonus;
	public bool isRandom;
	public bool stopBeforeLaunchingNew;
}
