// In the run: balls, obstacles, moving obstacles, animals, continuing after a fall, special sections, tutorial.
using UnityEngine;
using Xunit;

public class ObstacleTests
{
	static AvatarController Runner()
	{
		return AvatarController.GetInstance();
	}

	static GameObject Part(string path)
	{
		GameObject go = Engine.FindPath(path);
		Assert.NotNull(go);
		return go;
	}

	[Fact]
	public void EachBallOnTheLaneCountsOneTimesTheMultiplier()
	{
		using (Harness game = new Harness())
		{
			RunTests.EnterLevel(game, 1, 7);
			// the tutorial section holds four balls in the center lane
			RunTests.PassTutorial(game);
			game.Run("wait 1");
			Assert.Equal(4, ScoreManager.GetInstance().GetCurrentScore());
			Assert.Equal("4", game.Text("HUD/Score/scoreText"));

			// the balls x2 run bonus drawn (key X, the code's kilometre key, the bonus given all the chance):
			// the second curve's four balls counted twice
			DataManager.GetInstance().GetRunBonusData(RunBonusType.BALL_MULTIPLY).dropChance = 100;
			game.Run("key X");
			RunTests.RunUpTo(game, Part("Straight_Balls(Clone)001/Checker"), 1f);
			int score = ScoreManager.GetInstance().GetCurrentScore();
			GameObject ball = Part("RightCurve_Balls(Clone)002/Ball3");
			RunTests.RunUpTo(game, ball, 0.5f);
			game.Run("frames 3");
			Assert.False(ball.GetComponent<Renderer>().enabled);
			Assert.Equal(score + 8, ScoreManager.GetInstance().GetCurrentScore());
			Assert.Equal("" + (score + 8), game.Text("HUD/Score/scoreText"));
		}
	}

	[Fact]
	public void AnObstacleStopsTheRunnerHurtsTheCharacterAndOpensTheRetryPanel()
	{
		using (Harness game = new Harness())
		{
			RunTests.EnterLevel(game, 1, 3);
			RunTests.PassTutorial(game);
			GameObject barrier = Part("Straight_Obstacles(Clone)001/Barrier");
			RunTests.RunUpTo(game, barrier, 3f);
			game.Run("wait 0.5");
			Assert.True(Runner().IsDead);
			Assert.Equal(0f, RunnerController.Instance.Speed);
			Assert.Equal((int)CollisionAnimationType.FORWARD, Runner().animPool.GetInteger("HurtAnimType"));
			Assert.True(Runner().animPool.GetBool("IsDead"));
			CharacterData hugo = DataManager.GetInstance().chosen_CharacterData;
			Assert.False(hugo.playerCharacterData.playable);

			game.Run("wait 1");
			Assert.Contains("[panel] HUD/GameOver/confirmBox", Game.Show());

			// saved: the next start finds the character hurt, for his cooldown
			game.Start();
			Assert.False(hugo.playerCharacterData.playable);
			Assert.True(hugo.playerCharacterData.CheckIfHurt(System.DateTime.Now.AddMinutes(59)));
			Assert.False(hugo.playerCharacterData.CheckIfHurt(System.DateTime.Now.AddMinutes(61)));
		}
	}

	[Fact]
	public void AnObstacleJumpedOverSlidUnderOrInAnotherLaneIsNotHit()
	{
		using (Harness game = new Harness())
		{
			RunTests.EnterLevel(game, 1, 5);
			RunTests.PassTutorial(game);
			// center: the barrier, jumped over
			RunTests.RunUpTo(game, Part("Straight_Obstacles(Clone)001/Barrier"), 4f);
			game.Run("swipe up", "wait 1");
			Assert.False(Runner().IsDead);

			// after the ladder and the zip line, left: the beam, slid under
			GameObject second = Part("Straight_Obstacles(Clone)002");
			RunTests.RunUpTo(game, second, 2f);
			game.Run("swipe left");
			RunTests.RunUpTo(game, Part("Straight_Obstacles(Clone)002/Beam"), 4f);
			game.Run("swipe down", "wait 1");
			Assert.False(Runner().IsDead);
			Assert.Equal(20f, RunnerController.Instance.Speed);
		}
	}

