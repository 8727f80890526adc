/*
 * Brings a character in ahead of the player: it is activated, then after 0.5 s it moves to local Z
 * 3.25 and stops running. OnPlayerResults then plays a victory or defeat animation.
 */
using UnityEngine;
using System.Collections;

public class PassePartout : MonoBehaviour {

    public GameObject PassePartout_Object;
    public Animator mAnim;

    public void OnEnable_PassePartout()
    {
        StartCoroutine(PassePartout_Appears());
    }

    IEnumerator PassePartout_Appears()
    {
        PassePartout_Object.SetActive(true);
        yield return new WaitForSeconds(0.5f);

        LeanTween.moveLocalZ(gameObject, 3.25f, 1.6f).setEase(LeanTweenType.easeOutQuart);
        mAnim.SetTrigger("StopRun");
    }

    public void OnPlayerResults(bool _didSucceed)
    {
        mAnim.SetTrigger(_didSucceed ? "Victory" : "Defeat");
    }
}
