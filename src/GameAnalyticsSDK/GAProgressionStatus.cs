/*
 * Progression outcomes Start, Complete and Fail, with Undefined as zero.
 */
namespace GameAnalyticsSDK
{
    public enum GAProgressionStatus
    {
        Undefined,
        Start,
        Complete,
        Fail,
    }
}
