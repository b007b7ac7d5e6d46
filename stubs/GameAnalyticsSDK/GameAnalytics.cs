// Stand-in for the GameAnalytics SDK: each event prints one line with its values.
using System;

namespace GameAnalyticsSDK
{
	/// <summary>
	/// Writes each analytics call to the console as one line. Unlike the GameAnalytics SDK, this
	/// stub never sends events to the service.
	/// </summary>
	public enum GAResourceFlowType { Source, Sink }
	public enum GAProgressionStatus { Complete }

	/// <summary>Events are printed, not sent.</summary>
	public static class GameAnalytics
	{
		public static void Initialize()
		{
			Console.WriteLine("[analytics] GameAnalytics initialized");
		}

		public static void NewDesignEvent(string eventName)
		{
			Console.WriteLine("[analytics] NewDesignEvent " + eventName);
		}

		public static void NewDesignEvent(string eventName, float eventValue)
		{
			Console.WriteLine($"[analytics] NewDesignEvent {eventName} {eventValue}");
		}

		public static void NewResourceEvent(GAResourceFlowType flowType, string currency, float amount, string itemType, string itemId)
		{
			Console.WriteLine($"[analytics] NewResourceEvent {flowType} {currency} {amount} {itemType} {itemId}");
		}

		public static void NewProgressionEvent(GAProgressionStatus progressionStatus, string progression01, int score)
		{
			Console.WriteLine($"[analytics] NewProgressionEvent {progressionStatus} {progression01} {score}");
		}

		public static void NewBusinessEventGooglePlay(string currency, int amount, string itemType, string itemId, string cartType, string receipt, string signature)
		{
			Console.WriteLine($"[analytics] NewBusinessEventGooglePlay {currency} {amount} {itemType} {itemId} {cartType} receipt:{receipt} signature:{signature}");
		}
	}
}
