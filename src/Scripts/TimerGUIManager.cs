/*
 * Plays the intro and outro animations of a timer gauge made of a background, a fill and a
 * floating image. The animations run as coroutines that the caller starts. The start coroutine
 * leaves a looping pulse stored in a field, which the stop coroutine cancels. IsStopping is true
 * during the final 0.25 seconds of the stop sequence.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class TimerGUIManager : MonoBehaviour {

    /// <summary>
    /// Holds the component whose Awake ran last.
    /// </summary>
    static TimerGUIManager instance;

    public bool IsStopping {
        get {
            return isStopping;
        }
    }

    bool isStopping = false;

    LTDescr quickScaleFloatingImageLoop;

    public static TimerGUIManager GetInstance() {

        return instance;
    }

    void Awake() {

        instance = this;
    }

    /// <summary>
    /// Fades the background in and moves trans to the fill over 1.5 seconds. After 0.5 seconds, the
    /// background pops to 1.25 and eases back to 1. The floating image is then snapped onto the
    /// fill and pulses between 1 and 1.15.
    /// </summary>
    public IEnumerator ProcessStartEffects(RectTransform trans, Image background,Image fillBackground, Image floatingImage,LTDescr quickScaleFloatingImage,LTDescr quickScaleBGImage) {

        LeanTween.alpha(background.rectTransform, 1f, 0.25f);

        LeanTween.move(trans.gameObject, fillBackground.transform.position,1.5f).setEase(LeanTweenType.easeOutExpo);

        yield return new WaitForSeconds(0.5f);

        LeanTween.scale(background.rectTransform, new Vector3(1.25f, 1.25f, 1.25f), 0.25f);

        yield return new WaitForSeconds(0.25f);

        LeanTween.scale(background.rectTransform, new Vector3(1f, 1f, 1f), 0.75f);

        floatingImage.rectTransform.anchoredPosition = fillBackground.rectTransform.anchoredPosition;

        quickScaleFloatingImageLoop = LeanTween.scale(floatingImage.rectTransform, new Vector3(1.15f, 1.15f, 1.15f), 0.75f).setFrom(new Vector3(1f, 1f, 1f)).setLoopPingPong();
    }


    /// <summary>
    /// Cancels the pulse, then shrinks the floating image and moves it to its local origin. All
    /// three images are disabled at once, so these tweens run while the images are hidden.
    /// </summary>
    public IEnumerator ProcessStopEffects(Image background, Image fillBackground, Image floatingImage, LTDescr quickScaleFloatingImage, LTDescr quickScaleBGImage) {

        if (quickScaleFloatingImageLoop != null)
            quickScaleFloatingImageLoop.cancel();

        LeanTween.scale(floatingImage.rectTransform, new Vector3(0f, 0f, 0f), 0.75f);

        LeanTween.moveLocal(floatingImage.gameObject, new Vector3(0f, 0f, 0f), 0.75f);

        floatingImage.enabled = false;

        fillBackground.enabled = false;

        background.enabled = false;

        isStopping = true;


        LeanTween.alpha(background.rectTransform, 0.15f, 0.25f);

        yield return new WaitForSeconds(0.25f);
        
        // The fill is emptied only after the 0.25 second fade, then the stopping flag is cleared.
        fillBackground.fillAmount = 0f;

        isStopping = false;
    }
}
