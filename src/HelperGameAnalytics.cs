/*
 * Static wrappers over the GameAnalytics SDK. Every event method forwards only while the player's
 * coin count in the shared config is below the tracking limit, and drops the event otherwise. The
 * custom dimension setters forward with no check.
 */
using UnityEngine;
using GameAnalyticsSDK;

public class HelperGameAnalytics : MonoBehaviour {

	/// <summary>
	/// The comparison is strict: 499999 coins still forwards events, while 500000 drops them.
	/// </summary>
	private static int trackingCoinsLimit = 500000;

	public static void NewBusinessEvent(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature) {
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < trackingCoinsLimit) {
			// Business events always use the Google Play variant, passing the receipt and
			// signature through unchanged.
			GameAnalytics.NewBusinessEventGooglePlay(currency, amount, itemType, itemId, cartType, receipt, signature);
		}
	}

	public static void NewResourceEvent(GameAnalyticsSDK.GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId) {
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < trackingCoinsLimit) {
			GameAnalyticsSDK.GameAnalytics.NewResourceEvent(flowType, currency, amount, itemType, itemId);
		}
	}

	public static void NewProgressionEvent(GameAnalyticsSDK.GAProgressionStatus progressionStatus, string progression01, string progression02, string progression03, int score) {
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < trackingCoinsLimit) {
			GameAnalyticsSDK.GameAnalytics.NewProgressionEvent(progressionStatus, progression01, progression02, progression03, score);
		}
	}

	public static void NewDesignEvent(string eventName, float eventValue) {
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < trackingCoinsLimit) {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName, eventValue);
		}
	}

	public static void NewDesignEvent(string eventName) {
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < trackingCoinsLimit) {
			GameAnalyticsSDK.GameAnalytics.NewDesignEvent(eventName);
		}
	}

	public static void NewErrorEvent(GameAnalyticsSDK.GAErrorSeverity severity, string message) {
		if (Singleton<GameMain>.Instance.config.playerPrefsKeyCoins < trackingCoinsLimit) {
			GameAnalyticsSDK.GameAnalytics.NewErrorEvent(severity, message);
		}
	}

	/// <summary>
	/// The custom dimensions are set whatever the coin count is.
	/// </summary>
	public static void SetCustomDimension01(string customDimension) {
		GameAnalyticsSDK.GameAnalytics.SetCustomDimension01(customDimension);
	}

	public static void SetCustomDimension02(string customDimension) {
		GameAnalyticsSDK.GameAnalytics.SetCustomDimension02(customDimension);
	}

	public static void SetCustomDimension03(string customDimension) {
		GameAnalyticsSDK.GameAnalytics.SetCustomDimension03(customDimension);
	}
}
