// The run: entering a level from the map, the start, the track, lanes, jump, slide, the HUD, pause and quit.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class RunTests
{
	// Home -> map -> a level of district 1 -> the character board (and what is done on it) -> the run.
	// The track's sections follow from the seed.
	internal static void EnterLevel(Harness game, int level, int seed, params string[] onTheBoard)
	{
		MapTests.ToMap(game);
		game.Run("tap Map/District1/Level" + level, "wait 2", "click MapCanvas/LevelBox/PlayButton", "wait 2");
		game.Run(onTheBoard);
		Random.InitState(seed);
		game.Run("click MapCanvas/PlayerSelection/PlayerBoard/PanelSelect/SelectButton", "wait 7");
	}

	// Starts the first level's run and answers the tutorial's four prompts.
	internal static void PassTutorial(Harness game)
	{
		game.Run("click HUD/TapToStart", "wait 1", "swipe left", "wait 1.5", "swipe right", "wait 1.5", "swipe up", "wait 1.5",
			"swipe down", "wait 1");
	}

	internal static List<string> Sections()
	{
		return Engine.RootObjects().Where(o => o.activeInHierarchy && o.GetComponent<SplineLDData>() != null).Select(o => o.name).ToList();
	}

	internal static GameObject Avatar()
	{
		return AvatarController.GetInstance().GetCurrentAvatarObject();
	}

	// Runs frames until the avatar is within `distance` of the object (on the ground plane).
	internal static void RunUpTo(Harness game, GameObject target, float distance)
	{
		for (int i = 0; i < 600; i++)
		{
			Vector3 offset = target.transform.position - Avatar().transform.position;
			if (Mathf.Sqrt(offset.x * offset.x + offset.z * offset.z) <= distance)
				return;
			game.Run("frames 1");
		}
		Assert.Fail("never came near " + target.name);
	}

	[Fact]
	public void TheLevelLaysItsTrackBuildsTheCharacterAndTheRunStartsOnATapAndStreamsTheSections()
	{
		using (Harness game = new Harness())
		{
			EnterLevel(game, 1, 7);
			Assert.Equal("Runner-Aventure", Engine.ActiveSceneName);
			Assert.Equal("Character_Hugo", Avatar().name);
			Assert.Equal("Parcours des mètres en étant invincible", game.Text("HUD/Objectives/blocMidObjective/blocMidObjectiveText"));
			List<string> sections = Sections();
			Assert.Equal(6, sections.Count);
			Assert.StartsWith("Start_Tuto", sections[0]);

			RunnerController runner = RunnerController.Instance;
			game.Run("wait 1");
			Assert.False(runner.startRun);
			Assert.Equal(0f, Avatar().transform.position.z);

			game.Run("click HUD/TapToStart", "wait 0.5");
			Assert.True(runner.startRun);
			Assert.InRange(Avatar().transform.position.z, 8f, 12f);

			// past the tutorial section: it is despawned behind, another section is spawned ahead
			PassTutorial(game);
			game.Run("wait 1");
			List<string> now = Sections();
			Assert.DoesNotContain(sections[0], now);
			Assert.Equal(6, now.Count);
			Assert.Equal(sections[1], now[0]);
		}
	}

	[Fact]
	public void SwipesSwitchLaneButNotPastTheOuterLanesNorInsideAZoneThatForbidsIt()
	{
		using (Harness game = new Harness())
		{
			EnterLevel(game, 1, 7);
			PassTutorial(game);
			FakeRunnerController lanes = RunnerController.Instance.FakeController;
			Assert.Equal(FakeRunnerLaneStatus.CENTER, lanes.CurrentRunLaneStatus);

			game.Run("swipe left", "wait 0.4", "swipe left", "wait 0.4");
			Assert.Equal(FakeRunnerLaneStatus.LEFT, lanes.CurrentRunLaneStatus);
			Assert.Equal(-RunnerContent.LaneWidth, lanes.DummyTarget.localPosition.x, 3);

			game.Run("swipe right", "wait 0.4", "swipe right", "wait 0.4", "swipe right", "wait 0.4");
			Assert.Equal(FakeRunnerLaneStatus.RIGHT, lanes.CurrentRunLaneStatus);
			Assert.Equal(RunnerContent.LaneWidth, lanes.DummyTarget.localPosition.x, 3);
			Vector3 fromRunner = Avatar().transform.position - RunnerController.Instance.transform.position;
			Assert.Equal(RunnerContent.LaneWidth, fromRunner.magnitude, 1);

			// the balls section's zone along its center row: no lane change inside, one again past it
			RunUpTo(game, Engine.FindPath("Straight_Balls(Clone)001/NavForbidden"), 2.5f);
			game.Run("swipe left", "wait 0.4");
			Assert.Equal(FakeRunnerLaneStatus.RIGHT, lanes.CurrentRunLaneStatus);
			RunUpTo(game, Engine.FindPath("Straight_Balls(Clone)001/Checker"), 2.5f);
			game.Run("swipe left", "wait 0.4");
			Assert.Equal(FakeRunnerLaneStatus.CENTER, lanes.CurrentRunLaneStatus);
		}
	}

	[Fact]
	public void TheJumpRisesAndLandsAndTheSlideShrinksTheColliderForAWhile()
	{
		using (Harness game = new Harness())
		{
			EnterLevel(game, 1, 7);
			PassTutorial(game);
			CapsuleCollider body = Avatar().GetComponent<CapsuleCollider>();
			Assert.Equal(1.6f, body.height);

			game.Run("swipe up", "frames 5");
			Assert.InRange(Avatar().transform.localPosition.y, 1f, 4f);
			Assert.Equal(1f, body.height);
			game.Run("wait 0.6");
			Assert.Equal(0f, Avatar().transform.localPosition.y);
			Assert.Equal(1.6f, body.height);

			game.Run("swipe down", "frames 2");
			Assert.Equal(0.6f, body.height);
			game.Run("wait 1");
			Assert.Equal(0.6f, body.height);
			game.Run("wait 1");
			Assert.Equal(1.6f, body.height);
		}
	}

	[Fact]
	public void TheHudCountsAndPauseStopsTheRunUntilResumeAndQuitGoesBackToTheMap()
	{
		using (Harness game = new Harness())
		{
			EnterLevel(game, 1, 7);
			PassTutorial(game);
			game.Run("wait 2");
			int score = ScoreManager.GetInstance().GetCurrentScore();
			Assert.True(score >= 4);
			Assert.Equal("" + score, game.Text("HUD/Score/scoreText"));
			Assert.Equal((int)DistanceManager.GetInstance().GetCurrentDistance() + " M", game.Text("HUD/Score/distanceText"));
			Assert.NotEqual("00 : 00", game.Text("HUD/Score/timerText"));

			game.Run("click HUD/Score/PauseButton");
			string time = game.Text("HUD/Score/timerText");
			Vector3 paused = Avatar().transform.position;
			string distance = game.Text("HUD/Score/distanceText");
			game.Run("wait 2");
			Assert.True(game.Active("HUD/Score/pausePanel"));
			Assert.Equal(paused, Avatar().transform.position);
			Assert.Equal(distance, game.Text("HUD/Score/distanceText"));
			Assert.Equal(time, game.Text("HUD/Score/timerText"));

			game.Run("click HUD/Score/pausePanel/ResumeButton", "wait 1");
			Assert.False(game.Active("HUD/Score/pausePanel"));
			Assert.NotEqual(paused, Avatar().transform.position);

			game.Run("click HUD/Score/PauseButton", "click HUD/Score/pausePanel/QuitButton", "frames 10");
			Assert.Contains("[panel] HUD/Score/confirmQuitBox", Game.Show());
			game.Run("click HUD/Score/confirmQuitBox/ConfirmQuitButton", "wait 4");
			Assert.Equal("Map", Engine.ActiveSceneName);
		}
	}
}
