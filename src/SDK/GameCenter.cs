/*
 * Connects the game to the platform's social services through Google Play Games. Init keeps the
 * config, activates the platform and starts sign-in. The sign-in callback then loads the player's
 * own leaderboard score into bestLocalScore. Reporting scores and showing the leaderboard do
 * nothing until Init has stored a non-null model.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;

namespace SDK
{
	public class GameCenter : MonoBehaviour {
		/// <summary>
		/// ProcessAuthentication fills each slot from the leaderboard in data.LeaderboardID, so a
		/// slot reads 0 until its load finishes.
		/// </summary>
		public float[] bestLocalScore = new float[1];// Best local score

		private GameCenterModel data;

		public GameCenterModel Data {
			get {
				return data;
			}
		}

		public void Init(GameCenterModel value){
			if(value == null)
				return;
			data = value;
			// Activate runs before Social.localUser is touched, so that sign-in and later Social
			// calls go through Play Games.
			PlayGamesPlatform.Activate ();
			try {
				Social.localUser.Authenticate (ProcessAuthentication);
			} catch(System.Exception e){
				Debug.Log("------ Authenticate - EXCEPTION : " + e.ToString());
			}
		}

		public void ProcessAuthentication(bool success)
		{
			try {
				if (success)
				{
					try {
						//update value local
						for (int i = 0; i < bestLocalScore.Length; i++) {
							getLocalBestScore (i);
						}
					} catch(System.Exception e){
						Debug.Log(e.ToString());
					}
				}
			} catch(System.Exception e){
				Debug.Log(e.ToString());
			}
		}

		//get local best point
		public void getLocalBestScore(int index)
		{
			if(data == null)
				return;
			ILeaderboard  leaderboard = Social.CreateLeaderboard();
			leaderboard.id = data.LeaderboardID;
			// LoadScores is asynchronous: the slot is written later in this callback, and it stays
			// unchanged if the player has no score there.
			leaderboard.LoadScores(result => {
				if (leaderboard.localUserScore != null)
					bestLocalScore[index] = leaderboard.localUserScore.value;
			});
		}

		/**
	     * Shows the builtin Leaderboard UI.
	     */
		public void ShowLeaderboardUI()
		{
			if(data == null)
				return;
			Social.ShowLeaderboardUI();
		}

		/**
	     * Is the player currently logged into Gamecenter?
	     */
		public bool IsInitialized()
		{
			return Social.localUser.authenticated;
		}

		/**
	     * Report a score to Gamecenter.
	     */
		public void ReportScore(int score)
		{
			if(data == null)
				return;
			try {
				// A score reported while the player is not authenticated is dropped without a
				// retry.
				if (IsInitialized()) {
					try {
						Social.ReportScore(score, data.LeaderboardID, (bool success) => {
							Debug.Log("succefully post score leaderboard ? "+success);
						});
					} catch(System.Exception e){
						Debug.Log("------ ReportScore - EXCEPTION : " + e.ToString());
					}
				}
			} catch(System.Exception e){
				Debug.Log("------ IsInitialized - EXCEPTION : " + e.ToString());
			}
		}
	}
}
