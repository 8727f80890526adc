// The end of a level: objectives, Passe-Partout's letter-grid riddle, results and what comes next.
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelEndTests
{
	const string Riddle = "CameraRig/MainCamera/MiniGame_EndOfLevel";
	const string Cells = Riddle + "/Cells/";
	const string Results = "HUD/GameOver/popup/";

	// From Home: the first level, its character chosen on the board, the runner scene; from the level box of the map,
	// the character already chosen: the runner scene.
	static void ToLevelOne(Harness game, bool fromHome)
	{
		if (fromHome)
		{
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level1", "wait 1", "click MapCanvas/LevelBox/PlayButton", "wait 2",
				"click MapCanvas/PlayerSelection/PlayerBoard/PanelSelect/SelectButton", "wait 6");
		}
		else
			game.Run("click MapCanvas/LevelBox/PlayButton", "wait 6");
	}

	// The run, the first level's tutorial (a swipe at each slow-motion prompt), then invincibility (key I, the power-up
	// the objectives count) until the riddle opens.
	static void RunToTheRiddle(Harness game, bool tutorial = true)
	{
		game.Run("click HUD/TapToStart");
		foreach (string direction in tutorial ? new[] { "left", "right", "up", "down" } : new string[0])
		{
			for (int i = 0; i < 600 && Time.timeScale > 0.1f; i++)
				game.Run("frames 1");
			game.Run("wait 0.5", "swipe " + direction, "frames 5");
		}
		AvatarController avatar = Object.FindObjectOfType<AvatarController>();
		for (int i = 0; i < 40 && !Engine.FindPath(Riddle).activeSelf; i++)
		{
			if (i % 4 == 0 && !avatar.LevelIsCompleted)
				game.Run("key I");
			game.Run("wait 1");
		}
		Assert.True(Engine.FindPath(Riddle).activeSelf);
		game.Run("wait 3");
	}

	// Closes the riddle's instructions (and the dwarf's tutorial and its scripted moves, the first time) with a tap.
	static void CloseInstructions(Harness game, bool tutorial)
	{
		game.Run("touch " + Riddle + "/BlocMid", "wait 3");
		if (tutorial)
			game.Run("touch " + Riddle + "/BlocMid", "wait 5");
	}

	static PlayerLevelData Level(int district, int index)
	{
		return DataManager.GetInstance().getPlayerDataManager().GetPlayerLevelDataByIndex(index, district);
	}

	[Fact]
	public void MeetingTheObjectivesEndsTheLevelAndPassePartoutOpensTheRiddle()
	{
		using (Harness game = new Harness())
		{
			ToLevelOne(game, true);
			ObjectivesHud hud = Engine.FindPath("HUD/Objectives").GetComponent<ObjectivesHud>();
			RunnerController runner = Object.FindObjectOfType<RunnerController>();
			Assert.Equal("80", game.Text("HUD/Objectives/Bar/ToReach2"));
			Assert.Equal(0f, hud.objectiveBarToFill[0].fillAmount);

			RunToTheRiddle(game);
			Assert.Equal(1f, hud.objectiveBarToFill[2].fillAmount);
			Assert.True(hud.starsAnimated.All(s => s.enabled));
			Assert.True(Engine.FindPath("Player/PassePartout/PassePartout_Object").activeSelf);
			Assert.Equal(0f, runner.Speed);
			Assert.False(Engine.FindPath("HUD").activeSelf);
			Assert.True(Object.FindObjectOfType<LDChecker>().ReachedEndOfLevel);
			Assert.Equal(3, Level(0, 0).nbStars);
			Assert.Equal("Trouve le mot de 3 lettres !", game.Text(Riddle + "/TextNumberLetter"));
		}
	}

	[Fact]
	public void TheRiddleFoundGivesThePerfectAndItsGoldOnceThenTheNextLevel()
	{
		using (Harness game = new Harness())
		{
			ToLevelOne(game, true);
			RunToTheRiddle(game);
			Assert.Equal("Quel âge as-tu ?", game.Text(Riddle + "/AgeBox/Question"));
			game.Run("click " + Riddle + "/AgeBox/TwelveAndMoreButton", "wait 3");
			Assert.Equal(1, game.Save.AgeInterval);
			CloseInstructions(game, true);
			Assert.Equal("Relie les lettres voisines pour former le mot.", game.Text(Riddle + "/BlocDwarf/RiddleInstructions_Tuto"));
			Assert.Equal("C--", game.Text(Riddle + "/AnswerObject/TextAnswer"));

			game.Run("touch " + Cells + "Cell22 " + Cells + "Cell21 " + Cells + "Cell31", "wait 2");
			Assert.Equal("CLE", game.Text(Riddle + "/AnswerObject/TextAnswer"));
			Assert.Equal("Bravo, tu as trouvé l'indice !", game.Text(Riddle + "/BlocMid/RiddleInstructions"));
			game.Run("touch " + Riddle + "/BlocMid", "wait 10");
			Assert.Contains(game.Lines, l => l.EndsWith("monde_1_niveau_1 mini-jeu_victoire"));
			Assert.Equal("Gagné !", game.Text(Results + "statusText"));
			int balls = Object.FindObjectOfType<ScoreManager>().GetCurrentScore();
			Assert.Equal("x " + balls, game.Text(Results + "finalBallsBloc/finalBalls"));
			Assert.Equal("X 5", game.Text(Results + "goldenPerfectBallText"));
			GameOverGUIManager gameOver = Object.FindObjectOfType<GameOverGUIManager>();
			Assert.All(gameOver.starsImage, star => Assert.Same(gameOver.unlockedStarSprite, star.sprite));
			Assert.True(Level(0, 0).hasPerfect);
			Assert.Equal(3, Level(0, 0).nbStars);
			Assert.Equal(balls, game.Save.currentBalls);
			Assert.Equal(5, game.Save.currentMoney);
			Assert.Equal(1, game.Save.districts[0].lastLevelUnlockedId);

			// the level again: no age question, the riddle found again, no second perfect gold
			game.Run("click " + Results + "RetryButton", "wait 6");
			Assert.Equal("NIVEAU 1", game.Text("MapCanvas/LevelBox/Title"));
			ToLevelOne(game, false);
			RunToTheRiddle(game);
			Assert.False(Engine.FindPath(Riddle + "/AgeBox").activeSelf);
			CloseInstructions(game, true);
			game.Run("touch " + Cells + "Cell22 " + Cells + "Cell21 " + Cells + "Cell31", "wait 2", "touch " + Riddle + "/BlocMid", "wait 10");
			Assert.False(Engine.FindPath(Results + "goldenPerfectBallText").activeSelf);
			Assert.Equal(5, game.Save.currentMoney);

			game.Run("click " + Results + "NextButton", "wait 6");
			Assert.Equal("Map", Engine.ActiveSceneName);
			Assert.Equal("NIVEAU 2", game.Text("MapCanvas/LevelBox/Title"));
		}
	}

	[Fact]
	public void NextAfterTheDistrictsLastLevelOpensItsWorldRiddleOnTheMap()
	{
		using (Harness game = new Harness())
		{
			// the fort's other levels won; its last one played, its riddle given up
			MapTests.Clear(game, 0, 3, 3, 3, 3, 3, 3, 3, 3);
			MapTests.ToMap(game);
			game.Run("tap Map/District1/Level9", "wait 1", "click MapCanvas/LevelBox/PlayButton", "wait 2",
				"click MapCanvas/PlayerSelection/PlayerBoard/PanelSelect/SelectButton", "wait 6");
			RunToTheRiddle(game, false);
			game.Run("click " + Riddle + "/AgeBox/TwelveAndMoreButton", "wait 3");
			CloseInstructions(game, true);
			game.Run("click " + Riddle + "/GiveUpButton", "wait 2", "touch " + Riddle + "/BlocMid", "wait 10", "click " + Results + "NextButton", "wait 6");
			Assert.Equal("Map", Engine.ActiveSceneName);
			Assert.True(MapTests.Shown("MapCanvas/RiddleWorld/RiddleBoard"));
			Assert.Equal("Le Fort", game.Text("MapCanvas/DistrictName"));
		}
	}

	[Fact]
	public void AWrongWordIsResetAndTheTimeOutLosesTheRiddleWithoutPerfect()
	{
		using (Harness game = new Harness())
		{
			ToLevelOne(game, true);
			RunToTheRiddle(game);
			// under twelve: the first two letters are given, from this riddle on
			game.Run("click " + Riddle + "/AgeBox/UnderTwelveButton", "wait 3");
			Assert.Equal(0, game.Save.AgeInterval);
			CloseInstructions(game, true);
			Assert.Equal("CL-", game.Text(Riddle + "/AnswerObject/TextAnswer"));

			game.Run("touch " + Cells + "Cell22 " + Cells + "Cell21 " + Cells + "Cell20", "frames 1");
			Assert.Equal("CL-", game.Text(Riddle + "/AnswerObject/TextAnswer"));
			Assert.Equal("Trouve le mot de 3 lettres !", game.Text(Riddle + "/BlocMid/RiddleInstructions"));

			game.Run("wait 62");
			Assert.Equal("Le temps est écoulé...", game.Text(Riddle + "/BlocMid/RiddleInstructions"));
			game.Run("touch " + Riddle + "/BlocMid", "wait 10");
			Assert.Contains(game.Lines, l => l.EndsWith("monde_1_niveau_1 mini-jeu_defaite"));
			Assert.DoesNotContain(game.Lines, l => l.EndsWith("mini-jeu_victoire"));
			Assert.False(Level(0, 0).hasPerfect);
			Assert.Equal(3, Level(0, 0).nbStars);
			Assert.Equal(0, game.Save.currentMoney);
			Assert.False(Engine.FindPath(Results + "goldenPerfectBallText").activeSelf);

			game.Run("click " + Results + "MapButton", "wait 6");
			Assert.Equal("Map", Engine.ActiveSceneName);
			Assert.Equal(NewRunType.NONE, DataManager.GetInstance().GetNewRunType());
			game.Start();
			Assert.Equal(0, game.Save.AgeInterval);
			Assert.Equal(3, Level(0, 0).nbStars);
		}
	}

	[Fact]
	public void TheEndOfTheTrackStopsTheRunAndSavesTheStars()
	{
		using (Harness game = new Harness())
		{
			// the armoury's second level, whose track ends after a few sections: the fort's levels won, its riddle found,
			// the armoury's first level won
			MapTests.Clear(game, 0, 3, 3, 3, 3, 3, 3, 3, 3, 3);
			DataManager data = DataManager.GetInstance();
			PlayerDataManager player = data.getPlayerDataManager();
			player.SaveRiddleFound(0, true);
			data.SetNewLevelToRun(data.districts[1].levels[0], Level(1, 0), data.districts[1]);
			player.SaveLevelCleared(1, false);
			MapTests.ToMap(game);
			game.Run("swipe left", "frames 5", "tap Map/District2/Level2", "wait 1",
				"click MapCanvas/LevelBox/PlayButton", "wait 2", "click MapCanvas/PlayerSelection/PlayerBoard/PanelSelect/SelectButton", "wait 6", "click HUD/TapToStart", "frames 1", "key I");
			AvatarController avatar = Object.FindObjectOfType<AvatarController>();
			AvatarObjectivesManager objectives = Object.FindObjectOfType<AvatarObjectivesManager>();
			// invincible until a star is won, then fast forward (no objective) to the end
			for (int i = 0; i < 90 && !avatar.IsDead; i++)
				game.Run(i % 4 == 3 ? (objectives.SendObjectivesResult() < 1 ? "key I" : "key F") : "wait 1");
			game.Run("wait 3");

			Assert.True(avatar.IsDead);
			Assert.True(Object.FindObjectOfType<RunnerController>().StopUpdate);
			Assert.False(Object.FindObjectOfType<LDChecker>().ReachedEndOfLevel);
			Assert.False(Engine.FindPath(Riddle).activeSelf);
			Assert.Equal(Vector3.zero, Engine.FindPath("HUD/GameOver/confirmBox").transform.localScale);
			int stars = objectives.SendObjectivesResult();
			Assert.InRange(stars, 1, 2);
			Assert.Equal(stars, Level(1, 1).nbStars);
			Assert.Equal(2, game.Save.districts[1].lastLevelUnlockedId);
		}
	}
}
