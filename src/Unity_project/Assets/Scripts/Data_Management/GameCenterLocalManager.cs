/*
 * Connects the player to the platform game services, caches the player's best score per
 * leaderboard, and reports new scores only when they beat the best known value. Init registers the
 * shared instance and starts authentication. On success, RetrieveUserInfo requests player-centred
 * scores for each leaderboard, and their callback fills leaderboardPlayerBestScores.
 * GetBestScoreForWorld merges that cache with the best score saved locally through ES2, and
 * TryToPushScore uses the result to decide whether to sign in and call PushScore. Start must have
 * run before sign-in completes, because the callbacks use playerDataManager.
 */
using UnityEngine;
using VoxelBusters.NativePlugins;
using VoxelBusters.DebugPRO;
using System.Collections.Generic;

public class GameCenterLocalManager : MonoBehaviour {

	PlayerDataManager playerDataManager;

	public string[] LeaderboardsGlobalIdentifiers;
	public string AllWorld_LeaderboardIdentifier;

	/// <summary>
	/// Grows by one entry for each loaded or pushed score and is never cleared, so several entries
	/// can share a leaderboard id; readers take the maximum.
	/// </summary>
	List<GameCenterBestScoreResult> leaderboardPlayerBestScores = new List<GameCenterBestScoreResult>();
	List<Leaderboard> leaderboards = new List<Leaderboard>();
	
	/// <summary>
	/// Set only by Init for the first caller; GetInstance returns null until then.
	/// </summary>
	static GameCenterLocalManager _instance;
	
	[HideInInspector]
	public bool UserSignedIn = false;
	
	private static Achievement.LoadAchievementsCompletion achievementsCompletion;

	public static GameCenterLocalManager GetInstance(){
		return _instance;
	}

	public void Init(){
		if (_instance == null) {
			_instance = this;		
		}
		ConnectToGameCenter();
	}

	void Start () {
		playerDataManager = DataManager.GetInstance ().getPlayerDataManager ();
	}

	public void ConnectToGameCenter(){
		bool isAvailable = NPBinding.GameServices.IsAvailable();	
		if(!isAvailable){
			Debug.Log("[ERR] Game Services not available");
			return;
		}
		NPBinding.GameServices.LocalUser.Authenticate((bool _success, string _error)=>{
			UserSignedIn = _success;
			if(_success){
				RetrieveUserInfo();
			}else{
				Debug.Log ("Sign-In Failed with error "+_error);
			}
			if(UserSignedIn){
				NPBinding.GameServices.LoadAchievements((VoxelBusters.NativePlugins.Achievement[] _achievements, string _loadError)=>{
					if(_achievements == null){
						Debug.Log ("Couldn't load achievement list with error = "+_loadError);
						return;
					}
				});
			}
		});
	}
	
	void RetrieveUserInfo ()
	{
		if (!NPBinding.GameServices.IsAvailable ()) {
			Debug.Log("[ERR] Game Services not available");
			return;
		}

		// Initialize Player Data Manager with gamecenter user data
		playerDataManager.OnUserSignedIn();
		
		// Index -1 loads the combined leaderboard first, then each per-world identifier; every
		// load answers asynchronously through the same callback.
		for(int i=-1; i<LeaderboardsGlobalIdentifiers.Length; i++){
			
			Leaderboard loadedLeaderboard;
			
			if(i==-1){ // WorldIndex -1 : combined leaderboard
				loadedLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID("5");
			}else{
				loadedLeaderboard = NPBinding.GameServices.CreateLeaderboardWithGlobalID(LeaderboardsGlobalIdentifiers[i]);
			}
			
			if(loadedLeaderboard!=null){
				loadedLeaderboard.LoadPlayerCenteredScores(loadCurrentPlayerLeaderboardScoreSucceededEvent);
			}
		}
	}
	
	void loadCurrentPlayerLeaderboardScoreSucceededEvent (Score[] _scores, Score _localUserScore, string _error)
	{
		if(_scores != null){
			
			int n = _scores.Length;
			
			if( null != _localUserScore ){
				// Only the local user's entry is cached, under the leaderboard id that entry
				// reports.
				leaderboardPlayerBestScores.Add( new GameCenterBestScoreResult( _localUserScore.LeaderboardGlobalID, (int)_localUserScore.Value ) );
			}
			
		}else{
			Debug.Log("_scores = NULL");
		}
	}

	public string GetLeaderboardId(int worldIndex){
		string leaderboardID = string.Empty;
		
		// Any index outside the array, not just -1, maps to the all-world board: with three
		// identifiers, worldIndex 5 returns AllWorld_LeaderboardIdentifier.
		if(worldIndex>=0 && LeaderboardsGlobalIdentifiers.Length > worldIndex){
			leaderboardID = LeaderboardsGlobalIdentifiers[worldIndex];
			
		}else{ // Worldindex = -1 : All World leaderboard
			leaderboardID = AllWorld_LeaderboardIdentifier;
			
		}
		return leaderboardID;
	}

