// Stand-in for VoxelBusters Cross Platform Native Plugins 1.x game services (GameServices, LocalUser, Leaderboard, Achievement, Score), written from the game's calls.
// The service is there but nobody is signed in: authentication fails, reports and views fail.
namespace VoxelBusters.NativePlugins
{
	public enum eLeaderboardTimeScope { ALL_TIME }

	public delegate void ReportProgressCompletion(bool _success, string _error);
	public delegate void GameServicesViewClosed(string _error);

	public class GameServices
	{
		internal const string NotAuthenticated = "The user is not authenticated.";

		private LocalUser localUser = new LocalUser();

		public LocalUser LocalUser { get { return localUser; } }

		public bool IsAvailable()
		{
			return true;
		}

		public Leaderboard CreateLeaderboardWithGlobalID(string _leaderboardGID)
		{
			return new Leaderboard();
		}

		public void LoadAchievements(Achievement.LoadAchievementsCompletion _onCompletion)
		{
			NPBinding.Later(() => { if (_onCompletion != null) _onCompletion(null, NotAuthenticated); });
		}

		public void ReportScoreWithGlobalID(string _leaderboardGID, long _score, ReportProgressCompletion _onCompletion)
		{
			NPBinding.Later(() => { if (_onCompletion != null) _onCompletion(false, NotAuthenticated); });
		}

		public void ReportProgressWithGlobalID(string _achievementGID, double _progressPercentage, ReportProgressCompletion _onCompletion)
		{
			NPBinding.Later(() => { if (_onCompletion != null) _onCompletion(false, NotAuthenticated); });
		}

		public void ShowLeaderboardUIWithGlobalID(string _leaderboardGID, eLeaderboardTimeScope _timeScope, GameServicesViewClosed _onCompletion)
		{
			NPBinding.Later(() => { if (_onCompletion != null) _onCompletion(NotAuthenticated); });
		}

		public void ShowAchievementsUI(GameServicesViewClosed _onCompletion)
		{
			NPBinding.Later(() => { if (_onCompletion != null) _onCompletion(NotAuthenticated); });
		}
	}

	public class LocalUser
	{
		public delegate void AuthenticationCompletion(bool _success, string _error);

		public void Authenticate(AuthenticationCompletion _onCompletion)
		{
			NPBinding.Later(() => { if (_onCompletion != null) _onCompletion(false, "Sign-in is not available."); });
		}

		public override string ToString()
		{
			return "[LocalUser: IsAuthenticated=False]";
		}
	}

	public class Leaderboard
	{
		public delegate void LoadScoreCompletion(Score[] _scores, Score _localUserScore, string _error);

		public void LoadPlayerCenteredScores(LoadScoreCompletion _onCompletion)
		{
			NPBinding.Later(() => { if (_onCompletion != null) _onCompletion(null, null, GameServices.NotAuthenticated); });
		}
	}

	public class Achievement
	{
		public delegate void LoadAchievementsCompletion(Achievement[] _achievements, string _error);
	}

	public class Score
	{
		public string LeaderboardGlobalID { get; private set; }
		public long Value { get; private set; }
	}
}
