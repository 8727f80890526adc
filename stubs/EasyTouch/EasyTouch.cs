// Stand-in for Hedgehog Team EasyTouch 3 (EasyTouch, Gesture; global namespace), written from the game's calls.
// The swipe events are raised by the host (the player's `swipe` command) through SimulateSwipe.
using UnityEngine;

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType { Left, Right, Up, Down }

	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);

	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;

	public static void SetEnableAutoSelect(bool enable)
	{
	}

	// Host call (not EasyTouch's): a finger swipes in that direction; On_SwipeStart, On_Swipe and On_SwipeEnd are raised at once.
	public static void SimulateSwipe(SwipeType dir)
	{
		Vector2 vector = new Vector2(0f, 0f);
		switch (dir)
		{
		case SwipeType.Left: vector = new Vector2(-1f, 0f); break;
		case SwipeType.Right: vector = new Vector2(1f, 0f); break;
		case SwipeType.Up: vector = new Vector2(0f, 1f); break;
		case SwipeType.Down: vector = new Vector2(0f, -1f); break;
		}
		Gesture gesture = new Gesture();
		gesture.swipe = dir;
		gesture.swipeVector = vector;

		if (On_SwipeStart != null)
			foreach (SwipeStartHandler h in On_SwipeStart.GetInvocationList()) if (alive(h)) h(gesture);
		if (On_Swipe != null)
			foreach (SwipeHandler h in On_Swipe.GetInvocationList()) if (alive(h)) h(gesture);
		if (On_SwipeEnd != null)
			foreach (SwipeEndHandler h in On_SwipeEnd.GetInvocationList()) if (alive(h)) h(gesture);
	}

	// handlers of objects destroyed without unsubscribing (a world reset by the host) are skipped
	static bool alive(System.Delegate d)
	{
		Object target = d.Target as Object;
		return ReferenceEquals(target, null) || target != null;
	}
}

public class Gesture
{
	public EasyTouch.SwipeType swipe;
	public Vector2 swipeVector;

	// degrees, counter-clockwise from the right: right 0, up 90, left 180, down -90
	public float GetSwipeOrDragAngle()
	{
		return (float)(System.Math.Atan2(swipeVector.y, swipeVector.x) * 180.0 / System.Math.PI);
	}
}
