/*
 * Ad failure reasons; Undefined takes the zero default value.
 */
namespace GameAnalyticsSDK
{
    public enum GAAdError
    {
        Undefined,
        Unknown,
        Offline,
        NoFill,
        InternalError,
        InvalidRequest,
        UnableToPrecache
    }
}
