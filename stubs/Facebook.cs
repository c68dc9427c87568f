// Stand-in for the Facebook SDK's app events: records each logged event as one line.
using System.Collections.Generic;
using System.Globalization;

namespace Facebook.Unity
{
	public static class AppEventName
	{
		public const string SpentCredits = "fb_mobile_spent_credits";
	}

	public static class FB
	{
		public static readonly List<string> events = new List<string>();

		public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
		{
			Record(parameters, "purchase", logPurchase.ToString(CultureInfo.InvariantCulture), currency);
		}

		public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
		{
			Record(parameters, logEvent, valueToSum.HasValue ? valueToSum.Value.ToString(CultureInfo.InvariantCulture) : null);
		}

		/// <summary>
		/// Unlike the SDK, which sends events to Facebook, this stub only adds a line to events and
		/// writes it to the Unity log.
		/// </summary>
		private static void Record(Dictionary<string, object> parameters, params string[] head)
		{
			List<string> parts = new List<string>();
			foreach (string part in head)
			{
				if (part != null)
				{
					parts.Add(part);
				}
			}
			if (parameters != null)
			{
				foreach (KeyValuePair<string, object> parameter in parameters)
				{
					parts.Add(parameter.Key + "=" + System.Convert.ToString(parameter.Value, CultureInfo.InvariantCulture));
				}
			}
			string line = string.Join(" ", parts);
			events.Add(line);
			UnityEngine.Debug.Log("Facebook " + line);
		}
	}
}
