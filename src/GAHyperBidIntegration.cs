/*
 * Component with a static impression-listener entry point whose callback is never called.
 */
using System;
using UnityEngine;

public class GAHyperBidIntegration : MonoBehaviour {

    public static void ListenForImpressions(Action<string> callback) {
    }
}
