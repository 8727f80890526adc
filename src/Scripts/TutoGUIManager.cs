/*
 * Shows tutorial hints: a text box with a character, a swipe demo with an arrow and a hand, and
 * sliding side arrows. Text and swipe hints slow the game to 1% speed. The stop methods restore
 * normal speed only if a hint set displayTuto. Side arrows for rope sections are shown once per
 * player, based on the saved tutorial flags.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TutoGUIManager : MonoBehaviour
{
	public GameObject tutoGUI;
	public GameObject textBackground;
	public Text textToDisplay;
    public GameObject TutoDwarf;
	public GameObject arrow;
	public GameObject hand;
	
	public RectTransform startingPosition;
	public RectTransform finalPosition;
	
	private static TutoGUIManager instance;
	
	private bool displayTuto = false;
	
	private Quaternion originalRotation;
	
	private Quaternion originalHandRotation;
	
	/// <summary>
	/// The time scale used while a hint is shown. 0.01 runs the game at 1% speed.
	/// </summary>
	private float slowScale = 0.01f;
	
	private LocalizationManager localizationManager;

	private DataManager dataManager;

    private RunnerController runnerController;

	private bool canSkipTuto = false;

	private SwipeDirection currentTutoDirection = SwipeDirection.NONE;

    private PlayerDataManager playerDataManager;

    public Image LeftArrow, RightArrow;

    public GameObject TutoArrowsBlock;

    public bool CanSkipTuto {
        get {
            return canSkipTuto;
        }
        set {
            canSkipTuto = value;
        }
    }

    public SwipeDirection CurrentTutoDirection {
        get {
            return currentTutoDirection;
        }
        set {
            currentTutoDirection = value;
        }
    }

    public static TutoGUIManager GetInstance()
	{
		return instance;
	}
	
	/// <summary>
	/// The starting rotations are stored so that DisplaySwipe can reset them before rotating.
	/// Without this, rotations would build up across calls.
	/// </summary>
	void Awake()
	{
		instance=this;
		originalRotation=arrow.transform.rotation;
		originalHandRotation=hand.transform.rotation;
	}
	
	void Start()
	{
		dataManager = DataManager.GetInstance();

        playerDataManager = dataManager.getPlayerDataManager();

		localizationManager = dataManager.getLocalizationManager ();

        runnerController = RunnerController.Instance;
    }

    /// <summary>
    /// Stops at once, while StopDisplayTuto waits first.
    /// </summary>
    public void StopDisplayWithoutDelay() {

        canSkipTuto = false;

        ProcessStopDisplaying();
    }

    public void StopDisplayTuto() {

		canSkipTuto = false;

		StartCoroutine (ProcessStopDisplayingWithDelay ());

    }

	private IEnumerator ProcessStopDisplayingWithDelay(){

		// WaitForSeconds counts scaled time, so multiplying by the time scale makes this about 1
		// real second. For example, at a scale of 0.01 it waits 0.01 scaled seconds.
		yield return new WaitForSeconds (1f * Time.timeScale);

		ProcessStopDisplaying ();

	}

    private void ProcessStopDisplaying() {

        // Does nothing unless a hint set displayTuto. The time scale is reset to 1 only in that
        // case. tutoGUI itself is not hidden here.
        if (displayTuto) {

            displayTuto = false;

            textBackground.gameObject.SetActive(false);

            textToDisplay.text = " ";

            TutoDwarf.SetActive(false);

            Time.timeScale = 1f;
        }

    }
	
	public void DisplayText(string text)
	{
		arrow.SetActive(false);
		displayTuto = true;
		Time.timeScale=slowScale;
		tutoGUI.SetActive(true);
		textBackground.SetActive(true);
        TutoDwarf.SetActive(true);

		// The argument is a localization key, not the text to show.
		textToDisplay.text = localizationManager.GetText(text);
		
	}

	public void DisplaySwipe(SwipeDirection direction)
	{
		
		arrow.transform.rotation=originalRotation;
		hand.transform.rotation=originalHandRotation;
		
		// UP keeps the stored rotations. For the other directions, the arrow and hand turn by
		// opposite angles.
		switch(direction)
		{
		case SwipeDirection.UP:
			break;
			
		case SwipeDirection.DOWN:
			arrow.transform.Rotate(new Vector3(0f,0f,180f));
			hand.transform.Rotate(new Vector3(0f,0f,-180f));
			break;
			
		case SwipeDirection.LEFT:
			arrow.transform.Rotate(new Vector3(0f,0f,90f));
			hand.transform.Rotate(new Vector3(0f,0f,-90f));
			break;
			
		case SwipeDirection.RIGHT:
			arrow.transform.Rotate(new Vector3(0f,0f,-90f));
			hand.transform.Rotate(new Vector3(0f,0f,90f));
			break;
			
		default:
			break;
		}
		
		displayTuto=true;
		
		StartCoroutine(ProcesSwipe());
		
	}
	
	/// <summary>
	/// Places the hand at the start point and waits half a scaled frame of time. At a scale of 0.01
	/// this is 0.005 scaled seconds, about 0.5 real seconds. It then moves the hand to the end
	/// point and hides the arrow and GUI after further waits.
	/// </summary>
	IEnumerator ProcesSwipe()
	{
		Time.timeScale=slowScale;
		tutoGUI.SetActive(true);
		arrow.SetActive(true);

		hand.transform.position=startingPosition.transform.position;
		yield return new WaitForSeconds(Time.timeScale/2f);
		LeanTween.move(hand,finalPosition.transform.position,Time.timeScale).setEase(LeanTweenType.easeOutExpo);
		yield return new WaitForSeconds(Time.timeScale);
		yield return new WaitForSeconds(0.5f);
		arrow.SetActive(false);
		tutoGUI.SetActive(false);
		yield return 0;
		
	}

    /// <summary>
    /// Fades both arrows in over 0.5 seconds and swings them 50 units outward in a loop for 5
    /// seconds. It then fades them out, hides the block, and cancels the loops.
    /// </summary>
    private IEnumerator DisplayHorizontalArrows() {

        TutoArrowsBlock.SetActive(true);

        LeanTween.alpha(LeftArrow.rectTransform, 1f, 0.5f);

        LeanTween.alpha(RightArrow.rectTransform, 1f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        LTDescr leftArrowLoop = LeanTween.moveX(LeftArrow.gameObject, LeftArrow.transform.position.x - 50f, 0.75f).setEase(LeanTweenType.easeInBack).setLoopPingPong();

        LTDescr rightArrowLoop = LeanTween.moveX(RightArrow.gameObject, RightArrow.transform.position.x + 50f, 0.75f).setEase(LeanTweenType.easeInBack).setLoopPingPong();

        yield return new WaitForSeconds(5f);

        LeanTween.alpha(LeftArrow.rectTransform, 0f, 0.5f);

        LeanTween.alpha(RightArrow.rectTransform, 0f, 0.5f);

        yield return new WaitForSeconds(0.5f);

        TutoArrowsBlock.SetActive(false);

        leftArrowLoop.cancel();

        rightArrowLoop.cancel();
    }
       

    public void DisplayTuto_SpecialSection(SpecialSectionType _type) {

        switch (_type) {

            case SpecialSectionType.CORDS_LADDER:
            case SpecialSectionType.TYROLIENNE:

                // The flag is saved right after the coroutine starts, so the arrows are not shown
                // again even if the hint is interrupted.
                if (!playerDataManager.HasSeenTuto(_type)) {

                    StartCoroutine(DisplayHorizontalArrows());

                    playerDataManager.SaveTutoSeen(_type);
                }



                break;

            default:
                break;
        }

    }
}
