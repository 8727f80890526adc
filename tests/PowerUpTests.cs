// Power-ups, super start and run bonuses, played in the run.
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PowerUpTests
{
	// Level 1 with the board's first character (or the one its swipes choose), started, past the tutorial.
	internal static void PlayLevel1(Harness game, int seed, params string[] onTheBoard)
	{
		RunTests.EnterLevel(game, 1, seed, onTheBoard);
		RunTests.PassTutorial(game);
		Assert.False(AvatarController.GetInstance().IsDead);
	}

	// The nearest part of that name (a section's "Barrier", "Animals") ahead of the avatar on the track; with a game, the run
	// goes on until one is.
	internal static GameObject Ahead(Harness game, string part)
	{
		Transform avatar = RunTests.Avatar().transform;
		for (int i = 0; i < 100; i++, game.Run("wait 0.2"))
		{
			GameObject next = null;
			foreach (GameObject root in Engine.RootObjects())
			{
				Transform t = root.activeInHierarchy ? root.transform.Find(part) : null;
				if (t != null && avatar.InverseTransformPoint(t.position).z > 0f
					&& (next == null || (t.position - avatar.position).magnitude < (next.transform.position - avatar.position).magnitude))
					next = t.gameObject;
			}
			if (next != null || game == null)
				return next;
		}
		return null;
	}

	// Runs on for that many seconds in the center lane (or up to the target), jumping the barriers (the center of the
	// obstacles sections).
	internal static void RunOn(Harness game, float seconds, GameObject target = null)
	{
		GameObject jumped = null;
		for (float t = 0f; t < seconds && (target == null || DistanceTo(target) > 2f); t += 0.1f)
		{
			GameObject barrier = Ahead(null, "Barrier");
			if (barrier != null && barrier != jumped && DistanceTo(barrier) < 4f)
			{
				game.Run("swipe up");
				jumped = barrier;
			}
			game.Run("wait 0.1");
		}
	}

	static float DistanceTo(GameObject target)
	{
		return (target.transform.position - RunTests.Avatar().transform.position).magnitude;
	}

	// Runs on, in the center lane, into the next barrier (the center of an obstacles section) or what stops the runner before.
	internal static void RunIntoTheNextBarrier(Harness game)
	{
		GameObject barrier = Ahead(game, "Barrier");
		for (int i = 0; i < 600 && DistanceTo(barrier) > 3f && !AvatarController.GetInstance().IsDead; i++)
			game.Run("frames 1");
		game.Run("wait 0.5");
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
			PlayLevel1(game, 3);
			AvatarController avatar = AvatarController.GetInstance();
			AvatarPowerUpManager powerUps = AvatarPowerUpManager.GetInstance();

			RunTests.RunUpTo(game, Ahead(game, "Barrier"), 12f);
			game.Run("key S", "frames 3");
			Assert.Equal(BonusType.SHIELD, powerUps.CurrentPowerUp.type);
			Assert.True(avatar.isShielded);
			Assert.True(BonusTimer.enabled);
			Assert.Equal("00 : 08", BonusTimer.text);

			RunIntoTheNextBarrier(game);
			Assert.False(avatar.IsDead);
			Assert.Null(powerUps.CurrentPowerUp);
			Assert.False(avatar.isShielded);
			Assert.False(BonusTimer.enabled);

			// without the shield the next obstacle ends the run
			RunIntoTheNextBarrier(game);
			Assert.True(avatar.IsDead);
		}
	}

	[Fact]
	public void TheHudsPowerUpIconStopsPulsingAndShrinksAwayWhenThePowerUpEnds()
	{
		using (Harness game = new Harness())
		{
			PlayLevel1(game, 3);
			RectTransform icon = Object.FindObjectOfType<BonusGUIManager>().floatingImage.rectTransform;
			game.Run("key I");
			RunOn(game, 3f);
			Assert.Equal(BonusType.INVULNERABILITY, AvatarPowerUpManager.GetInstance().CurrentPowerUp.type);
			Assert.InRange(icon.localScale.x, 1f, 1.15f);

			// its 5 s over: the icon's pulse ends, the icon shrinks to nothing
			RunOn(game, 3.5f);
			Assert.Null(AvatarPowerUpManager.GetInstance().CurrentPowerUp);
			Assert.Equal(Vector3.zero, icon.localScale);

			// the magnet (key M), taken by a character of another type than its own
			game.Run("key M", "wait 1");
			Assert.Equal(BonusType.MAGNET, AvatarPowerUpManager.GetInstance().CurrentPowerUp.type);
		}
	}

	// Every power-up slot of the track that shows a power-up can be picked up: a section back from the pool without a bonus
	// shows none.
	[Fact]
	public void APowerUpSlotShowsAPowerUpOnlyWhileItHoldsOne()
	{
		using (Harness game = new Harness())
		{
			Random.InitState(1);
			EnterEndless(game);
			// in the left lane, kept invulnerable (key I): the runner passes the sections, which come back from the pool
			game.Run("click HUD/TapToStart", "wait 3", "swipe left");
			for (int i = 0; i < 320; i++)
			{
				game.Run(i % 16 == 0 ? "key I" : "frames 1", "wait 0.25");
				foreach (GameObject root in Engine.RootObjects())
					foreach (PickUpBonus slot in root.GetComponentsInChildren<PickUpBonus>())
						Assert.True(slot.mCollider.enabled || !slot.powerUpFx.activeSelf, root.name + "/" + slot.name + " shows a power-up it does not hold");
			}
			Assert.False(AvatarController.GetInstance().IsDead);
		}
	}

	[Fact]
	public void PowerUpLastsLongerWithTheBoughtSkillAndTheCharacterBonusAndTimeSlowComesBack()
	{
		using (Harness game = new Harness())
		{
			// invincibility skill, level 1 (+10 %), bought with balls; Max Colosse, bought, gives +10 %: his endless run
			game.Cheat(3);
			game.Run("click MainMenu/Hud/ShopButton", "frames 20", "click MainMenu/ShopPanel/SkillsPanel/Skill_3/BuyButton", "frames 20",
				"click MainMenu/ShopPanel/CloseButton", "frames 10");
			Assert.Equal(0, game.Save.currentBalls);
			DataManager.GetInstance().getPlayerDataManager().BuyPlayer(GameContent.Characters[4], MoneyType.GOLD, null);
			EnterEndless(game, "click MainMenu/QuickSelect/QuickSelectBox/Players/Player_2");
			Assert.Equal("Max", DataManager.GetInstance().chosen_CharacterData.firstname);
			game.Run("click HUD/TapToStart", "wait 3");
			AvatarPowerUpManager powerUps = AvatarPowerUpManager.GetInstance();

			float start = Time.time;
			game.Run("key I");
			game.Run("wait 1");
			Assert.Equal(BonusType.INVULNERABILITY, powerUps.CurrentPowerUp.type);
			Assert.True(AvatarController.GetInstance().isShielded);
			float fill = Engine.FindPath("HUD/Bonus/PowerUpProgressBar").GetComponent<Image>().fillAmount;
			Assert.InRange((Time.time - Time.deltaTime - start) / (1f - fill), 5.9f, 6.1f);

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

	// Endless mode, district 1, the first character's try paid with the cheat's boyards (or the character the board's clicks
	// choose): in the runner, before the start tap.
	internal static void EnterEndless(Harness game, params string[] onTheBoard)
	{
		game.Cheat();
		EndlessTests.OpenSlot(game);
		game.Run("click MainMenu/QuickSelect/FreeRunBox/YesButton", "wait 1");
		game.Run(onTheBoard);
		game.Run("click MainMenu/QuickSelect/QuickSelectBox/PlayButton", "wait 7");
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
			// a power-up taken during the super start neither ends it nor starts
			game.Run("key I", "frames 2");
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

	// Every kilometre (key X in the code) a run bonus is drawn by its chance: here each in turn is given all the chance;
	// it is applied once the HUD's roulette has stopped on it.
	internal static RunBonusData Draw(Harness game, RunBonusType type)
	{
		foreach (RunBonusData bonus in DataManager.GetInstance().runBonuses)
			bonus.dropChance = bonus.bonusType == type ? 100 : 0;
		game.Run("key X");
		RunOn(game, 3.5f);
		return DataManager.GetInstance().GetRunBonusData(type);
	}

	[Fact]
	public void RunBonusDrawnByItsChanceIsAppliedForItsDuration()
	{
		using (Harness game = new Harness())
		{
			NoSpecialSections();
			PlayLevel1(game, 4);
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
			RunIntoTheNextBarrier(game);
			Assert.Equal(0f, avatar.runnerController.Speed);
			game.Run("wait 5");
			Assert.False(avatar.IsDead);
			Assert.False(runBonus.HasContinue);
			Assert.Equal(0f, Engine.FindPath("HUD/GameOver/confirmBox").transform.localScale.x);
			game.Run("click HUD/TapToStart", "wait 1");
			Assert.True(avatar.runnerController.Speed > 0f);
		}
	}

	[Fact]
	public void EachKilometreDrawsARunBonusWhoseNameAndIconTheHudShows()
	{
		using (Harness game = new Harness())
		{
			EnterEndless(game);
			// in the left lane, no animals: kept invulnerable (key I), the runner passes the obstacles up to the first kilometre
			game.Run("click HUD/TapToStart", "wait 3", "swipe left");
			Text result = Engine.FindPath("HUD/BonusRun/resultBonus").GetComponent<Text>();
			for (int i = 0; i < 600 && result.text == ""; i++)
				game.Run(i % 16 == 0 ? "key I" : "frames 1", "wait 0.25");
			Assert.Equal("1 Km !", game.Text("HUD/Score/distanceStepText"));
			Sprite icon = Engine.FindPath("HUD/Score/floatingRunBonus_Image").GetComponent<Image>().sprite;
			RunBonusData drawn = System.Array.Find(DataManager.GetInstance().runBonuses, b => b.icon == icon);
			Assert.Equal(DataManager.GetInstance().getLocalizationManager().GetText(drawn.localeIdentifier), result.text);
			Assert.Same(icon, Engine.FindPath("HUD/BonusRun/bonusIcon").GetComponent<Image>().sprite);
			game.Run("wait 1");
			Assert.Same(icon, Engine.FindPath("HUD/BonusRun/bonusIcon_floating").GetComponent<Image>().sprite);
		}
	}
}
