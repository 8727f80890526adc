using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Component Used on each prefab containing a Tuile and a Ligne_Lane. When the player enter the trigger on top
/// of the prefab, it will enter a special zone ( Magnet, shield zone...)
/// </summary>
public class SpecialSection : MonoBehaviour
{
	private const string PLAYER_TAG = "Player";

	private bool HasEntered;
	private bool HasExited;

	public AudioSource AudioSource_ToEnable;

    private RunnerController runnerController;
    private FakeRunnerController fakeRunnerController;

	public SpecialSectionType SpecialSectionType;

	public UnityEngine.Events.UnityEvent OnTriggerAction;
    public GameObject[] ObjectsToEnable;
	public bool StartTrigger = true;


    /// <summary>
    /// RunnerController.Instance must exist before this Awake runs.
    /// </summary>
    void Awake()
    {
        runnerController = RunnerController.Instance;
        fakeRunnerController = runnerController.FakeController;
    }

	/// <summary>
	/// When the player enter, if the collider is a start trigger, it tells the runner controller
	/// that the player has entered a special section. If not, it tells the runner controller
	/// that the player left the current special section.
    /// </summary>
	/// <param name="coll">Coll.</param>
	void OnTriggerEnter (Collider coll)
    {
        if (!coll.gameObject.CompareTag(PLAYER_TAG))
        {
            return;
        }

        // The flags make each trigger act once per spawn. A start trigger never clears the
        // section, and an end trigger never sets one.
        if (StartTrigger && !HasEntered)
        {
            HasEntered = true; 
			fakeRunnerController.SetNewSpecialSection(SpecialSectionType, this);
			if(OnTriggerAction != null) {
				OnTriggerAction.Invoke();
	        }

            if (AudioSource_ToEnable != null)
            {
                AudioSource_ToEnable.Play();
            }    
		}
        else if (!StartTrigger && !HasExited)
        {
			HasExited = true;
            // Clears to NONE whatever section is currently set.
            fakeRunnerController.SetNewSpecialSection(SpecialSectionType.NONE, null);

            if (AudioSource_ToEnable != null)
            {
                AudioSource_ToEnable.Stop();
            }
		}
	}

	void OnSpawned()
    {
		// Pooled reuse needs the flags cleared and the objects shown again.
		HasEntered = false;
        HasExited = false;
		EnableObjects (true);
	}


    public void EnableObjects(bool enable)
    {
        for (int i = 0; i < ObjectsToEnable.Length; i++)
        {
            ObjectsToEnable[i].SetActive(enable);
        }
    }
}

[System.Serializable]
public class SpecialSectionTriggerEvent : UnityEvent
{
}
