/*
 * Turns EasyTouch swipe gestures into short-lived flags that other scripts poll through read-only
 * properties. While a swipe is moving, its direction sets the slide and horizontal flags; when it
 * ends, its angle selects one of five direction flags. Each flag is raised inside a coroutine and
 * cleared when that coroutine resumes on the next frame, so pollers see it only briefly. Init must
 * run before GetInstance returns a component.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class InputManager : MonoBehaviour
{
    private static GameObject instance;
    private static InputManager inputManagerInstance;

    // movement
    private float horizontalRawDir;
    /// <summary>
    /// True only briefly after a left or right swipe; horizontalRawDir then holds -1 for left or 1
    /// for right, and 0 otherwise.
    /// </summary>
    private bool horizontalInputs = false;
    private bool slidesUp = false;
    private bool slidesDown = false;

    // switch
    private bool switches = false;
    private bool swipeTop = false;
    private bool swipeRightTop = false;
    private bool swipeRightBot = false;
    private bool swipeLeftBot = false;
    private bool swipeLeftTop = false;

    // properties
    private KeyMapping[] authorizedKeys;

    public bool SwipeTop { get { return swipeTop; } }
    public bool SwipeRightTop { get { return swipeRightTop; } }
    public bool SwipeRightBot { get { return swipeRightBot; } }
    public bool SwipeLeftBot { get { return swipeLeftBot; } }
    public bool SwipeLeftTop { get { return swipeLeftTop; } }

    /// <summary>
    /// Reuses an existing "~InputManager" object if one is found, but each call adds another
    /// component and repoints the static instance to it.
    /// </summary>
    public static void Init()
    {
        InputManager.instance = GameObject.Find("~InputManager");
        if (instance == null)
        {
            instance = new GameObject();
        }
        instance.name = "~InputManager";
        inputManagerInstance = instance.AddComponent<InputManager>();
        DontDestroyOnLoad(instance);
    }

    public void SetOnlyAuthorizedKey(KeyMapping[] keys)
    {
        authorizedKeys = keys;
    }

    void OnEnable()
    {
        // Subscribing in OnEnable and removing in OnDisable keeps a disabled component from
        // reacting to gestures.
        EasyTouch.On_SwipeStart += On_SwipeStart;
        EasyTouch.On_Swipe += On_Swipe;
        EasyTouch.On_SwipeEnd += On_SwipeEnd;
    }

    void OnDisable()
    {
        UnsubscribeEvent();
    }

    void OnDestroy()
    {
        UnsubscribeEvent();
    }

    void UnsubscribeEvent()
    {
        EasyTouch.On_SwipeStart -= On_SwipeStart;
        EasyTouch.On_Swipe -= On_Swipe;
        EasyTouch.On_SwipeEnd -= On_SwipeEnd;
    }

    void On_SwipeStart(Gesture gesture)
    {
    }

    void On_Swipe(Gesture gesture)
    {
        // Started by name, so renaming the coroutine breaks this call without a compile error.
        StartCoroutine("SetMobileInputsAtTheEndOfFrame", gesture);
    }

    void On_SwipeEnd(Gesture gesture)
    {
        StartCoroutine("SetMobileInputs_EndingEvents", gesture);
    }

    IEnumerator SetMobileInputs_EndingEvents(Gesture gesture)
    {
        // Angle in degrees: 45 gives right-top, 90 gives top, 170 or -135 gives left-bottom, and
        // -45 gives right-bottom.
        float angle = gesture.GetSwipeOrDragAngle();

        // SwipeRightTop
        if (angle >= 20f && angle < 70f)
        {
            swipeRightTop = true;
        }
        // SwipeTop
        else if (angle >= 70 && angle < 110)
        {
            swipeTop = true;
        }
        // SwipeLeftTop
        else if (angle >= 110 && angle < 160)
        {
            swipeLeftTop = true;
        }
        // SwipeLeftBot
        else if ((angle >= -200 && angle < -90) || (angle <= 180 && angle >= 160))
        {
            swipeLeftBot = true;
        }
        // SwipeRightBot
        else if (angle >= -90 && angle < 20)
        {
            swipeRightBot = true;
        }

        // Waits one frame so pollers can read the flag before all five flags are cleared together.
        yield return 0;
        swipeTop = false;
        swipeRightTop = false;
        swipeRightBot = false;
        swipeLeftBot = false;
        swipeLeftTop = false;
    }

    IEnumerator SetMobileInputsAtTheEndOfFrame(Gesture gesture)
    {
        // Up and Down are recomputed on every swipe update, so a sideways update clears them.
        slidesUp = gesture.swipe == EasyTouch.SwipeType.Up;
        slidesDown = gesture.swipe == EasyTouch.SwipeType.Down;
        if (gesture.swipe == EasyTouch.SwipeType.Left)
        {
            horizontalRawDir = -1;
            horizontalInputs = true;
        }
        else if (gesture.swipe == EasyTouch.SwipeType.Right)
        {
            horizontalRawDir = 1;
            horizontalInputs = true;
        }
        else
        {
            horizontalRawDir = 0;
            horizontalInputs = false;
        }
        yield return 0;
        slidesUp = false;
        slidesDown = false;
        horizontalInputs = false;
        horizontalRawDir = 0;
    }
    
    public static InputManager GetInstance()
    {
        return inputManagerInstance;
    }

    private void Update()
    {
    }

    public bool HorizontalInputs { get { return horizontalInputs; } }
    public float HorizontalRawDir { get { return horizontalRawDir; } }
    public bool SlidesUp { get { return slidesUp; } }
    public bool SlidesDown { get { return slidesDown; } }
    public bool Switches { get { return switches; } }
}