	/// <summary>
	/// Returns the highest of the cached remote scores for the resolved leaderboard and the locally
	/// saved BestScore_{worldIndex}_score, or 0 if neither exists; for example, cached 120 and 90
	/// with a saved 150 gives 150.
	/// </summary>
	public int GetBestScoreForWorld(int worldIndex){
		string leaderboardID = GetLeaderboardId (worldIndex);
		int bestScore = 0;

		string savePath = PlayerDataManager.GlobalSavePath + "/dailyRuns.txt";

		for(int i=0; i<leaderboardPlayerBestScores.Count; i++){
			if(leaderboardPlayerBestScores[i].leaderboardId == leaderboardID && bestScore < leaderboardPlayerBestScores[i].score){
				bestScore = leaderboardPlayerBestScores[i].score; // To the leaderboard manager
			}
		}

		// Check local leaderboard - if score > leaderboardscore => push
		if(ES2.Exists(savePath + "?tag=BestScore_"+worldIndex+"_score", PlayerDataManager.es2Settings)){
			int localbestscore = ES2.Load<int>(savePath + "?tag=BestScore_"+worldIndex+"_score" ,PlayerDataManager.es2Settings);
			if(bestScore<localbestscore) {
				bestScore = localbestscore; // To the leaderboard manager
			}
		}
		return bestScore;
	}
	
	void PushScore(int score, int worldId){
		
		if(!UserSignedIn){
			Debug.Log("[ERR] Can't push score : User not signed in");
			return;
		}
		
		string leaderboardID = GetLeaderboardId(worldId);
		
		if(string.IsNullOrEmpty(leaderboardID)){
			Debug.Log("[ERR] Can't find leaderboardIdentifier with id "+worldId);
			return;
		}

		// Set leaderboard
		if(worldId >= 0 && worldId < LeaderboardsGlobalIdentifiers.Length){
			leaderboardPlayerBestScores.Add( new GameCenterBestScoreResult(LeaderboardsGlobalIdentifiers[worldId], score));
		}else if(worldId==-1){
			leaderboardPlayerBestScores.Add( new GameCenterBestScoreResult(AllWorld_LeaderboardIdentifier, score));
		}

		NPBinding.GameServices.ReportScoreWithGlobalID(leaderboardID, score, (bool _success, string _error)=>{
			if( _success )
			{
				Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} finished successfully.", leaderboardID));
				Debug.Log(string.Format("New score= {0}.", score));
			}
			else
			{
				Debug.Log(string.Format("Request to report score to leaderboard with GID= {0} failed.", leaderboardID));
				Debug.Log(string.Format("Error= {0}.", _error));
			}
		});
	}

	/// <summary>
	/// Returns true as soon as a push is started, before sign-in or reporting finish; a score equal
	/// to the best (150 against 150) or an empty leaderboard id returns false.
	/// </summary>
	public bool TryToPushScore(int score, int worldId){
		string savePath = PlayerDataManager.GlobalSavePath + "/dailyRuns.txt";

		int bestScore = GetBestScoreForWorld(worldId);

		// Check local leaderboard - if score > leaderboardscore => push
		if(ES2.Exists(savePath + "?tag=BestScore_"+worldId+"_score", PlayerDataManager.es2Settings)){
			int localbestscore = ES2.Load<int>(savePath + "?tag=BestScore_"+worldId+"_score" ,PlayerDataManager.es2Settings);
			if(bestScore<localbestscore) {
				bestScore = localbestscore; // To the leaderboard manager
			}
		}

		if( string.IsNullOrEmpty(GetLeaderboardId(worldId)) || bestScore >= score) {
			return false;
		}

		// Log user into game center
		if(!UserSignedIn){
			NPBinding.GameServices.LocalUser.Authenticate ((bool _success, string _error)=>{
				UserSignedIn = _success;
				if(_success){
					Debug.Log ("Sign-In Successfully"); 
					Debug.Log("Local User Details : "+NPBinding.GameServices.LocalUser.ToString()); 
					PushScore(score, worldId);
				}else{
					Debug.Log ("Sign-In Failed with error "+_error); 
				}
			});
		}else{
			PushScore(score, worldId);
		}
		return true;
	}
}

// Simple structure to hold score
public class GameCenterBestScoreResult{
	public string leaderboardId;
	public int score;
	public GameCenterBestScoreResult(string _leaderboard, int _score){
		leaderboardId = _leaderboard;
		score = _score;
	}
}
