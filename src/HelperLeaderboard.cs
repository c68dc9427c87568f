using UnityEngine;


#if UNITY_IPHONE
using UnityEngine.SocialPlatforms.GameCenter;
#endif

public class HelperLeaderboard : MonoBehaviour {

	public HelperLeaderboard() {}

	void Start () {
	}
	
	public void Login() {
		Social.localUser.Authenticate(null);
	}

	public void ShowLeaderboard() {
		Social.ShowLeaderboardUI();
	}

	public void ReportScoreToLeaderboard(string leaderboardId, int score) {
		Social.ReportScore(score, leaderboardId, null);
	}

	public void ReportProgressToLeaderboard(string achievementID, double progress) {
		Social.ReportProgress(achievementID, progress, null);
	}

	public void ShowAchievements() {
		Social.ShowAchievementsUI();
	}
}
