// Stands in for UnityEngine.Analytics.Analytics: prints each event (plain stand-in, engine).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public static class Analytics
	{
		public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			Console.WriteLine("[Analytics] " + customEventName + (eventData == null ? "" : " " + string.Join(" ", eventData.Select(p => p.Key + "=" + p.Value))));
		}
	}
}
