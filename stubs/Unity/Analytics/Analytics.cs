// Stand-in for Unity (UnityEngine.Analytics): analytics events, accepted and dropped.
using System.Collections.Generic;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            return AnalyticsResult.Ok;
        }
    }

    public enum AnalyticsResult
    {
        Ok
    }
}