	[Fact]
	public void DoorsMovingObstaclesAndGatesMoveWhenTheirTriggerIsPassed()
	{
		using (Harness game = new Harness())
		{
			RunTests.EnterLevel(game, 1, 12);
			RunTests.PassTutorial(game);
			Transform door = Part("Straight_Moving(Clone)001/Door/Hinge").transform;
			Transform cart = Part("Straight_Moving(Clone)001/Cart").transform;
			Transform penDoor = Part("Straight_Moving(Clone)001/Pen/PenDoor0").transform;
			Assert.Equal(90f, door.localEulerAngles.y, 1);
			Assert.Equal(-36f, cart.localPosition.z, 1);
			Assert.False(Part("Straight_Moving(Clone)001/Cart/Dust").GetComponent<Collider>().enabled);
			Assert.Equal(0f, penDoor.localEulerAngles.y, 1);
			Assert.False(Part("Straight_Moving(Clone)001/Animals").GetComponent<Collider>().enabled);

			RunTests.RunUpTo(game, Part("Straight_Moving(Clone)001/CartTrigger"), 1f);
			game.Run("wait 0.5");
			Assert.Equal(0f, door.localEulerAngles.y, 1);
			Assert.True(cart.localPosition.z > -34f);
			Assert.True(Part("Straight_Moving(Clone)001/Cart/Dust").GetComponent<Collider>().enabled);
			// the pen's doors open and let the animals out
			Assert.Equal(90f, penDoor.localEulerAngles.y, 1);
			Assert.True(Part("Straight_Moving(Clone)001/Animals").GetComponent<Collider>().enabled);

			// the portcullis drops its grid on one lane
			Herse herse = Part("Straight_Herse(Clone)001/Herse").GetComponent<Herse>();
			Assert.All(herse.grids, g => Assert.Equal(2.75f, g.transform.localPosition.y));
			RunTests.RunUpTo(game, Part("Straight_Herse(Clone)001/HerseTrigger"), 1f);
			game.Run("wait 0.5");
			Assert.Single(herse.grids, g => g.transform.localPosition.y == 0f);
		}
	}

	[Fact]
	public void TheClosedDoorStopsTheRunnerInItsLane()
	{
		using (Harness game = new Harness())
		{
			// the tutorial's first swipe a little later: the runner meets the door at another point of its frame steps
			RunTests.EnterLevel(game, 1, 12);
			game.Run("click HUD/TapToStart", "wait 1.3", "swipe left", "wait 1.5", "swipe right", "wait 1.5", "swipe up", "wait 1.5", "swipe down", "wait 1",
				"swipe left");
			RunTests.RunUpTo(game, Part("Straight_Moving(Clone)001/Door/Hinge"), 3f);
			game.Run("wait 1");
			Assert.True(Runner().IsDead);
		}
	}

	[Fact]
	public void ScaringAnimalsLosesFiveBallsAndTheRunGoesOn()
	{
		using (Harness game = new Harness())
		{
			RunTests.EnterLevel(game, 1, 12);
			RunTests.PassTutorial(game);
			RunTests.RunUpTo(game, Part("Straight_Moving(Clone)001/Animals"), 2f);
			Assert.Equal(8, ScoreManager.GetInstance().GetCurrentScore());
			game.Run("frames 4");
			Assert.Equal(3, ScoreManager.GetInstance().GetCurrentScore());
			Assert.Equal("3", game.Text("HUD/Score/scoreText"));
			game.Run("wait 1");
			Assert.False(Runner().IsDead);
			Assert.Equal(20f, RunnerController.Instance.Speed);
		}
	}

	// Runs into the barrier of the first obstacles section (seed 3) and waits for the retry panel.
	static void FallOnTheBarrier(Harness game, int level, params string[] onTheBoard)
	{
		RunTests.EnterLevel(game, level, 3, onTheBoard);
		if (level == 1)
			RunTests.PassTutorial(game);
		else
			game.Run("click HUD/TapToStart");
		RunTests.RunUpTo(game, Part("Straight_Obstacles(Clone)001/Barrier"), 3f);
		game.Run("wait 1.5");
		Assert.True(Runner().IsDead);
	}

	[Fact]
	public void TheFirstLevelsRetryIsFreeAndTheRunnerGoesOnFromWhereItFellInvincibleForAMoment()
	{
		using (Harness game = new Harness())
		{
			FallOnTheBarrier(game, 1);
			Vector3 fell = RunTests.Avatar().transform.position;
			Assert.Equal("Oui", game.Text("HUD/GameOver/confirmBox/YesButton/retryPriceText"));
			game.Run("click HUD/GameOver/confirmBox/YesButton", "wait 1");
			Assert.False(Runner().IsDead);
			Assert.True(DataManager.GetInstance().chosen_CharacterData.playerCharacterData.playable);
			Assert.Equal(0, game.Save.currentMoney);
			Assert.DoesNotContain("[panel] HUD/GameOver/confirmBox", Game.Show());
			Assert.False(RunnerController.Instance.startRun);
			Assert.Equal(fell, RunTests.Avatar().transform.position);

			game.Run("click HUD/TapToStart", "wait 1");
			Assert.True(Runner().isShielded);
			Assert.False(Runner().IsDead);
			Assert.True((RunTests.Avatar().transform.position - fell).magnitude > 15f);
			game.Run("wait 3");
			Assert.False(Runner().isShielded);
		}
	}

