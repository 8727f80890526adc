// The game's own class (missing from the sources), written from its callers (LevelData, GameManager, MapManager, HintGUI).
// The letter-grid riddle of a level (LevelData.Riddle_Sequence_Data), played by the riddle GameManager.
[System.Serializable]
public class Riddle_Sequence_Data
{
	// word to find
	public string Answer;

	// the 16 letters of the 4x4 grid, line after line
	public string LetterGrid;

	// seconds to find the answer
	public float Duration;

	// the riddle shows the dwarf's tutorial first
	public bool IsTuto;

	// place (1 to 16) of the answer's first letter in the grid, given as a hint; 0 for none
	public int IndexFirstLetter;
}
