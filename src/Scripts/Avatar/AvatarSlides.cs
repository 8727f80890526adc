/*
 * Runs the avatar's slide. A slide shrinks the capsule collider to the character's slide size,
 * plays the start and loop animations, and lasts at least a minimum duration that is read from
 * DataManager once its data has loaded. Holding the slide input during the loop lengthens that
 * minimum. The slide also cannot end while a slide trigger is registered through
 * SetCurrentSliddingTrigger. StopSlide ends the slide and puts the run collider back 0.25 s later,
 * unless a new slide has started in the meantime.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AvatarSlides : MonoBehaviour {

	public AvatarController avatarController;
	public CharacterData CurrentCharacter;
	public CapsuleCollider capsuleCollider;

	/// <summary>
	/// Shared slide flags: sliding covers the whole slide, and isSlidingThroughObstacle holds the
	/// slide open.
	/// </summary>
	SlideStatus slideStatus = new SlideStatus();
	InputManager inputManager;
	DataManager dataManager;

	private GameObject currentSliddingTrigger;

	public AudioSource mAudioSource;
	public AudioClip[] slideSounds;

	float SlideMinimumDuration;
	float CurrentSlideMinimumDuration;
	bool canAddDuration = true;

	/// <summary>
	/// True only in the loop phase of a slide; Update adds extensions only while it is set.
	/// </summary>
	bool waitLoop;
	bool isWaitingForMultipleSlides;

	void Awake()
	{
		dataManager = DataManager.GetInstance();
		Reload();
	}

	void Start(){
		inputManager = InputManager.GetInstance();
	}

	public void Reload()
	{
		StartCoroutine("WaitForDataLoading");
	}

	/// <summary>
	/// Checks every frame until DataManager reports its data is ready, so both durations stay 0
	/// until then.
	/// </summary>
	IEnumerator WaitForDataLoading()
	{
		while(!dataManager.initDataDone)
		{
			yield return 0;
		}
		SlideMinimumDuration = dataManager.runnerData.SlideMinimumDuration;
		CurrentSlideMinimumDuration = SlideMinimumDuration;
	}

	IEnumerator DoSlide()
	{
		slideStatus.sliding = true;

		// Plays a random clip; Random.Range with int arguments excludes the upper bound, so any
		// index in the array can be picked.
		mAudioSource.clip = slideSounds[Random.Range(0, slideSounds.Length)];
		mAudioSource.Play();

		capsuleCollider.height = CurrentCharacter.gabarit.slideColliderHeight;
		capsuleCollider.center = new Vector3(capsuleCollider.center.x, CurrentCharacter.gabarit.slideYCenter, capsuleCollider.center.z);

		avatarController.ChangeAnimStateTrigger("Slide-Start");

		yield return new WaitForSeconds(0.25f);

		waitLoop = true;
		avatarController.ChangeAnimStateTrigger("Slide-Loop");

		// A fixed wait of SlideMinimumDuration comes before the extendable wait below. With
		// SlideMinimumDuration 0.5 and no extension, the slide lasts 0.25 + 0.5 + 0.5 = 1.25 s
		// before the obstacle check.
		yield return new WaitForSeconds(SlideMinimumDuration);
		

		float slideTime = Time.time;

		// CurrentSlideMinimumDuration is read again on every frame, so extensions that Update adds
		// while this loop runs make it longer.
		while(Time.time - slideTime < CurrentSlideMinimumDuration)
		{
			yield return new WaitForEndOfFrame();
		}

		// The slide, and its low collider, stay in place while a slide trigger is registered.
		while(slideStatus.isSlidingThroughObstacle)
		{
			yield return new WaitForEndOfFrame();
		}
		StartCoroutine("StopSlide");
	}

	public void StopSlides()
	{
		mAudioSource.Stop();

		StopCoroutine("DoSlide");
		StopCoroutine("StopSlide");

		slideStatus.sliding = false;
	}

	IEnumerator StopSlide()
	{
		waitLoop = false;
		slideStatus.sliding = false;
		avatarController.ChangeAnimStateTrigger("Slide-End");
		// Clears the extensions so the next slide starts from the base minimum.
		CurrentSlideMinimumDuration = SlideMinimumDuration;
		yield return new WaitForSeconds(0.25f);

		// If CanSlide let a new slide start during the 0.25 s end animation, sliding is true
		// again, and the slide collider is left as it is.
		if(!slideStatus.sliding)
		{
			slideStatus.isSlidingThroughObstacle = false;

			capsuleCollider.height = CurrentCharacter.gabarit.runColliderHeight;
			capsuleCollider.center = new Vector3(capsuleCollider.center.x, CurrentCharacter.gabarit.runColliderYCenter, capsuleCollider.center.z);
		}
	}

	public bool CanSlide()
	{
		// A slide can start only while the slide input is held and no slide is running.
		return inputManager.SlidesDown && !slideStatus.sliding;
	}

	public bool IsSliding()
	{
		return slideStatus.sliding;
	}

	public void SetCurrentSliddingTrigger(GameObject trigger)
	{
		currentSliddingTrigger = trigger;
		// A null trigger clears the obstacle flag, and DoSlide is then free to finish.
		slideStatus.isSlidingThroughObstacle = trigger != null;
	}

	public void SetCurrentSliddingTriggerToNull()
	{
		SetCurrentSliddingTrigger(null);
	}

	void Update()
	{
		// While the input is held in the loop phase, this adds one SlideMinimumDuration at most
		// once per cooldown of the same length. With 0.5, holding the input for 1 s adds about two
		// extensions.
		if(waitLoop && canAddDuration && inputManager.SlidesDown && slideStatus.sliding)
		{
			StartCoroutine(WaitForAddDurationCooldown());
			CurrentSlideMinimumDuration += SlideMinimumDuration;
		}
	}


	IEnumerator WaitForAddDurationCooldown()
	{
		canAddDuration = false;
		yield return new WaitForSeconds(SlideMinimumDuration);
		canAddDuration = true;
	}
}

public class SlideStatus
{
	public bool sliding;
	public bool isSlidingThroughObstacle;
}
