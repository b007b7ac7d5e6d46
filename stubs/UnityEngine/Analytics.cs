// Stand-in for Unity Analytics (UnityEngine.Analytics): each custom event prints one line with its values.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok, TooManyItems }

	/// <summary>Events are printed, not sent.</summary>
	public static class Analytics
	{
		/// <summary>As Unity does, refuses an event with more than 10 parameters.</summary>
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			if (eventData != null && eventData.Count > 10)
				return AnalyticsResult.TooManyItems;
			Console.WriteLine("[analytics] CustomEvent " + customEventName + (eventData == null ? "" : string.Concat(eventData.Select(kv => " " + kv.Key + ":" + kv.Value))));
			return AnalyticsResult.Ok;
		}
	}
}
