/*
 * A door obstacle that plays its sound when the TriggerObstacle message arrives and bounce-tweens
 * one door's local rotation to rotationToReach. The tween starts from the pose recorded in Awake,
 * which replaces the inspector default of basisLocalRotation. Each pool respawn snaps the door
 * back to that recorded pose.
 */
using UnityEngine;

public class DoorObstacle : MonoBehaviour {

	public float TranslationDuration;

	string currentChosenConf;
	
	public GameObject doorToOpen;
	Vector3 basisLocalPosition;
    public Vector3 basisLocalRotation = new Vector3(-90f, 0, 0);
	public Vector3 rotationToReach = new Vector3 (-90, -90, 0);

    public AudioSource Audio_Door;
	
	void Awake () {
		basisLocalPosition = doorToOpen.transform.localPosition;
		basisLocalRotation = doorToOpen.transform.localEulerAngles;

        if(doorToOpen.GetComponent<Rigidbody>() != null)
        {
            doorToOpen.GetComponent<Rigidbody>().isKinematic = true;
        }
    }

    void OnSpawned()
    {
        resetConfig();
    }

    void resetConfig () {
		doorToOpen.transform.localPosition = basisLocalPosition;
		doorToOpen.transform.localEulerAngles = basisLocalRotation;
	}

	void TriggerObstacle() {
            AnimatePattern(doorToOpen, rotationToReach);
	}
	
	/// <summary>
	/// setFrom restarts the swing from the recorded closed rotation even if the door has already
	/// turned.
	/// </summary>
	void AnimatePattern(GameObject _target, Vector3 _rot) {
        Audio_Door.Play();
        LeanTween.rotateLocal(_target, _rot, TranslationDuration).setEase(LeanTweenType.easeOutBounce).setFrom(basisLocalRotation);
	}
}
