/*
 * Static impression-listener entry point taking a string callback, which it never calls.
 */
using System;

public class GAMopubIntegration {

    public static void ListenForImpressions(Action<string> callback) {
    }
}
