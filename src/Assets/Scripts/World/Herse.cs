/*
 * A configuration is a template string read one character per slot, and index i drives grids[i]
 * and walls[i]: 'G' shows a grid, 'X' a raised grid (hidden entirely for static fish nets), and
 * 'W' a wall. A template is drawn at random on Awake and on every pool respawn. Static obstacles
 * lay the slots out at once. Animated ones place their grids at a starting height and wait for the
 * TriggerObstacle message, which tweens each grid and plays the sound.
 */
using UnityEngine;

/// <summary>
/// Component holding all behavior for all herse type obstacle (Classic herse, Half open herse).
/// It can be animated or static, and picks a random configuration of grids and walls.
/// </summary>
public class Herse : MonoBehaviour {

	public AudioSource mAudioSource;

	public bool IsAnimated;
	public bool IsFishNet;
	public float TranslationDuration;
	public bool OpenHalfWay;
		
	public string[] fullConfTemplates;
	public string[] halfConfTemplates;

	public GameObject[] grids;
	public GameObject[] walls;

	string currentChosenConf;
	
	string animatedPattern;
		
	public float YPosHalfOpen = 1.25f;
	public float YPosOpened = 2.75f;


	void Awake() {
        
		if (IsAnimated) {
			chooseConfig ();
		}
		chooseConfig ();
	}

	void OnSpawned() {
		chooseConfig ();
	}

	void TriggerObstacle() {
		
		if (IsAnimated) {
			bool changeConfig = ApplyAnimatedConfig ();
			if (changeConfig && mAudioSource != null) {
				mAudioSource.Play ();
			}
		}
	}
	
	
	void AnimatePattern(GameObject _target, float _ypos) {
		LeanTween.moveLocalY (_target, _ypos, TranslationDuration).setEase (LeanTweenType.easeOutBounce);
	}
	
	bool ApplyAnimatedConfig() {
		bool configChanged = false;
		for (int i = 0; i < animatedPattern.Length; i++) {
            // Snaps the grid to its starting height first (0 in half-open mode, YPosOpened
            // otherwise) so the tween always begins there; e.g. full mode with 'G' drops from 2.75
            // to 0, and half mode rises from 0 to 1.25.
            grids[i].transform.localPosition = new Vector3(grids[i].transform.localPosition.x, OpenHalfWay ? 0f : YPosOpened, grids[i].transform.localPosition.z);
			switch(animatedPattern[i]) {
			case 'G':
				AnimatePattern(grids[i], OpenHalfWay ? YPosHalfOpen : 0);
				if (grids[i].transform.localPosition.y != (OpenHalfWay ? YPosHalfOpen : 0)) {
					configChanged = true;
				}
				configChanged = true;
				break;
			case 'X':
				AnimatePattern(grids[i], YPosOpened);
				if (grids[i].transform.localPosition.y != YPosOpened) {
					configChanged = true;
				}
				break;
			default : // 'W'
                break;
			}
		}
		return configChanged;
	}

	/// <summary>
	/// Picks uniformly among the templates, since Random.Range with int bounds excludes the upper
	/// bound, so the chosen array needs at least one entry; grids and walls must be at least as
	/// long as the template.
	/// </summary>
	void chooseConfig() {
		string[] configToChooseTemplate = OpenHalfWay ? halfConfTemplates : fullConfTemplates;
		string configChosen = configToChooseTemplate[Random.Range(0, configToChooseTemplate.Length)];
		
		animatedPattern = configChosen;
		if (IsAnimated) {
			for(int i = 0; i < configChosen.Length; i++) {
				switch(configChosen[i]) {
				case 'X':
				case 'G':
                        grids[i].SetActive(true);
                        grids[i].transform.localPosition = new Vector3(grids[i].transform.localPosition.x, OpenHalfWay ? 0f : YPosOpened, grids[i].transform.localPosition.z);
                        walls[i].SetActive(false);
					break;
				case 'W' :
					grids[i].SetActive(false);
					walls[i].SetActive(true);
					break;
				}
			}
		}
		
		// Static layouts are rebuilt only when the drawn template differs by value from the one
		// already shown, because the objects already match otherwise.
		if (!IsAnimated && currentChosenConf != configChosen) {
			currentChosenConf = configChosen;
			for(int i = 0; i < configChosen.Length; i++) {
				switch(configChosen[i]) {
				case 'X':
					if (IsFishNet) {
						grids[i].SetActive(false);
						walls[i].SetActive(false);
					} else {
						grids[i].SetActive(true);
						grids[i].transform.localPosition = new Vector3(grids[i].transform.localPosition.x, YPosOpened, grids[i].transform.localPosition.z);
						walls[i].SetActive(false);
					}
					break;
				case 'G':
					grids[i].SetActive(true);
					grids[i].transform.localPosition = new Vector3(grids[i].transform.localPosition.x, OpenHalfWay ? YPosHalfOpen : 0f, grids[i].transform.localPosition.z);
					walls[i].SetActive(false);
					break;
				case 'W' :
					grids[i].SetActive(false);
					walls[i].SetActive(true);
					break;
				}
			}
		}
	}
}
