using UnityEngine;


#if UNITY_IPHONE
using UnityEngine.SocialPlatforms.GameCenter;
#endif

public class HelperLeaderboard : MonoBehaviour {

	public HelperLeaderboard() {}

	void Start () {
	}
	
	public void Login() {
	}

	public void ShowLeaderboard() {
	}

	public void ReportScoreToLeaderboard(string leaderboardId, int score) {
	}

	public void ReportProgressToLeaderboard(string achievementID, double progress) {
	}

	public void ShowAchievements() {
	}
}
