using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Each wrapper sends one Facebook app event with a single custom parameter.
/// </summary>
public class HelperFacebookTracking : Singleton<HelperFacebookTracking> {
	// Log a purchase with priceAmount being a float value, priceCurrency being an ISO currency code string
	// and packageName being an string with the package name or identifier
	public void LogPurchase(float priceAmount, string priceCurrency, string packageName) {
		var parameters = new Dictionary<string, object>();
		parameters["tanoojump_packagename"] = packageName;
		FB.LogPurchase(priceAmount, priceCurrency, parameters);
	}

	// Log spending game "credits" with a int value for the amount of in-game currency spent and the string name of the in-game item purchased
	public void LogSpentCredits(int numGold, string storeItem) {
		var parameters = new Dictionary<string, object>();
		parameters["tanoojump_purchased_item"] = storeItem;
		// numGold is passed as the event's value.
		FB.LogAppEvent(AppEventName.SpentCredits, numGold, parameters);
	}
}
