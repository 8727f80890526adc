// 11/11: achievements, best scores and game services (not signed in here).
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

	// the obstacle ends the run; the offered retry (or continue) is declined: the results
	static void DieAndDeclineTheRetry(Harness game)
	{
		PowerUpTests.ObstacleOnTheAvatar();
		game.Run("wait 4", "click HUD/GameOver/confirmBox/NoButton", "wait 6");
		Assert.True(game.Active("HUD/GameOver/popup"));
	}

	[Fact]
	public void AchievementsFollowTheRunsKeepTheirProgressAndReportEachTierOnce()
	{
		using (Harness game = new Harness())
		{
			// a story run: five power-ups reach the first tier, a sixth counts on
			Random.InitState(5);
			PowerUpTests.PlayLevel1(game);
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

			// the next start, an endless run in the same district: the progress goes on from the save
			game.Start();
			Assert.Equal(6, Saved(AchievementType.ACH_POWER_UP));
			PowerUpTests.EnterEndless(game);
			game.Run("click HUD/TapToStart", "wait 5");
			DieAndDeclineTheRetry(game);
			Assert.Equal(2, Saved(AchievementType.ACH_RUN_START));
			Assert.Equal(2, Saved(AchievementType.ACH_RUN_DISTRICT_1));
			Assert.Equal(distance + (int)DistanceManager.GetInstance().GetCurrentDistance(), Saved(AchievementType.ACH_DISTANCE));
			Assert.Equal(1, Reports(game, "ach_run_start_1"));
			Assert.Equal(1, Reports(game, "ach_run_district_1_2"));
			Assert.Equal(1, Reports(game, "ach_power_up_5"));
		}
	}

	[Fact]
	public void EndlessBestScoreIsSavedPushedAndReadBack()
	{
		using (Harness game = new Harness())
		{
			PowerUpTests.EnterEndless(game);
			Assert.Equal("Record à battre : 0 M, encore 0 M", game.Text("HUD/Score/ladderHighScoreToBeat"));
			game.Run("click HUD/TapToStart", "wait 5");
			int signIns = game.Lines.Count(l => l.StartsWith("Sign-In Failed"));
			DieAndDeclineTheRetry(game);
			int best = (int)DistanceManager.GetInstance().GetCurrentDistance();
			Assert.True(best > 0);
			Assert.Equal(best + " M.", game.Text("HUD/GameOver/popup/distanceResultForLadder"));
			Assert.Equal("Nouveau record !", game.Text("HUD/GameOver/popup/newRecordTextForLadder"));
			// the new best was pushed: not signed in, the push asks to sign in first
			Assert.Equal(signIns + 1, game.Lines.Count(l => l.StartsWith("Sign-In Failed")));

			game.Start();
			GameCenterLocalManager gameCenter = GameCenterLocalManager.GetInstance();
			Assert.Equal(best, gameCenter.GetBestScoreForWorld(0));
			Assert.Equal(0, gameCenter.GetBestScoreForWorld(1));
			// a score that does not beat the best is not pushed
			Assert.False(gameCenter.TryToPushScore(best, 0));
			Assert.True(gameCenter.TryToPushScore(best + 1, 0));
		}
	}

	[Fact]
	public void GameServicesButtonsTryToSignInAndOpenNothing()
	{
		using (Harness game = new Harness())
		{
			game.Run("frames 5");
			int signIns = game.Lines.Count(l => l.StartsWith("Sign-In Failed"));
			game.Run("click MainMenu/Hud/GameServicesButton", "frames 5");
			Assert.False(GameCenterLocalManager.GetInstance().UserSignedIn);
			Assert.False(game.Active("MainMenu/Hud/GameServicesPanel"));
			game.Run("click MainMenu/Hud/GameServicesPanel/LeaderboardsButton", "frames 5",
				"click MainMenu/Hud/GameServicesPanel/AchievementsButton", "frames 5");
			// the panel that holds them opens only once signed in: its buttons take no click
			Assert.Equal(signIns + 1, game.Lines.Count(l => l.StartsWith("Sign-In Failed")));
			Assert.Contains("(MainMenu/Hud/GameServicesPanel/LeaderboardsButton takes no click)", game.Lines);
			Assert.DoesNotContain(game.Lines, l => l.Contains("view dismissed"));
		}
	}
}
