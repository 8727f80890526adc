// The game's own enum (missing from the sources), written from its callers (StartStopTutoTrigger).
public enum StartStopTutoTriggerType
{
	START,
	STOP
}
