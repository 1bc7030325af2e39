// Stand-in for the GameAnalytics SDK, an analytics service that is not rebuilt: each design event is one log line.
using System.Globalization;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public class GameAnalytics : MonoBehaviour
    {
        public static void Initialize() { }
        public static void NewDesignEvent(string eventName) => Debug.Log($"[GameAnalytics] {eventName}");
        public static void NewDesignEvent(string eventName, float eventValue) =>
            Debug.Log($"[GameAnalytics] {eventName} {eventValue.ToString(CultureInfo.InvariantCulture)}");
    }
}

namespace GameAnalyticsSDK.Events
{
    public class GA_SpecialEvents : MonoBehaviour { }
}
