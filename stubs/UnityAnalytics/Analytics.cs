// Stands in for Unity Analytics (namespace UnityEngine.Analytics): CustomEvent records each event
// in Analytics.events for tests to read and prints one line; nothing is sent anywhere.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, TooManyItems, SizeLimitReached, TooManyRequests, InvalidData, UnsupportedPlatform }

    // One recorded CustomEvent: its name and a copy of its parameters.
    public class AnalyticsEventRecord
    {
        public string Name;
        public Dictionary<string, object> Parameters;
        public override string ToString()
        {
            return Name + " {" + string.Join(", ", Parameters.Select(kv => kv.Key + "=" + kv.Value)) + "}";
        }
    }

    public static class Analytics
    {
        // Every event since the start or the last Clear(), oldest first.
        public static readonly List<AnalyticsEventRecord> events = new List<AnalyticsEventRecord>();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var record = new AnalyticsEventRecord
            {
                Name = customEventName,
                Parameters = eventData == null ? new Dictionary<string, object>() : new Dictionary<string, object>(eventData)
            };
            events.Add(record);
            System.Console.WriteLine("Analytics: " + record);
            return AnalyticsResult.Ok;
        }

        public static void Clear() { events.Clear(); }
    }
}
