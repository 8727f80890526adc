// 8/11: power-ups, super start and run bonuses, played in the run.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PowerUpTests
{
	// Level 1 with its first character, started, past the tutorial's four swipes.
	internal static void PlayLevel1(Harness game)
	{
		game.Run("click MainMenu/Hud/PlayButton", "frames 15", "click MainMenu/ModeChoiceBox/AdventureButton", "wait 4", "tap Map/District1/Level1", "wait 1",
			"click MapCanvas/LevelBox/PlayButton", "wait 2", "click MapCanvas/PlayerSelection/PlayerBoard/PanelSelect/SelectButton", "wait 7", "click HUD/TapToStart",
			"wait 3", "swipe left", "wait 3", "swipe right", "wait 3", "swipe up", "wait 3", "swipe down", "wait 2");
		Assert.Equal(1f, Time.timeScale);
		Assert.False(AvatarController.GetInstance().IsDead);
	}

	// An obstacle where the avatar stands: it meets it at the next physics step.
	internal static void ObstacleOnTheAvatar()
	{
		GameObject wall = new GameObject("TestWall");
		wall.transform.position = AvatarController.GetInstance().GetCurrentAvatarObject().transform.position;
		BoxCollider box = wall.AddComponent<BoxCollider>();
		box.center = new Vector3(0f, 1f, 0f);
		box.size = new Vector3(3f, 3f, 3f);
		wall.layer = RunnerContent.ObstacleLayer;
		wall.tag = "ObstacleFallForward";
		Engine.RunFrames(2);
		Object.Destroy(wall);
	}

	// No special section on the track: entering one (ladder, zip line, pillars) ends a fast run at once.
	internal static void NoSpecialSections()
	{
		foreach (SpecialSectionData section in RunnerContent.SpecialSections)
		{
			section.Initial_Section_Chance = 0f;
			section.Incremental_Section_Chance = 0f;
		}
	}

	static Text BonusTimer
	{
		get { return Engine.FindPath("HUD/Bonus/bonusTimerText").GetComponent<Text>(); }
	}

	[Fact]
	public void ShieldShowsItsTimerPassesTheNextObstacleAndEnds()
	{
		using (Harness game = new Harness())
		{
			PlayLevel1(game);
			AvatarController avatar = AvatarController.GetInstance();
			AvatarPowerUpManager powerUps = AvatarPowerUpManager.GetInstance();

			game.Run("key S", "frames 3");
			Assert.Equal(BonusType.SHIELD, powerUps.CurrentPowerUp.type);
			Assert.True(avatar.isShielded);
			Assert.True(BonusTimer.enabled);
			Assert.Equal("00 : 08", BonusTimer.text);

			ObstacleOnTheAvatar();
			game.Run("wait 0.3");
			Assert.False(avatar.IsDead);
			Assert.Null(powerUps.CurrentPowerUp);
			Assert.False(avatar.isShielded);
			Assert.False(BonusTimer.enabled);

			// without the shield the next obstacle ends the run
			ObstacleOnTheAvatar();
			game.Run("frames 2");
			Assert.True(avatar.IsDead);
		}
	}

	[Fact]
	public void PowerUpLastsLongerWithTheBoughtSkillAndTheCharacterBonusAndTimeSlowComesBack()
	{
		using (Harness game = new Harness())
		{
			// invincibility skill, level 1 (+10 %), bought with balls; the character gives +20 %
			game.Cheat(3);
			game.Run("click MainMenu/Hud/ShopButton", "frames 20", "click MainMenu/ShopPanel/SkillsPanel/Skill_3/BuyButton", "frames 20");
			Assert.Equal(0, game.Save.currentBalls);
			GameContent.Characters[0].timeBonusPowerUp = 20f;
			PlayLevel1(game);
			AvatarPowerUpManager powerUps = AvatarPowerUpManager.GetInstance();

			float start = Time.time;
			game.Run("key I");
			game.Run("wait 1");
			Assert.Equal(BonusType.INVULNERABILITY, powerUps.CurrentPowerUp.type);
			Assert.True(AvatarController.GetInstance().isShielded);
			float fill = Engine.FindPath("HUD/Bonus/PowerUpProgressBar").GetComponent<Image>().fillAmount;
			Assert.InRange((Time.time - Time.deltaTime - start) / (1f - fill), 6.4f, 6.6f);

			// time slow: the game runs four times slower, then comes back
			game.Run("key Z", "frames 2");
			Assert.Equal(BonusType.TIME_SLOW, powerUps.CurrentPowerUp.type);
			Assert.Equal(0.25f, Time.timeScale);
			Assert.Equal(0.25f, DataManager.GetInstance().musicController.GetComponent<AudioSource>().pitch);
			game.Run("wait 25");
			Assert.Equal(1f, Time.timeScale);
			Assert.True(powerUps.CurrentPowerUp == null || powerUps.CurrentPowerUp.type != BonusType.TIME_SLOW);
		}
	}

	// Endless mode, district 1, the first character's try paid with the cheat's boyards: in the runner, before the start tap.
	internal static void EnterEndless(Harness game)
	{
		game.Cheat();
		game.Run("click MainMenu/Hud/PlayButton", "wait 1",
			"click MainMenu/ModeChoiceBox/EndlessButton", "wait 2",
			"click MainMenu/EndlessModePanel/Districts/District_1", "wait 1",
			"click MainMenu/EndlessModePanel/RunStatus/Tries/Slot/NewRunSlot", "wait 1",
			"click MainMenu/QuickSelect/FreeRunBox/YesButton", "wait 1",
			"click MainMenu/QuickSelect/QuickSelectBox/PlayButton", "wait 7");
		Assert.Equal("Runner-Endless", Engine.ActiveSceneName);
	}

	[Fact]
	public void SuperStartUsesOneSavedSuperStartAndStartsTheRunFastAndShieldedForItsDuration()
	{
		using (Harness game = new Harness())
		{
			game.Cheat();
			game.Run("click MainMenu/Hud/ShopButton", "frames 20", "click MainMenu/ShopPanel/Tab_2", "frames 10",
				"click MainMenu/ShopPanel/ItemsPanel/Item_1/BuyButton", "frames 20", "click MainMenu/ShopPanel/CloseButton", "frames 10");
			Assert.Equal(1, game.Save.nbSuperStarts);
			Random.InitState(3);
			NoSpecialSections();
			EnterEndless(game);
			Assert.Equal("x1", game.Text("HUD/Objectives/SuperStartButton/superStartTextQty"));
			Assert.True(Engine.FindPath("HUD/Objectives/SuperStartButton").GetComponent<Button>().interactable);

			game.Run("click HUD/Objectives/SuperStartButton", "wait 1");
			Assert.Equal(0, game.Save.nbSuperStarts);
			Assert.False(game.Active("HUD/Objectives/SuperStartButton"));

			AvatarController avatar = AvatarController.GetInstance();
			AvatarPowerUpManager powerUps = AvatarPowerUpManager.GetInstance();
			float runSpeed = DataManager.GetInstance().runnerData.Speed;
			game.Run("click HUD/TapToStart", "wait 4");
			Assert.Equal(BonusType.SUPER_START, powerUps.CurrentPowerUp.type);
			Assert.True(avatar.isShielded);
			Assert.True(avatar.runnerController.Speed > runSpeed);
			Assert.True(BonusTimer.enabled);

			// 6 s, then 2 s back to the running speed, still shielded
			game.Run("wait 4.5");
			Assert.Null(powerUps.CurrentPowerUp);
			Assert.True(avatar.isShielded);
			game.Run("wait 1.8");
			Assert.False(avatar.isShielded);
			Assert.Equal(runSpeed, avatar.runnerController.Speed, 1);

			game.Start();
			Assert.Equal(0, game.Save.nbSuperStarts);
		}
	}

	// Every kilometre (key X in the code) a run bonus is drawn by its chance: here each in turn is given all the chance.
	static RunBonusData Draw(Harness game, RunBonusType type)
	{
		foreach (RunBonusData bonus in DataManager.GetInstance().runBonuses)
			bonus.dropChance = bonus.bonusType == type ? 100 : 0;
		game.Run("key X", "frames 2");
		return DataManager.GetInstance().GetRunBonusData(type);
	}

	[Fact]
	public void RunBonusDrawnByItsChanceIsAppliedForItsDuration()
	{
		using (Harness game = new Harness())
		{
			Random.InitState(7);
			NoSpecialSections();
			PlayLevel1(game);
			AvatarController avatar = AvatarController.GetInstance();
			AvatarRunBonusManager runBonus = AvatarRunBonusManager.GetInstance();
			float runSpeed = DataManager.GetInstance().runnerData.Speed;

			RunBonusData fastForward = Draw(game, RunBonusType.FAST_FORWARD);
			Assert.True(runBonus.IsHavingBonus);
			Assert.True(runBonus.IsFastForwardOrSuperStart);
			Assert.Equal(BonusType.FAST_FORWARD, AvatarPowerUpManager.GetInstance().CurrentPowerUp.type);
			Assert.True(BonusTimer.enabled);
			game.Run("wait 2");
			Assert.True(avatar.runnerController.Speed > runSpeed);
			game.Run("wait " + (fastForward.duration - 1));
			Assert.False(runBonus.IsHavingBonus);
			Assert.False(runBonus.IsFastForwardOrSuperStart);

			Draw(game, RunBonusType.GOLDEN_BALL);
			Assert.Equal(1, ScoreManager.GetInstance().GetCurrentGoldenBallsScore());
			Assert.Equal("1", game.Text("HUD/Score/goldScoreText"));

			// a continue: the obstacle met is forgiven, the run waits for a tap to go on
			Draw(game, RunBonusType.CONTINUE);
			Assert.True(runBonus.HasContinue);
			game.Run("wait 3");
			ObstacleOnTheAvatar();
			Assert.Equal(0f, avatar.runnerController.Speed);
			game.Run("wait 5");
			Assert.False(avatar.IsDead);
			Assert.False(runBonus.HasContinue);
			Assert.Equal(0f, Engine.FindPath("HUD/GameOver/confirmBox").transform.localScale.x);
			game.Run("click HUD/TapToStart", "wait 1");
			Assert.True(avatar.runnerController.Speed > 0f);
		}
	}
}
