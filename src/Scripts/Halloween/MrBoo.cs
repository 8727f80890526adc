/*
 * Moves a chaser in and out behind the player along local Z, using LeanTween. Requests to show it
 * slide it from -5 to -2.125. After a 5 s delay it creeps closer to -3 unless it has been hidden
 * or the player has died. It plays a "Crush" animation when its trigger touches an obstacle layer,
 * and it copies the player's lane switches. When the player dies it moves in closer, and it is
 * reset when the player survives.
 */
using UnityEngine;
using System.Collections;

public class MrBoo : MonoBehaviour {

    public GameObject MrBoo_Object;
    public LayerMask obstacleLayerMask;

    public Animator mAnim;

    bool IsPlayerDead;
    bool IsActive;

    [HideInInspector]
    public int NbFault;

    public AudioSource audioSource;
	
	public void OnEnable_MrBoo (bool enable) 
    {
        // A request that matches the current state is ignored. Otherwise any running MrBooAppears
        // is stopped by name before a new one starts.
        if ((enable && IsActive) || (!enable && !IsActive))
            return;

        IsActive = enable;

        StopCoroutine("MrBooAppears");
        StartCoroutine("MrBooAppears", enable);
    }

    IEnumerator MrBooAppears(bool enable)
    {
        // The object is activated before the tween when showing, and deactivated only after the
        // 0.5 s tween when hiding.
        if (enable)
        {
            MrBoo_Object.SetActive(enable);
        }

        LeanTween.moveLocalZ(gameObject, enable ? -2.125f : -5f, 0.5f).setEase(LeanTweenType.easeInOutQuart);
        yield return new WaitForSeconds(0.5f);

        // The flags are checked again after each wait, because a hide request or the player's
        // death can happen while the coroutine is waiting.
        if(enable && IsActive && !IsPlayerDead)
        {
            if (audioSource != null)
            {
                audioSource.Play();
            }

            yield return new WaitForSeconds(5f);

            if (enable && IsActive && !IsPlayerDead)
            {
                LeanTween.moveLocalZ(gameObject, -3, 2f).setEase(LeanTweenType.linear);
            }
        }

        if (!enable)
        {
            MrBoo_Object.SetActive(enable);
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        if (IsPlayerDead || !IsActive)
            return;

        // Turns the layer index into a mask bit; layer 9 gives 512. Crush plays if the obstacle
        // mask contains that bit.
        int mLayerValue = (1 << coll.gameObject.layer);
        if ((obstacleLayerMask.value & mLayerValue) > 0)
        {
            mAnim.SetTrigger("Crush");
        }
    }

    public void AddFault()
    {
        NbFault++;
    }

    /// <summary>
    /// Hiding keeps the object active for another 0.5 s, so the animator branch below normally runs
    /// and sets the animator back to running.
    /// </summary>
    public void ResetMrBoo()
    {
        OnEnable_MrBoo(false);
        NbFault = 0;

        if (MrBoo_Object.activeInHierarchy)
        {
            mAnim.SetBool("PlayerIsDead", false);
            mAnim.Play("Run");
        }
    }

    public void OnPlayerMeetsMrBoo(bool playerIsDead)
    {
        IsPlayerDead = playerIsDead;
        mAnim.SetBool("PlayerIsDead", playerIsDead);

        if (playerIsDead)
        {
            // Moves to -1, the closest position it uses.
            LeanTween.moveLocalZ(gameObject, -1, 0.5f).setEase(LeanTweenType.easeInOutQuart);
        }
        if (!playerIsDead)
        {
            ResetMrBoo();
        }
    }

    public void OnPlayerMeetsAnObstacle(string tagName)
    {
        StartCoroutine(MrBooAppears_OnPlayerDies(tagName));
    }

    /// <summary>
    /// Forces the chaser on for a death without going through OnEnable_MrBoo. The animator bool is
    /// set one frame after activation, and the audio starts 1.5 s later.
    /// </summary>
    IEnumerator MrBooAppears_OnPlayerDies(string tagName)
    {
        IsPlayerDead = true;
        IsActive = true;

        MrBoo_Object.SetActive(true);

        yield return 0;

        mAnim.SetBool("PlayerIsDead", true);
        LeanTween.moveLocalZ(gameObject, -1.5f, 0.5f).setEase(LeanTweenType.easeInOutQuart);

        yield return new WaitForSeconds(1.5f);

        if (audioSource != null)
        {
            audioSource.Play();
        }
    }

    /// <summary>
    /// Only triggers while active; a direction of 0 does nothing.
    /// </summary>
    public void SwitchLane(int direction)
    {
        if (!IsActive)
            return;

        if (direction > 0)
        {
            mAnim.SetTrigger("RSwitch");
        }
        else if (direction < 0)
        {
            mAnim.SetTrigger("LSwitch");
        }
    }
}
