// The game's own class (missing from the sources), written from its callers (AvatarController, FakeRunnerController, PickUpBall, PickUpBonus).
using UnityEngine;

// Pickup system of the running avatar (added to the avatar model by AvatarController, on its trigger collider):
// balls and golden balls go to the score, power-ups are handed to their PickUpBonus.
// FakeRunnerController switches it off during the special sections, where BodyPartCollides picks up instead.
public class AvatarPicksUp : MonoBehaviour
{
	private const string BALL_TAG = "SoccerBall";
	private const string GOLD_TAG = "GoldenBoyard";

	public ParticleSystem particles;
	public ScoreGUIManager scoreGUIManger;

	ScoreManager scoreManager;
	bool IsEnabled = true;

	void Start()
	{
		scoreManager = ScoreManager.GetInstance();
	}

	public void SetEnabled(bool enabled)
	{
		IsEnabled = enabled;
	}

	private void OnTriggerEnter(Collider collision)
	{
		if (!IsEnabled)
		{
			return;
		}

		if (collision.gameObject.tag.Equals(BALL_TAG) || collision.gameObject.tag.Equals(GOLD_TAG))
		{
			collision.gameObject.SendMessage("PicksUp");

			if (collision.gameObject.tag.Equals(BALL_TAG))
			{
				AvatarPicksUpObject(collision.transform.position, false);
			}
			else
			{
				AvatarPicksUpObject(collision.transform.position, true);
			}
		}
		else
		{
			PickUpBonus bonus = collision.GetComponent<PickUpBonus>();
			if (bonus != null)
			{
				bonus.SendMessage("PicksUp");
			}
		}
	}

	void AvatarPicksUpObject(Vector3 _position, bool _isGold)
	{
		if (scoreManager == null)
		{
			scoreManager = ScoreManager.GetInstance();
		}

		if (!_isGold)
		{
			scoreManager.AddScore(1);
			scoreGUIManger.UpdateScore(_position);
		}
		else
		{
			// AddGoldBall updates the gold counter of the HUD itself
			scoreManager.AddGoldBall(_position);
		}

		if (particles != null)
		{
			particles.Play();
		}
	}
}
