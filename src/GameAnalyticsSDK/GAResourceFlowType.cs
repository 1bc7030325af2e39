/*
 * Marks a resource flow as Source or Sink; Undefined is zero.
 */
namespace GameAnalyticsSDK
{
    public enum GAResourceFlowType
    {
        Undefined,
        Source,
        Sink
    }
}
