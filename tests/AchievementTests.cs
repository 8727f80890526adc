// Achievements, best scores and game services (not signed in here).
using System.Linq;
using UnityEngine;
using Xunit;

public class AchievementTests
{
	static int Saved(AchievementType type)
	{
		return DataManager.GetInstance().getPlayerDataManager().GetPlayerAchievement(type).value;
	}

	static int Reports(Harness game, string globalId)
	{
		return game.Lines.Count(l => l.StartsWith("Request to report progress of achievement with GID= " + globalId + " "));
	}

	// the next barrier ends the run; the offered retry (or continue) is declined: the results
	static void DieAndDeclineTheRetry(Harness game)
	{
		PowerUpTests.RunIntoTheNextBarrier(game);
		game.Run("wait 4", "click HUD/GameOver/confirmBox/NoButton", "wait 6");
		Assert.True(game.Active("HUD/GameOver/popup"));
	}

	internal static int SignIns(Harness game)
	{
		return game.Lines.Count(l => l.StartsWith("Sign-In Failed"));
	}

	[Fact]
	public void AchievementsFollowTheRunsKeepTheirProgressAndReportEachTierOnceAndTheEndlessBestIsSavedAndPushed()
	{
		using (Harness game = new Harness())
		{
			// a story run: five power-ups reach the first tier, a sixth counts on
			PowerUpTests.PlayLevel1(game, 5);
			game.Run("key S", "frames 2", "key S", "frames 2", "key S", "frames 2", "key S", "frames 2", "key S", "frames 2", "key I", "wait 6");
			Assert.Equal(1, Reports(game, "ach_power_up_5"));
			Assert.Equal(5, Saved(AchievementType.ACH_POWER_UP));
			DieAndDeclineTheRetry(game);
			int distance = (int)DistanceManager.GetInstance().GetCurrentDistance();
			int balls = ScoreManager.GetInstance().GetCurrentScore();
			Assert.Equal(6, Saved(AchievementType.ACH_POWER_UP));
			Assert.Equal(1, Saved(AchievementType.ACH_RUN_START));
			Assert.Equal(1, Saved(AchievementType.ACH_RUN_STRENGTH));
			Assert.Equal(1, Saved(AchievementType.ACH_RUN_DISTRICT_1));
			Assert.Equal(distance, Saved(AchievementType.ACH_DISTANCE));
			Assert.Equal(balls, Saved(AchievementType.ACH_BALLS));
			Assert.Equal(1, Reports(game, "ach_run_start_1"));
			Assert.Equal(1, Reports(game, "ach_run_strength_1"));
			Assert.Equal(0, Reports(game, "ach_run_district_1_2"));

			// the next start, an endless run in the same district: the progress goes on from the save; no best yet
			game.Start();
			Assert.Equal(6, Saved(AchievementType.ACH_POWER_UP));
			PowerUpTests.EnterEndless(game);
			Assert.Equal("Record à battre : 0 M, encore 0 M", game.Text("HUD/Score/ladderHighScoreToBeat"));
			game.Run("click HUD/TapToStart", "wait 5");
			int signIns = SignIns(game);
			DieAndDeclineTheRetry(game);
			int best = (int)DistanceManager.GetInstance().GetCurrentDistance();
			Assert.Equal(2, Saved(AchievementType.ACH_RUN_START));
			Assert.Equal(2, Saved(AchievementType.ACH_RUN_DISTRICT_1));
			Assert.Equal(distance + best, Saved(AchievementType.ACH_DISTANCE));
			Assert.Equal(1, Reports(game, "ach_run_start_1"));
			Assert.Equal(1, Reports(game, "ach_run_district_1_2"));
			Assert.Equal(1, Reports(game, "ach_power_up_5"));

			// the new best is shown and pushed (not signed in, the push asks to sign in first), read back at the next start
			Assert.Equal(best + " M.", game.Text("HUD/GameOver/popup/distanceResultForLadder"));
			Assert.Equal("Nouveau record !", game.Text("HUD/GameOver/popup/newRecordTextForLadder"));
			Assert.Equal(signIns + 1, SignIns(game));
			game.Start();
			Assert.Equal(best, GameCenterLocalManager.GetInstance().GetBestScoreForWorld(0));
			Assert.Equal(0, GameCenterLocalManager.GetInstance().GetBestScoreForWorld(1));
		}
	}

	[Fact]
	public void GameServicesButtonsTryToSignInAndOpenNothing()
	{
		using (Harness game = new Harness())
		{
			game.Run("frames 5");
			int signIns = SignIns(game);
			game.Run("click MainMenu/Hud/GameServicesButton", "frames 5");
			Assert.False(GameCenterLocalManager.GetInstance().UserSignedIn);
			Assert.False(game.Active("MainMenu/Hud/GameServicesPanel"));
			game.Run("click MainMenu/Hud/GameServicesPanel/LeaderboardsButton", "frames 5",
				"click MainMenu/Hud/GameServicesPanel/AchievementsButton", "frames 5");
			// the panel that holds them opens only once signed in: its buttons take no click
			Assert.Equal(signIns + 1, SignIns(game));
			Assert.Contains("(MainMenu/Hud/GameServicesPanel/LeaderboardsButton takes no click)", game.Lines);
			Assert.DoesNotContain(game.Lines, l => l.Contains("view dismissed"));
		}
	}
}
