// The game's own enum (missing from the sources), written from its callers (FakeRunnerController, AvatarController, SpecialSection, TutoGUIManager).
// Its int value goes to the Animator parameter "SectionSpecialeType" (FakeRunnerController).
public enum SpecialSectionType
{
	NONE,
	CORDS_LADDER,
	TYROLIENNE,
	TYROLIENNE_TERRASSE,
	SMASHING_PILLARS,
	CORRIDOR_SEWERS,
	ROULEAU,
	BALANCOIRE,
	PIPES
}
