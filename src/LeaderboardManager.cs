/*
 * Keeps each character's best free-play score, both overall and per map, in stored prefs, and
 * reports new overall bests to the platform leaderboard. Start subscribes to the game-end event
 * and signs in the local user. The end handler finds the binding for the selected character,
 * compares the result against the stored best, and saves or reports as needed. Bindings are
 * inspector arrays matched by a linear scan, where the first match wins, and the score getters
 * read the same pref keys that the end handler writes.
 */
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class LeaderboardManager : MonoBehaviour {
	
	/// <summary>
	/// When set, Start zeroes every character pref and per-map pref listed in the bindings.
	/// </summary>
	public bool resetScoresOnLaunch = false;
	public PlayerHighscoreBinding[] highscoreBinding;
	
	[Serializable]
	public class PlayerHighscoreBinding{
		public GameManager.PlayerType playerType;
		public PlayerPrefsExt.PrefKeys linkedPrefKey;
		public string leadeboardId_Free = string.Empty;
		public string leaderboardId_Pro = string.Empty;
		public MissionHighscoreBinding[] missionScores;
		
		/// <summary>
		/// Only the free ID is ever returned.
		/// </summary>
		public string leaderboardId{
			get{
				return leadeboardId_Free;
			}
		}
	}
	
	[Serializable]
	public class MissionHighscoreBinding{
		public GameManager.MapType mapType;
		public PlayerPrefsExt.PrefKeys prefKey;
	}
	
	void Start () {
		GameRoot.Game.onGameEnd += HandleonGameEnd;
		// Sign-in runs asynchronously; the game-end subscription above and the reset below do not
		// wait for it.
		Social.localUser.Authenticate (delegate(bool success) {
			if (success) {
				Debug.Log ("LeaderboardManager > authentication successful");
				string debugInfo = "\tUsername: " + Social.localUser.userName + 
					"\n\tUser ID: " + Social.localUser.id +
						"\n\tIsUnderage: " + Social.localUser.underage;
				Debug.Log (debugInfo);
				
				InitLeaderboard();
			}
			else Debug.Log ("LeaderboardManager > authentication failed");
		});
		
		//FOR DEBUG PURPOSES ONLY
		if (resetScoresOnLaunch) {
			foreach(PlayerHighscoreBinding binder in highscoreBinding){
				PlayerPrefsExt.SetInt(binder.linkedPrefKey, 0);
				foreach (MissionHighscoreBinding mission in binder.missionScores){
					PlayerPrefsExt.SetInt(mission.prefKey, 0);
				}
			}
		}
	}
	
	void InitLeaderboard ()
	{
	}

	void HandleonGameEnd (int finalScore, GameManager.EndGameType endType)
	{
		GameManager.MapType mapType = GameRoot.Game.selectedMapType;
		// Only free-play endings touch scores; every other end type is ignored.
		if (endType == GameManager.EndGameType.FreePlay){
			GameManager.PlayerType charType = GameRoot.Game.selectedPlayerType;
			Debug.Log("LeaderboardManager > process score: " + finalScore + " for char: " + charType);
			
			foreach (PlayerHighscoreBinding binder in highscoreBinding) {
				if (binder.playerType == charType){
					int bestScore = PlayerPrefsExt.GetInt(binder.linkedPrefKey, 0);
					// Only strictly higher scores count, so equaling the stored best neither saves
					// nor reports.
					if (bestScore < finalScore){
						Debug.Log ("LeaderboardManager > report new highscore: " + finalScore);
						PlayerPrefsExt.SetInt(binder.linkedPrefKey, finalScore);
						Social.ReportScore(finalScore, binder.leaderboardId, DidReportedScore);
					} else {
						Debug.Log ("LeaderboardManager > already have highscore of " + bestScore);
					}
					
					//save per map highscore
					foreach (MissionHighscoreBinding missionBinder in binder.missionScores){
						if (missionBinder.mapType == mapType){
							int bestMapScore = PlayerPrefsExt.GetInt(missionBinder.prefKey, 0);
							if (bestMapScore < finalScore){
								Debug.Log ("LeaderboardManager > save score " + finalScore + " to " + missionBinder.prefKey);
								PlayerPrefsExt.SetInt(missionBinder.prefKey, finalScore);
							}
							break;
						}
					}
					
					break;
				}
			}
		}
		
	}
	
	
	
	void DidLoadLeaderboard (IScore[] scores)
	{
		if (scores.Length > 0)
		{
			Debug.Log ("LeaderboardManager > received " + scores.Length + " scores");
			foreach (IScore score in scores)
				Debug.Log ("\t" + score);
		}
		else
			Debug.Log ("LeaderboardManager > no scores loaded");
	}
	
	void DidReportedScore (bool success)
	{
		Debug.Log ("LeaderboardManager > score report " + (success ? "success" : " failed"));
	}
	
	public static void ShowLeaderboardUI(){
		Social.ShowLeaderboardUI();
	}
	
	/// <summary>
	/// Returns 0 when no binding matches the character, the same as for an unset pref.
	/// </summary>
	public int GetBestCharacterScore(GameManager.PlayerType playerType) {
		foreach (PlayerHighscoreBinding binder in highscoreBinding) {
			if (binder.playerType == playerType){
				return PlayerPrefsExt.GetInt(binder.linkedPrefKey, 0);
			}
		}
		
		return 0;
	}
	
	public int GetBestCharacterMapScore(GameManager.PlayerType playerType, GameManager.MapType mapType) {
		foreach (PlayerHighscoreBinding binder in highscoreBinding) {
			if (binder.playerType == playerType){
				foreach (MissionHighscoreBinding missionBinder in binder.missionScores){
					if (missionBinder.mapType == mapType){
						return PlayerPrefsExt.GetInt(missionBinder.prefKey, 0);
					}
				}
			}
		}
		
		return 0;
	}
	
}
