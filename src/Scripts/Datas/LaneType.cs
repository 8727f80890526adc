// The game's own enum (missing from the sources), written from its callers (LaneData, LDChecker).
// Index of the lane lists in LDChecker: straight, left curves, right curves.
public enum LaneType
{
	STRAIGHT,
	LEFT_CURVE,
	RIGHT_CURVE
}
