/*
 * When the TriggerObstacle message arrives, sounds play and every door bounce-tweens to its own
 * target rotation. Half the tween time later, the animal FX starts and AnimalCollider turns on. A
 * pool respawn restores each door's base rotation and disables the collider again.
 */
using UnityEngine;
using System.Collections;

public class DoorsObstacleAnimals : MonoBehaviour {
	
	public float TranslationDuration;	
	public GameObject[] doorsToOpen = new GameObject[2];
    public Vector3[] basisLocalRotation = new Vector3[2];
	public Vector3[] rotationToReach = new Vector3[2];

	string currentChosenConf;

    public ParticleSystem FX_Animal;
	public AudioSource Audio, Audio_Door;

	public BoxCollider AnimalCollider;

	void OnSpawned()
	{
		resetConfig ();
	}


	void resetConfig ()
	{
		// doorsToOpen, basisLocalRotation and rotationToReach are indexed together, so both
		// rotation arrays need at least as many entries as there are doors.
		for (int i = 0; i < doorsToOpen.Length; i++) {

			doorsToOpen[i].transform.localRotation = Quaternion.Euler(basisLocalRotation[i]);
		}

		AnimalCollider.enabled = false;
	}

	void TriggerObstacle() {
		StartCoroutine (ProcessObstacle ());
	}

	IEnumerator ProcessObstacle() {
		if (Audio_Door != null) {
			Audio_Door.Play ();
		}

        for (int i = 0; i < doorsToOpen.Length; i++)
        {
            AnimatePattern(doorsToOpen[i], rotationToReach[i]);
        }

		if (Audio != null) {
			Audio.Play ();
		}
		// Example: with TranslationDuration 2, the collider turns on after 1 second, mid-swing.
		yield return new WaitForSeconds (TranslationDuration / 2f);

		if (FX_Animal != null) {
			FX_Animal.Play ();
		}

		AnimalCollider.enabled = true;
	}
	
	void AnimatePattern(GameObject _target, Vector3 _rot) {
        LeanTween.rotateLocal(_target, _rot, TranslationDuration).setEase(LeanTweenType.easeOutBounce);
    }

}
