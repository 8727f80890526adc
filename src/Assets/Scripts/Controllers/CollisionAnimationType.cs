// The game's own enum (missing from the sources), written from its callers (AvatarController).
// Its int value goes to the Animator parameter "HurtAnimType" (AvatarController).
public enum CollisionAnimationType
{
	NORMAL,
	FORWARD,
	BACKWARD,
	BURN
}
