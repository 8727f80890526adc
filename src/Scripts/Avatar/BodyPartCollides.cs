/*
 * Adds a small trigger box to its object that picks up soccer balls and golden balls on contact.
 * The box stays disabled until SetEnabled(true) is called. A touched object first gets a "PicksUp"
 * message. A soccer ball then adds one point and refreshes the score display at its position, and
 * a golden ball goes to ScoreManager.AddGoldBall.
 */
using UnityEngine;

public class BodyPartCollides : MonoBehaviour
{
	private const string BALL_TAG = "SoccerBall";
    private const string GOLD_TAG = "GoldenBoyard";
	
	bool IsEnabled;
	
	BoxCollider mCollider;
	public ScoreGUIManager scoreGUIManger;
	ScoreManager scoreManager;
	
	void Awake()
	{
		mCollider = gameObject.AddComponent<BoxCollider>();
		scoreManager = ScoreManager.GetInstance();
		// The public GUI manager reference is overwritten with the one that ScoreManager holds.
		scoreGUIManger = scoreManager.scoreGUIManager;
		
		// The box sits 0.86 units along local -X from the object's origin.
		mCollider.center = new Vector3(-0.86f, 0f, 0f);
		mCollider.size = new Vector3(0.4f, 0.4f, 0.4f);
		mCollider.isTrigger = true;
		
		mCollider.enabled = false;
	}
	
	void Start()
	{
		
	}
	
	public void SetEnabled(bool enabled)
	{
		mCollider.enabled = enabled;
	}
	
	private void OnTriggerEnter(Collider collision)
	{
  		if(collision.gameObject.tag.Equals(BALL_TAG) || collision.gameObject.tag.Equals(GOLD_TAG))
        {
			collision.gameObject.SendMessage("PicksUp");

			if(collision.gameObject.tag.Equals(BALL_TAG))
            {
				AvatarPicksUpObject(collision.transform.position, false);
			}
            else if(collision.gameObject.tag.Equals(GOLD_TAG))
            {
				AvatarPicksUpObject(collision.transform.position, true);
			}
		}
	}

	void AvatarPicksUpObject(Vector3 _position, bool _isGold)
    {
		if(!_isGold)
        {
			scoreManager.AddScore(1);
            scoreGUIManger.UpdateScore(_position);
		}
        else
        {
			scoreManager.AddGoldBall(_position);
        }
	}
}
