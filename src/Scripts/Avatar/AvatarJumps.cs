// The game's own class (missing from the sources), written from its callers (AvatarController, AvatarPowerUpManager, FakeRunnerController).
using UnityEngine;
using System.Collections;

// Jump, fall and landing of the avatar. AvatarController starts/stops the coroutines "DoJump" and "Fall" by name;
// FakeRunnerController asks CanFall/CanLand each frame. The avatar model (the object of capsuleCollider) is lifted
// by the jump: it rises during JumpTime (JumpForce shaped by JumpCurves, slowed by Gravity), then falls back to the
// ground during FallTime (shaped by FallCurve); while in the air the collider takes the gabarit's jump size.
public class AvatarJumps : MonoBehaviour {

	public AvatarController avatarController;
	public CharacterData CurrentCharacter;
	public CapsuleCollider capsuleCollider;

	// vertical move of the avatar during the current frame of the jump / of the fall
	[HideInInspector]
	public Vector3 JumpOffset = Vector3.zero;
	[HideInInspector]
	public Vector3 FallOffset = Vector3.zero;
	// move applied to the runner each frame while the avatar is dead
	[HideInInspector]
	public Vector3 DeathOffset = Vector3.zero;

	InputManager inputManager;
	DataManager dataManager;

	float JumpTime;
	float JumpForce;
	float Gravity;
	float FallTime;
	AnimationCurve JumpCurves;
	AnimationCurve FallCurve;

	bool inAir = false;
	bool jumping = false;
	bool falling = false;
	float currentHeight = 0f;

	void Awake()
	{
		dataManager = DataManager.GetInstance();
		Reload();
	}

	void Start()
	{
		inputManager = InputManager.GetInstance();

		if (avatarController == null)
		{
			avatarController = AvatarController.GetInstance();
		}
	}

	public void Reload()
	{
		StartCoroutine("WaitForDataLoading");
	}

	IEnumerator WaitForDataLoading()
	{
		while (!dataManager.initDataDone)
		{
			yield return 0;
		}

		JumpTime = dataManager.runnerData.JumpTime;
		JumpForce = dataManager.runnerData.JumpForce;
		Gravity = dataManager.runnerData.Gravity;
		FallTime = dataManager.runnerData.FallTime;
		JumpCurves = dataManager.runnerData.JumpCurves;
		FallCurve = dataManager.runnerData.FallCurve;
	}

	IEnumerator DoJump()
	{
		inAir = true;
		jumping = true;
		falling = false;

		SetJumpCollider();

		if (avatarController != null)
		{
			avatarController.ChangeAnimStateTrigger("Jump");
		}

		float jumpTimer = 0f;

		while (jumpTimer < JumpTime)
		{
			yield return null;

			float step = Mathf.Min(Time.deltaTime, JumpTime - jumpTimer);
			jumpTimer += step;

			float verticalSpeed = JumpForce * EvaluateCurve(JumpCurves, jumpTimer / JumpTime) - Gravity * jumpTimer;
			float move = verticalSpeed * step;

			if (currentHeight + move < 0f)
			{
				move = -currentHeight;
			}

			JumpOffset = new Vector3(0f, move, 0f);
			MoveAvatar(JumpOffset);
		}

		JumpOffset = Vector3.zero;
		jumping = false;
	}

	IEnumerator Fall()
	{
		jumping = false;
		falling = true;

		float startHeight = currentHeight;
		float fallTimer = 0f;

		while (fallTimer < FallTime)
		{
			yield return null;

			fallTimer += Time.deltaTime;
			if (fallTimer > FallTime)
			{
				fallTimer = FallTime;
			}

			float newHeight = startHeight * GetFallRatio(fallTimer / FallTime);

			FallOffset = new Vector3(0f, newHeight - currentHeight, 0f);
			MoveAvatar(FallOffset);
		}

		// on the ground
		MoveAvatar(new Vector3(0f, -currentHeight, 0f));

		FallOffset = Vector3.zero;
		falling = false;
	}

	// 1 at the start of the fall, 0 when the avatar touches the ground, following the shape of FallCurve
	float GetFallRatio(float t)
	{
		if (FallCurve == null)
		{
			return 1f - t;
		}

		float start = FallCurve.Evaluate(0f);
		float end = FallCurve.Evaluate(1f);

		if (start == end)
		{
			return 1f - t;
		}

		return (FallCurve.Evaluate(t) - end) / (start - end);
	}

	float EvaluateCurve(AnimationCurve curve, float t)
	{
		if (curve == null)
		{
			return 1f;
		}
		return curve.Evaluate(t);
	}

	void MoveAvatar(Vector3 offset)
	{
		currentHeight += offset.y;

		if (capsuleCollider != null)
		{
			Transform avatar = capsuleCollider.transform;
			avatar.localPosition = avatar.localPosition + offset;
		}
	}

	void SetJumpCollider()
	{
		if (capsuleCollider == null || CurrentCharacter == null || CurrentCharacter.gabarit == null)
		{
			return;
		}

		capsuleCollider.height = CurrentCharacter.gabarit.jumpColliderHeight;
		capsuleCollider.center = new Vector3(capsuleCollider.center.x, CurrentCharacter.gabarit.jumpColliderYCenter, capsuleCollider.center.z);
	}

	void SetRunCollider()
	{
		if (capsuleCollider == null || CurrentCharacter == null || CurrentCharacter.gabarit == null)
		{
			return;
		}

		capsuleCollider.height = CurrentCharacter.gabarit.runColliderHeight;
		capsuleCollider.center = new Vector3(capsuleCollider.center.x, CurrentCharacter.gabarit.runColliderYCenter, capsuleCollider.center.z);
	}

	// puts the avatar back on the ground, with its running collider
	void PutOnGround()
	{
		MoveAvatar(new Vector3(0f, -currentHeight, 0f));

		JumpOffset = Vector3.zero;
		FallOffset = Vector3.zero;

		jumping = false;
		falling = false;
		inAir = false;

		SetRunCollider();
	}

	public bool CanJump()
	{
		return inputManager != null && inputManager.SlidesUp && !inAir;
	}

	// a jump asked while the avatar is coming down
	public bool CanJumpRightAfter()
	{
		return inputManager != null && inputManager.SlidesUp && falling;
	}

	public bool IsJumping()
	{
		return jumping;
	}

	public bool IsInTheAir()
	{
		return inAir;
	}

	public bool IsFalling()
	{
		return falling;
	}

	public bool CanFall()
	{
		return inAir && !jumping && !falling && currentHeight > 0f;
	}

	public bool CanLand()
	{
		return inAir && !jumping && !falling && currentHeight <= 0f;
	}

	public void SetInAir(bool isInAir)
	{
		inAir = isInAir;
	}

	public void Land()
	{
		PutOnGround();

		if (avatarController != null)
		{
			avatarController.ChangeAnimStateTrigger("Land");

			if (avatarController.fakeRunnerController != null)
			{
				avatarController.fakeRunnerController.tutoJump = false;
			}
		}
	}

	public void CancelJump(bool landFaster)
	{
		jumping = false;
		falling = false;

		if (!inAir)
		{
			return;
		}

		if (landFaster)
		{
			Land();
		}
		else
		{
			PutOnGround();
		}
	}

	public void Dies()
	{
		StopCoroutine("DoJump");
		StopCoroutine("Fall");

		jumping = false;
		falling = false;

		JumpOffset = Vector3.zero;
		FallOffset = Vector3.zero;
	}

	public void Retries()
	{
		StopCoroutine("DoJump");
		StopCoroutine("Fall");

		PutOnGround();
	}
}
