// Stand-in for the GameAnalytics SDK: records each event as one line and logs it.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace GameAnalyticsSDK
{
	public enum GAResourceFlowType
	{
		Undefined,
		Source,
		Sink
	}

	public enum GAProgressionStatus
	{
		Undefined,
		Start,
		Complete,
		Fail
	}

	public enum GAErrorSeverity
	{
		Undefined,
		Debug,
		Info,
		Warning,
		Error,
		Critical
	}

	public static class GameAnalytics
	{
		public static readonly List<string> events = new List<string>();

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Record("business", currency, amount, itemType, itemId, cartType, receipt, signature);
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Record("resource", flowType, currency, amount, itemType, itemId);
		}

		public static void NewProgressionEvent(GAProgressionStatus status, string progression01, string progression02, string progression03, int score)
		{
			Record("progression", status, progression01, progression02, progression03, score);
		}

		public static void NewDesignEvent(string eventName)
		{
			Record("design", eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Record("design", eventName, eventValue);
		}

		public static void NewErrorEvent(GAErrorSeverity severity, string message)
		{
			Record("error", severity, message);
		}

		/// <summary>
		/// Unlike the SDK, where a dimension is a value attached to later events, this stub records
		/// it as an event line of its own.
		/// </summary>
		public static void SetCustomDimension01(string customDimension)
		{
			Record("dimension01", customDimension);
		}

		public static void SetCustomDimension02(string customDimension)
		{
			Record("dimension02", customDimension);
		}

		public static void SetCustomDimension03(string customDimension)
		{
			Record("dimension03", customDimension);
		}

		/// <summary>
		/// Unlike the SDK, nothing is sent to GameAnalytics; the line is only kept in events and
		/// logged.
		/// </summary>
		private static void Record(params object[] parts)
		{
			string line = string.Join(" ", Array.ConvertAll(parts, part => Convert.ToString(part, CultureInfo.InvariantCulture)));
			events.Add(line);
			UnityEngine.Debug.Log("GameAnalytics " + line);
		}
	}
}
