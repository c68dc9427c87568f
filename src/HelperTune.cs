using UnityEngine;
using TuneSDK;

public class HelperTune : MonoBehaviour {

	public static string appID = "<APP_ID>";
	public static string advertiserID = "<ADVERTISER_ID>";
	public static string convertionKey = "<CONVERSION_KEY>";
	public static string packageName = "com.example.tanoojump";

	/// <summary>
	/// Init runs before any Measure call below, since they rely on the advertiser and key set here.
	/// </summary>
	void Awake()
	{
		// Init the Tune Plugin
		TuneSDK.Tune.Init(advertiserID, convertionKey);
		
		// Mesure the session startup
		try{
			// A failure here is only logged, so the package name is still set and LOGIN still
			// sent.
			TuneSDK.Tune.MeasureSession();
		}catch{
			UnityEngine.Debug.LogError("HelperTune MesureSession()");
		}

		
		// Set package name
		TuneSDK.Tune.SetPackageName(packageName);
		
		// Send an event
		TuneEvent customEvent = new TuneEvent("LOGIN");
		
		try{
			Tune.MeasureEvent(customEvent);
		}catch{
			UnityEngine.Debug.LogError("HelperTune Awake::MesureEvent()");
		}
	}

	/// <summary>
	/// pauseStatus is false when the app returns to the foreground, so a new session is measured
	/// only on resume.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		// Send a session event if in-app is brought from background
		// This is to get an updated view of other install sources if your app
		// is already installed
		if (!pauseStatus)
		{
			try{
				TuneSDK.Tune.MeasureSession();
			}catch{
				UnityEngine.Debug.LogError("HelperTune OnApplicationPause::MesureSession()");
			}
		}
	}
	
	// Track an event
	public static void CompletePurchaseEvent(int price, string currencyCodeISO, string productID, string receipt, string signature)
	{

		// Create the event items
		// eventItems is an array so we can track multiple items, for example from a shopping cart
		TuneItem[] eventItems = new TuneItem[1];
		
		// Create a TuneItem
		TuneItem tuneItem = new TuneItem(productID);
		// price is in hundredths; the double cast keeps the fraction, e.g. 499 gives 4.99 where
		// integer division would give 4.
		tuneItem.unitPrice = (double)price / 100;
		tuneItem.quantity = 1;
		
		// Calculate revenue from Unit Price and Quantity if both properties have values
		tuneItem.revenue = tuneItem.unitPrice * tuneItem.quantity;
		
		eventItems[0] = tuneItem;

		// Create a TuneEvent and add eventItems to it
		TuneEvent eventWithItems = new TuneEvent("PURCHASE");
		eventWithItems.eventItems = eventItems;
		eventWithItems.receipt = receipt; // iOS only
		eventWithItems.receiptSignature = signature; // Android only
		// With quantity fixed at 1, the event revenue equals the single item's revenue.
		eventWithItems.revenue = (double)price / 100;
		eventWithItems.currencyCode = currencyCodeISO;
		
		// Send the TuneEvent into the MAT/AR pipeline
		try{
			Tune.MeasureEvent(eventWithItems);
		}catch{
			UnityEngine.Debug.LogError("HelperTune CompletePurchaseEvent::MesureEvent()");
		}
	}

	public static void OpenShop()
	{
		TuneEvent eventOpenShop = new TuneEvent("OPEN_SHOP");
		try{
			Tune.MeasureEvent(eventOpenShop);
		}catch{
			UnityEngine.Debug.LogError("HelperTune OpenShop::MesureEvent()");
		}
	}

	public static void SpentCredits(int quantity, string type)
	{
		TuneEvent eventSpentCredits = new TuneEvent("SPENT_CREDITS");

		eventSpentCredits.quantity = quantity;
		eventSpentCredits.contentType = type;
		try{
			Tune.MeasureEvent(eventSpentCredits);
		}catch{
			UnityEngine.Debug.LogError("HelperTune SpentCredits::MesureEvent()");
		}
	}
}
