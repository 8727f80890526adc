// The game's own class (missing from the sources), written from its callers (LevelData, LDChecker).
// A special section a level may spawn (LevelData.SpecialSection): LDChecker picks it by chance,
// the chance growing by Incremental_Section_Chance each time it is not picked.
[System.Serializable]
public class SpecialSectionData
{
	// name of the section's prefab
	public string LaneName;

	// percent
	public float Initial_Section_Chance;

	// percent
	public float Incremental_Section_Chance;
}
