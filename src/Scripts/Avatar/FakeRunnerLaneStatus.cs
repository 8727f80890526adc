// The game's own enum (missing from the sources), written from its callers (FakeRunnerController, RunnerSmoothFollow).
// The run starts on the middle lane.
public enum FakeRunnerLaneStatus
{
	CENTER,
	LEFT,
	RIGHT
}
