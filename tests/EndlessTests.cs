// Endless mode: districts, daily tries, Mr Boo's chase, results.
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EndlessTests
{
	const string Panel = "MainMenu/EndlessModePanel/";
	const string Slot = Panel + "RunStatus/Tries/Slot/NewRunSlot";

	// From the menu: endless mode, the first district, the new-run slot.
	internal static void OpenSlot(Harness game)
	{
		game.Run("click MainMenu/Hud/PlayButton", "frames 20", "click MainMenu/ModeChoiceBox/EndlessButton", "wait 2",
			"click MainMenu/EndlessModePanel/Districts/District_1", "click " + Slot, "frames 30");
	}

	// The character chosen (the first one), the runner scene loads (its track from the seed); waits for the objective message,
	// taps to start.
	static void Play(Harness game, int seed)
	{
		UnityEngine.Random.InitState(seed);
		game.Run("click MainMenu/QuickSelect/QuickSelectBox/PlayButton", "wait 6");
		Assert.Equal("Runner-Endless", Engine.ActiveSceneName);
		game.Run("wait 3", "click HUD/TapToStart", "frames 5");
	}

	// Runs on in the center lane into the next animals (a fault), jumping the barriers on the way.
	static void Fault(Harness game)
	{
		PowerUpTests.RunOn(game, 30f, PowerUpTests.Ahead(game, "Animals"));
		game.Run("frames 4");
	}

	static float Distance()
	{
		return DistanceManager.GetInstance().GetCurrentDistance();
	}

	// The run has stopped on a fall: the continue box is shown.
	static bool Fallen(Harness game)
	{
		return game.Active("HUD/GameOver/confirmBox") && Engine.FindPath("HUD/GameOver/confirmBox").transform.localScale.x > 0.9f;
	}

	static PickUpBall ShownGoldenBall()
	{
		foreach (GameObject root in Engine.RootObjects())
			foreach (PickUpBall ball in root.GetComponentsInChildren<PickUpBall>())
				if (ball.IsGoldBall && ball.GetComponent<Renderer>().enabled)
					return ball;
		return null;
	}

	[Fact]
	public void EndlessShowsTheOpenDistrictsTheDaysTriesAndTheTimeToTheNextSeries()
	{
		using (Harness game = new Harness())
		{
			game.Run("click MainMenu/Hud/PlayButton", "frames 20", "click MainMenu/ModeChoiceBox/EndlessButton", "wait 2");
			Assert.True(game.Active("MainMenu/EndlessModePanel"));
			Assert.True(Engine.FindPath(Panel + "Districts/District_1").GetComponent<Button>().interactable);
			Assert.False(Engine.FindPath(Panel + "Districts/District_2").GetComponent<Button>().interactable);
			Assert.True(game.Active(Panel + "Districts/District_2/Locked"));
			Assert.Equal("Essais du jour : 0/2", game.Text(Panel + "RunStatus/RemainingTries"));
			TimeSpan left = TimeSpan.Parse(game.Text(Panel + "RunStatus/TimeLeft"));
			Assert.InRange((DateTime.Today.AddDays(1) - DateTime.Now - left).TotalSeconds, -5, 5);

			game.Run("click " + Panel + "Districts/District_1");
			DataManager data = DataManager.GetInstance();
			Assert.True(data.LadderMode);
			Assert.Same(GameContent.Districts[0].endlessZoneData, data.GetCurrentLadderZone());
			Assert.True(game.Active(Panel + "Districts/District_1/Selected"));
		}
	}

	[Fact]
	public void WhenTheSeriesEndsWithThePanelOpenTheDaysTriesShownGo()
	{
		using (Harness game = new Harness())
		{
			PlayerDataManager player = DataManager.GetInstance().getPlayerDataManager();
			player.LoadNewDailyRun(0, CharacterCollectionManager.GetInstance().GetCharacterDataById(0));
			game.Run("click MainMenu/Hud/PlayButton", "frames 20", "click MainMenu/ModeChoiceBox/EndlessButton", "wait 2");
			Assert.Equal("Essais du jour : 1/2", game.Text(Panel + "RunStatus/RemainingTries"));
			Assert.Equal("Hugo Bastien", game.Text(Panel + "RunStatus/Tries/Slot(Clone)/NewRunSlot/CharacterName"));

			// the series' day moved back: the panel's timer starts the next series
			player.SetNewDay_RunSeries(DateTime.Now.AddDays(-1));
			game.Run("wait 2");
			Assert.Equal("Essais du jour : 0/2", game.Text(Panel + "RunStatus/RemainingTries"));
			Assert.Equal(1, Engine.FindPath(Panel + "RunStatus/Tries").transform.childCount);
		}
	}

	[Fact]
	public void TheLastCharacterTryCostsGoldAndNotEnoughGoldSaysSo()
	{
		using (Harness game = new Harness())
		{
			OpenSlot(game);
			Assert.Contains("5 boyards", game.Text("MainMenu/QuickSelect/FreeRunBox/Text"));
			game.Run("click MainMenu/QuickSelect/FreeRunBox/YesButton", "frames 30");
			Assert.Equal("Tu n'as pas assez de boyards.", game.Text("MainMenu/QuickSelect/SingleConfirmBox/Text"));
			Assert.Equal(0, game.Save.dailyEndlessRun_occurency);

			game.Cheat();
			game.Run("click " + Slot, "frames 30",
				"click MainMenu/QuickSelect/FreeRunBox/YesButton", "frames 30");
			Assert.Equal(495, game.Save.currentMoney);
			Assert.Equal("Hugo Bastien", game.Text("MainMenu/QuickSelect/QuickSelectBox/Players/Player_1/Name"));
		}
	}

	[Fact]
	public void MrBooComesOnAFaultCatchesOnTheSecondTheRunContinuesOrEndsWithItsResultsThenTheDaysBonusRunThenNoMore()
	{
		using (Harness game = new Harness())
		{
			game.Cheat();
			OpenSlot(game);
			game.Run("click MainMenu/QuickSelect/FreeRunBox/YesButton", "frames 30");
			Play(game, 1);
			MrBoo boo = UnityEngine.Object.FindObjectOfType<MrBoo>();
			AvatarController avatar = AvatarController.GetInstance();

			Fault(game);
			game.Run("wait 0.6");
			Assert.True(boo.MrBoo_Object.activeInHierarchy);
			Assert.Equal(-2.125f, boo.transform.localPosition.z, 2);
			Assert.False(avatar.IsDead);
			Fault(game);
			game.Run("wait 5");
			Assert.True(avatar.IsDead);
			Assert.Equal("Oui 5 ", game.Text("HUD/GameOver/confirmBox/YesButton/retryPriceText"));

			// continue: 5 gold, Mr Boo goes back
			game.Run("click HUD/GameOver/confirmBox/YesButton", "wait 1", "click HUD/TapToStart", "frames 10");
			Assert.Equal(490, game.Save.currentMoney);
			Assert.False(avatar.IsDead);
			Assert.Equal(0, boo.NbFault);
			Assert.False(boo.MrBoo_Object.activeSelf);

			// caught again, no: the results
			Fault(game);
			game.Run("wait 0.6");
			Fault(game);
			game.Run("wait 5", "click HUD/GameOver/confirmBox/NoButton", "wait 5");
			int distance = (int)Distance();
			int balls = ScoreManager.GetInstance().GetCurrentScore();
			Assert.True(distance > 0);
			Assert.Equal(distance + " M.", game.Text("HUD/GameOver/popup/distanceResultForLadder"));
			Assert.Equal("Nouveau record !", game.Text("HUD/GameOver/popup/newRecordTextForLadder"));
			PlayerEndlessModeTry run = DataManager.GetInstance().getPlayerDataManager().GetTryResult(0);
			Assert.Equal(distance, run.distance);
			Assert.Equal(0, run.characterId);
			Assert.Equal(50 + balls, game.Save.currentBalls);
			Assert.Equal(distance, GameCenterLocalManager.GetInstance().GetBestScoreForWorld(0));

			// home, on the endless panel: the try is counted with its character
			game.Run("click HUD/GameOver/popup/MapButton", "wait 6");
			Assert.Equal("Home", Engine.ActiveSceneName);
			Assert.True(game.Active("MainMenu/EndlessModePanel"));
			Assert.Equal("Essais du jour : 1/2", game.Text(Panel + "RunStatus/RemainingTries"));
			Assert.Equal("Hugo Bastien", game.Text(Panel + "RunStatus/Tries/Slot(Clone)/NewRunSlot/CharacterName"));

			// every character has run: the slot is the day's bonus run, free, with any character; a shorter run is no record
			// and is not pushed
			int money = game.Save.currentMoney;
			game.Run("click " + Slot, "frames 30");
			Assert.True(game.Active("MainMenu/QuickSelect/QuickSelectBox"));
			Play(game, 1);
			int signIns = AchievementTests.SignIns(game);
			Fault(game);
			game.Run("wait 0.6");
			Fault(game);
			game.Run("wait 5", "click HUD/GameOver/confirmBox/NoButton", "wait 5");
			Assert.True(Distance() < distance);
			Assert.False(Engine.FindPath("HUD/GameOver/popup/newRecordTextForLadder").GetComponent<Text>().enabled);
			Assert.Equal(signIns, AchievementTests.SignIns(game));
			Assert.Equal(money + ScoreManager.GetInstance().GetCurrentGoldenBallsScore(), game.Save.currentMoney);
			Assert.Equal(2, game.Save.dailyEndless_bonusRunStatus);

			game.Run("click HUD/GameOver/popup/MapButton", "wait 6");
			Assert.Equal("Essais du jour : 2/2", game.Text(Panel + "RunStatus/RemainingTries"));
			Assert.False(Engine.FindPath(Slot).GetComponent<Button>().interactable);
			game.Run("click " + Panel + "RunStatus/NewRunButton", "frames 30");
			Assert.Equal("Plus de course aujourd'hui, reviens demain !", game.Text("MainMenu/QuickSelect/SingleConfirmBox/Text"));
		}
	}

	[Fact]
	public void TheRunStartsAfterMrBoosIntroAndEachGoldenBallPickedUpCountsOnTheHudAndTheResultsSaveThemAsGold()
	{
		using (Harness game = new Harness())
		{
			game.Cheat();
			OpenSlot(game);
			game.Run("click MainMenu/QuickSelect/FreeRunBox/YesButton", "frames 30");
			Play(game, 1);
			Assert.True(game.Active("Runner/MrBooIntro"));
			Assert.Equal(0f, Distance());
			game.Run("wait 2.5");
			Assert.False(game.Active("Runner/MrBooIntro"));
			Assert.True(Distance() > 0f);
			for (int gold = 1; gold <= 2; gold++)
			{
				// run on (continuing after a fall) until a golden ball shows; jump the section's barrier, swipe into the ball's lane
				PickUpBall ball = null;
				for (int i = 0; i < 400 && (ball = ShownGoldenBall()) == null; i++)
				{
					game.Run("wait 0.25");
					if (Fallen(game))
						game.Run("click HUD/GameOver/confirmBox/YesButton", "wait 1", "click HUD/TapToStart");
				}
				Assert.NotNull(ball);
				RunTests.RunUpTo(game, ball.gameObject, 25f);
				game.Run("swipe up");
				RunTests.RunUpTo(game, ball.gameObject, 12f);
				int lane = -(int)Math.Round(ball.transform.localPosition.x / RunnerContent.LaneWidth);
				for (int i = 0; i < Math.Abs(lane); i++)
					game.Run(lane > 0 ? "swipe right" : "swipe left", "frames 1");
				RunTests.RunUpTo(game, ball.gameObject, 0.5f);
				game.Run("frames 2");
				Assert.False(ball.GetComponent<Renderer>().enabled);
				Assert.Equal("" + gold, game.Text("HUD/Score/goldScoreText"));
			}

			// the next fall, no continue: the results add the two golden balls to the gold
			for (int i = 0; i < 400 && !Fallen(game); i++)
				game.Run("wait 0.25");
			int money = game.Save.currentMoney;
			game.Run("click HUD/GameOver/confirmBox/NoButton", "wait 5");
			Assert.Equal(money + 2, game.Save.currentMoney);
		}
	}
}
