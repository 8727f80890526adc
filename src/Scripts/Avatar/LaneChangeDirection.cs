// The game's own enum (missing from the sources), written from its callers (FakeRunnerController).
public enum LaneChangeDirection
{
	LEFT,
	RIGHT
}