	[Fact]
	public void ElsewhereTheRetryCostsBoyardsDoublingEachTimeAndCannotBeBoughtWithoutThem()
	{
		using (Harness game = new Harness())
		{
			// level 2 open (the first one won), 15 boyards (the save's cheat call), the resistance character bought for 5 of them
			DataManager.GetInstance().getPlayerDataManager().SaveCheatValues(0, 15);
			MapTests.Clear(game, 0, 1);
			FallOnTheBarrier(game, 2, "click MapCanvas/PlayerSelection/PlayerBoard/PanelBuy/GoldButton");
			Assert.Equal(10, game.Save.currentMoney);
			Assert.Equal("Oui 5 ", game.Text("HUD/GameOver/confirmBox/YesButton/retryPriceText"));
			game.Run("click HUD/GameOver/confirmBox/YesButton", "wait 1", "click HUD/TapToStart");
			Assert.Equal(5, game.Save.currentMoney);
			Assert.False(Runner().IsDead);

			// with 5 boyards left, on the cart of the right lane
			RunTests.RunUpTo(game, Part("Straight_Moving(Clone)001/CartTrigger"), 2f);
			game.Run("swipe right", "wait 3.5");
			Assert.True(Runner().IsDead);
			Assert.Equal("Oui 10 ", game.Text("HUD/GameOver/confirmBox/YesButton/retryPriceText"));
			game.Run("click HUD/GameOver/confirmBox/YesButton", "wait 1");
			Assert.Contains("(HUD/GameOver/confirmBox/YesButton takes no click)", game.Lines);
			Assert.True(Runner().IsDead);
			Assert.Equal(5, game.Save.currentMoney);
		}
	}

	[Fact]
	public void ASpecialSectionChangesSpeedCameraAndPickupUntilItsEnd()
	{
		using (Harness game = new Harness())
		{
			RunTests.EnterLevel(game, 1, 4);
			RunTests.PassTutorial(game);
			FakeRunnerController lanes = RunnerController.Instance.FakeController;
			RunnerSmoothFollow cameraRun = Runner().cameraRun;
			Collider pelvis = Runner().footPicksUpSystem.GetComponent<BoxCollider>();
			Assert.False(pelvis.enabled);

			RunTests.RunUpTo(game, Part("[SPE]Ladder(Clone)001/SpecialStart"), 1f);
			int score = ScoreManager.GetInstance().GetCurrentScore();
			game.Run("wait 1.2");
			Assert.Equal(SpecialSectionType.CORDS_LADDER, lanes.currentSpecialSectionType);
			Assert.Equal(10f, RunnerController.Instance.Speed);
			Assert.Equal("targetOnSpecialSection_CordsLadder", cameraRun.target.name);
			Assert.True(pelvis.enabled);
			// no lane change on the ladder; its seven balls of the lane are taken by the hands
			game.Run("swipe left", "wait 0.5");
			Assert.Equal(FakeRunnerLaneStatus.CENTER, lanes.CurrentRunLaneStatus);

			RunTests.RunUpTo(game, Part("[SPE]Ladder(Clone)001/SpecialEnd"), 1f);
			Assert.Equal(score + 7, ScoreManager.GetInstance().GetCurrentScore());
			game.Run("wait 1.2");
			Assert.Equal(SpecialSectionType.NONE, lanes.currentSpecialSectionType);
			Assert.Equal(20f, RunnerController.Instance.Speed);
			Assert.Equal("targetOnRun", cameraRun.target.name);
			Assert.False(pelvis.enabled);
		}
	}

	[Fact]
	public void TheFirstLevelsTutorialWaitsForTheAskedSwipeAndTheSpecialSectionHintShowsOnce()
	{
		using (Harness game = new Harness())
		{
			RunTests.EnterLevel(game, 1, 4);
			game.Run("click HUD/TapToStart", "wait 1");
			Assert.Equal(0.01f, Time.timeScale);
			Assert.Contains("[panel] HUD/Tuto/SwipePanel", Game.Show());
			Assert.Equal(SwipeDirection.LEFT, TutoGUIManager.GetInstance().CurrentTutoDirection);
			Vector3 waiting = RunTests.Avatar().transform.position;
			game.Run("swipe right", "wait 1");
			Assert.Equal(0.01f, Time.timeScale);
			Assert.True((RunTests.Avatar().transform.position - waiting).magnitude < 0.5f);
			Assert.Equal(FakeRunnerLaneStatus.CENTER, RunnerController.Instance.FakeController.CurrentRunLaneStatus);

			game.Run("swipe left", "wait 0.5");
			Assert.Equal(1f, Time.timeScale);
			Assert.Equal(FakeRunnerLaneStatus.LEFT, RunnerController.Instance.FakeController.CurrentRunLaneStatus);
			game.Run("wait 1", "swipe right", "wait 1.5", "swipe up", "wait 1.5", "swipe down", "wait 1");
			Assert.False(Runner().MoveStop);
			Assert.False(Runner().IsDead);

			// the ladder's hint, the first time only
			PlayerDataManager save = PlayerDataManager.GetInstance();
			Assert.False(save.HasSeenTuto(SpecialSectionType.CORDS_LADDER));
			RunTests.RunUpTo(game, Part("[SPE]Ladder(Clone)001/SpecialStart"), 1f);
			game.Run("wait 1");
			Assert.True(game.Active("HUD/Tuto/ArrowsPanel"));
			Assert.True(save.HasSeenTuto(SpecialSectionType.CORDS_LADDER));
			game.Run("wait 6");
			Assert.False(game.Active("HUD/Tuto/ArrowsPanel"));
			game.Start();
			Assert.True(PlayerDataManager.GetInstance().HasSeenTuto(SpecialSectionType.CORDS_LADDER));
		}
	}
}
