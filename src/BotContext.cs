/*
 * Records whether this process runs under the bot bridge and which profile directory it was given.
 */
using System;
using QAHive.Unity;

public static class BotContext
{
    public static bool IsBotRun { get; private set; }
    public static string ProfileDir { get; private set; }

    public static void Detect()
    {
        // An unset or empty pipe variable counts as not a bot run; both values stay at their
        // defaults until Detect is called.
        IsBotRun   = !string.IsNullOrEmpty(Environment.GetEnvironmentVariable(BotBridge.PipeEnvVariable));
        ProfileDir = Environment.GetEnvironmentVariable("QAHIVE_PROFILE_DIR");
    }
}
