/*
 * Static impression-listener entry point taking a two-string callback, which it never calls.
 */
using System;

public class GAAequusIntegration {

    public static void ListenForImpressions (Action<string, string> callback) {
    }
}
