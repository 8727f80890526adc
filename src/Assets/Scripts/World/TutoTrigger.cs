/*
 * When the player enters, shows a swipe hint or text through TutoGUIManager and, on a later frame,
 * arms skipping and sets MoveStop. While skipping is armed, Update polls for the input that
 * matches the current direction, performs that move on the avatar, hides the hint and sets the
 * time scale to 1. Leaving the trigger hides the hint, sets MoveStop and cancels a pending arming.
 */
using UnityEngine;
using System.Collections;

public class TutoTrigger : MonoBehaviour {

	TutoGUIManager tutoGUIManager;

	public TutoType type;
	public SwipeDirection swipeDirection;
	public string textToDisplay;

	AvatarController avatarController;
	InputManager inputManager;

	void Start () {
		tutoGUIManager = TutoGUIManager.GetInstance ();
		avatarController = AvatarController.GetInstance ();
		inputManager = InputManager.GetInstance ();
	}

	void Update () {
	
		if (tutoGUIManager == null) {
			return;
		}

		if (tutoGUIManager.CanSkipTuto == true) {

			bool skip = false;

			switch (tutoGUIManager.CurrentTutoDirection) {
			case SwipeDirection.NONE :
				// With no direction, any held key or mouse button skips.
				skip = Input.anyKey;
				break;
			case SwipeDirection.DOWN :
				skip = inputManager.SlidesDown;
				if (skip) {
					avatarController.Slides();
				}
				break;
			case SwipeDirection.LEFT :
				// Requires horizontal input pointing the right way; e.g. a raw direction of -1
				// passes here and is forwarded as the lane-switch value.
				skip = inputManager.HorizontalInputs && inputManager.HorizontalRawDir < 0f;
				if (skip) {
					avatarController.fakeRunnerController.tutoSwitchLane = true;
					avatarController.fakeRunnerController.tutoSwitchLaneValue = inputManager.HorizontalRawDir;
				}
				break;
			case SwipeDirection.RIGHT :
				skip = inputManager.HorizontalInputs && inputManager.HorizontalRawDir > 0f;
				if (skip) {
					avatarController.fakeRunnerController.tutoSwitchLane = true;
					avatarController.fakeRunnerController.tutoSwitchLaneValue = inputManager.HorizontalRawDir;
				}
				break;
			case SwipeDirection.UP :
				skip = inputManager.SlidesUp;
				if (skip) {
					avatarController.fakeRunnerController.tutoJump = true;
					avatarController.Jump();
				}
				break;
			default :
				break;
			}
			
			if (skip) {
				tutoGUIManager.StopDisplayTuto();
				Time.timeScale = 1f;
			}
		}
	}

	void OnTriggerEnter(Collider coll) {

		if (coll.gameObject.tag.Equals ("Player")) {
			tutoGUIManager.StopDisplayWithoutDelay();
			if(type == TutoType.SWIPE) {
				tutoGUIManager.DisplaySwipe(swipeDirection);
				StartCoroutine(SetMoveStop(true));
			} else if (type == TutoType.TEXT) {
				tutoGUIManager.DisplayText(textToDisplay);
				StartCoroutine(SetMoveStop(true));
			}
		}
	}

	void OnTriggerExit(Collider coll) {

		if (coll.gameObject.tag.Equals ("Player")) {
			tutoGUIManager.StopDisplayTuto ();
			avatarController.MoveStop = true;
			// Cancels SetMoveStop if the player leaves before it resumes, so this trigger does not
			// arm skipping afterwards.
			StopAllCoroutines();
		}
	}

	IEnumerator SetMoveStop(bool moveStop) {
		yield return new WaitForSeconds(0f);
		if(type == TutoType.SWIPE) {
			tutoGUIManager.CurrentTutoDirection = swipeDirection;
		} else {
			tutoGUIManager.CurrentTutoDirection = SwipeDirection.NONE;
		}
		avatarController.MoveStop = moveStop;
		tutoGUIManager.CanSkipTuto = true;
	}
}
