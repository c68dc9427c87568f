// Stand-in for the Tune SDK (the attribution service): records the session, package name and events.
using System.Collections.Generic;

namespace TuneSDK
{
	public static class Tune
	{
		public static readonly List<TuneEvent> events = new List<TuneEvent>();
		public static int sessions;
		public static string packageName;
		public static bool initialized;

		public static void Init(string advertiserId, string conversionKey)
		{
			initialized = true;
			UnityEngine.Debug.Log("Tune init " + advertiserId);
		}

		public static void MeasureSession()
		{
			sessions++;
			UnityEngine.Debug.Log("Tune session " + sessions);
		}

		public static void SetPackageName(string name)
		{
			packageName = name;
			UnityEngine.Debug.Log("Tune package " + name);
		}

		/// <summary>
		/// MeasureEvent only keeps the event in this list and logs its name, where the Tune SDK
		/// sends it to the Tune service.
		/// </summary>
		public static void MeasureEvent(TuneEvent tuneEvent)
		{
			events.Add(tuneEvent);
			UnityEngine.Debug.Log("Tune event " + tuneEvent.name);
		}
	}

	public class TuneEvent
	{
		public string name;
		public TuneItem[] eventItems;
		public string receipt;
		public string receiptSignature;
		public double? revenue;
		public string currencyCode;
		public int? quantity;
		public string contentType;

		public TuneEvent(string name)
		{
			this.name = name;
		}
	}

	public class TuneItem
	{
		public string name;
		public double? unitPrice;
		public int? quantity;
		public double? revenue;

		public TuneItem(string name)
		{
			this.name = name;
		}
	}
}
