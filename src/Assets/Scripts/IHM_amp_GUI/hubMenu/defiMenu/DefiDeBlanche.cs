/*
 * Runs a chance challenge. Init stores the base chance and waits while the local-notification flag
 * is set; that flag is cleared when the single confirm box closes. After a further 1.5 s, Init
 * fades in the color choice. Choosing a color boosts the chance by owned skill values and rolls
 * once. It closes the popup and spins the wheel, which reports the result and then ends the
 * challenge. Closing instead fades out and ends the challenge after 0.8 s. HasChosen lets only one
 * of choose or close act per Init.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class DefiDeBlanche : MonoBehaviour {
	
	DataManager dataManager;
	
	PlayerDataManager playerDataManager;
	
	public ShopSkillData[] chance_Skills;	
	
	public MainMenuManager MainMenuManager;
	
	public Animator WheelAnimator;	
	public MeshRenderer WheelMeshRenderer;
	public MeshRenderer BallMeshRenderer;

	public Material BlueMaterial_Ball;
	public Material WhiteMaterial_Ball;
	
	public Color plainColorForBlackBg;
	public Color transparentColorForBlackBg;

	int currentResult=-1;
	/// <summary>
	/// True while the choice popup is shown; cleared when it fades out.
	/// </summary>
	bool confirmBoxDisplayed_defi=false;
	public RectTransform confirmBoxDisplayed_defi_BlackBGRect;
	public Image confirmBoxDisplayed_defi_BlackBGImage;
	public GameObject confirmBoxDisplayed_defi_GameObject;
	/// <summary>
	/// Win probability in the 0..1 range, compared directly against Random.value.
	/// </summary>
	float currentPlayerChance=0;	
	/// <summary>
	/// Reset by Init; blocks a second choice or a close after the first.
	/// </summary>
	bool HasChosen;
	public AudioSource mAudio;

	public RectTransform singleConfirmBoxBlackBGRect;
	public Image singleConfirmBoxBlackBGImage;
	public GameObject singleConfirmBoxGameObject;

	// methods

	public void OnCloseDefiDeBlanche(){
		if(HasChosen) return;
		HasChosen=true;
		OnCancelDefi();
	}

	/// <summary>
	/// Cancel path: the fade-out's completion leads to WaitAndFade, which ends the challenge.
	/// </summary>
	private void OnCancelDefi(){
		LeanTween.alpha(confirmBoxDisplayed_defi_BlackBGRect, transparentColorForBlackBg.a, 0.2f).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack);
		LeanTween.scale(confirmBoxDisplayed_defi_GameObject, Vector3.zero, 0.3f).setFrom(new Vector3(1, 1, 1));
	}

	/// <summary>
	/// Used after a choice: the fade-out only hides the background, because the wheel coroutine
	/// ends the challenge itself.
	/// </summary>
	private void OnClosePopup(){
		LeanTween.alpha(confirmBoxDisplayed_defi_BlackBGRect, transparentColorForBlackBg.a, 0.2f).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_ClosePopup);
		LeanTween.scale(confirmBoxDisplayed_defi_GameObject, Vector3.zero, 0.3f).setFrom(new Vector3(1, 1, 1));
	}

	private void OnCompleteFadeFromBlack(){		
		StartCoroutine(WaitAndFade());
	}

	private void OnCompleteFadeFromBlack_ClosePopup(){
		confirmBoxDisplayed_defi_BlackBGImage.enabled=false;
		confirmBoxDisplayed_defi=false;
	}
	
	public void Init(float initialChances){
		
		dataManager=DataManager.GetInstance();
		playerDataManager=dataManager.getPlayerDataManager();
		
		HasChosen=false;
		currentPlayerChance=initialChances;
		
		StartCoroutine(WaitAndPopChoice());
		
		// The wheel stays hidden until LaunchWheel shows it.
		WheelMeshRenderer.enabled=false;
		
	}

	public void OnCloseDefiTuto(){
		LeanTween.alpha(singleConfirmBoxBlackBGRect, transparentColorForBlackBg.a, 0.2f).setFromColor(plainColorForBlackBg).setOnComplete(OnCompleteFadeFromBlack_singleConfirmBox);
		LeanTween.scale(singleConfirmBoxGameObject, Vector3.zero, 0.3f).setFrom(new Vector3(1, 1, 1));
	}
	private IEnumerator WaitAndPopChoice(){
		// Polls each frame until the flag is cleared when the single confirm box finishes closing.
		if (dataManager.ShowDefi_LocalNotif) {
			while(dataManager.ShowDefi_LocalNotif){
				yield return 0;
			}
		}
		yield return new WaitForSeconds(1.5f);
		confirmBoxDisplayed_defi_BlackBGImage.enabled=true;	
		confirmBoxDisplayed_defi=true;
		LeanTween.alpha(confirmBoxDisplayed_defi_BlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
		LeanTween.scale(confirmBoxDisplayed_defi_GameObject, new Vector3(1, 1, 1), 0.3f).setFrom(Vector3.zero);
	}

	private void DisplaySingleConfirmBox(){
		singleConfirmBoxBlackBGImage.enabled=true;	
		LeanTween.alpha(singleConfirmBoxBlackBGRect, plainColorForBlackBg.a, 0.2f).setFromColor(transparentColorForBlackBg);
		LeanTween.scale(singleConfirmBoxGameObject, new Vector3(1, 1, 1), 0.3f).setFrom(Vector3.zero);
	}

	private void OnCompleteFadeFromBlack_singleConfirmBox(){
		dataManager.ShowDefi_LocalNotif=false;
		singleConfirmBoxBlackBGImage.enabled=false;	
	}


	
	/// <summary>
	/// Gives the close animation time to finish before the menu manager ends the challenge.
	/// </summary>
	private IEnumerator WaitAndFade(){
		yield return new WaitForSeconds(0.8f);
		confirmBoxDisplayed_defi_BlackBGImage.enabled=false;
		confirmBoxDisplayed_defi=false;
		MainMenuManager.DefiComplete();
	}

	public void OnChoose_Color(int color){
		if(HasChosen) return;
		HasChosen=true;
		
		bool won=false;
		
		float presetSkilladdValue=0;
		
		if(chance_Skills !=null){
			foreach(ShopSkillData chance_Skill in chance_Skills ){
				int level=playerDataManager.GetPlayerShopItemLevel(chance_Skill.id);
				if(level>-1){
					// Skill values act as percentages added together across all owned chance
					// skills.
					presetSkilladdValue+=chance_Skill.values[level];
				}
			}
		}
		// Example: base chance 0.4 with skill values summing to 25 gives 0.4*25/100 = 0.1, so the
		// chance becomes 0.5.
		float addchance=currentPlayerChance*presetSkilladdValue/100f;
		
		currentPlayerChance+= addchance;
		
		float randomVar=UnityEngine.Random.value;
		
		// Inclusive comparison; a chance of 1 or more always wins.
		if(randomVar<=currentPlayerChance){
			won=true;
		}
		
		StartCoroutine(LaunchWheel(color, won));
		
		OnClosePopup();                                                                                                              
	}
	
	private IEnumerator LaunchWheel(int color, bool won){
		
		WheelAnimator.SetTrigger("LaunchWheel");
		this.mAudio.Play ();
		// Color 0 puts a blue ball and 1 a white ball. The win flag picks a normal or horizontally
		// mirrored wheel texture, so the same spin lands on a winning or losing side. Other values
		// keep the current materials.
		switch (color){
		case 0:
			BallMeshRenderer.material=BlueMaterial_Ball;	
			if(won){
				WheelMeshRenderer.material.mainTextureScale=new Vector2(1, 1);
			}
			else{
				WheelMeshRenderer.material.mainTextureScale=new Vector2(-1, 1);
			}
			break;
		case 1:
			BallMeshRenderer.material=WhiteMaterial_Ball;
			if(won){
				WheelMeshRenderer.material.mainTextureScale=new Vector2(-1, 1);
			}
			else{
				WheelMeshRenderer.material.mainTextureScale=new Vector2(1, 1);
			}
			break;
		}
		
		WheelMeshRenderer.enabled=true;
		// Waits 7 s before stopping the sound and reporting the result, then 5 s more before
		// ending the challenge.
		yield return new WaitForSeconds(7);
		this.mAudio.Stop ();
		this.MainMenuManager.OnGetReward_pressed (won);
		yield return new WaitForSeconds(5f);
		
		MainMenuManager.DefiComplete();
		
	}
	
}
