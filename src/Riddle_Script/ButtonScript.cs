// The game's own class (missing from the sources), written from its callers (GameManager).
using UnityEngine;
using UnityEngine.UI;

// A letter button of the riddle's 4x4 grid. GameManager numbers it (Index), sets its state after each move
// (ChangeButtonStatut) and calls Click when the player's finger goes over it.
public class ButtonScript : MonoBehaviour
{
	public int Index;
	public ButtonState Status = ButtonState.IDLE;

	// number of the letter in the answer being drawn
	public Text LetterId;
	// connector drawn towards the previous letter of the answer
	public GameObject Line;

	public Sprite Sprite_Idle;
	public Sprite Sprite_Pressed;
	public Sprite Sprite_Selected;
	public Sprite Sprite_Validate;
	public Sprite Sprite_IdleImpossible;

	Image mImage;

	void Awake()
	{
		mImage = GetComponent<Image>();
	}

	public void Click()
	{
		GameManager.Instance.CheckButton(Index, Status);
	}

	public void ChangeButtonStatut(ButtonState state)
	{
		Status = state;

		if (mImage == null)
		{
			return;
		}

		switch (state)
		{
			case ButtonState.IDLE:
				mImage.sprite = Sprite_Idle;
				break;
			case ButtonState.PRESSED:
				mImage.sprite = Sprite_Pressed;
				break;
			case ButtonState.SELECTED:
				mImage.sprite = Sprite_Selected;
				break;
			case ButtonState.VALIDATE:
				mImage.sprite = Sprite_Validate;
				break;
			case ButtonState.IDLE_IMPOSSIBLE:
				mImage.sprite = Sprite_IdleImpossible;
				break;
		}
	}

	// hint: GameManager's Hint marker goes on the first letter of the answer
	public void SetAsFirstLetter()
	{
		GameObject hint = GameManager.Instance.Hint;
		if (hint != null)
		{
			hint.transform.position = transform.position;
			hint.SetActive(true);
		}
	}
}
