// Stand-ins for the GameAnalytics SDK and Google Analytics (analytics services, not rebuilt): they
// print each event and keep it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameAnalyticsSDK
{
    public static class GameAnalytics
    {
        public static readonly List<string> events = new List<string>();

        public static void NewDesignEvent(string eventName) { NewDesignEvent(eventName, 0f); }

        public static void NewDesignEvent(string eventName, float eventValue)
        {
            Debug.Log("GameAnalytics design event " + eventName + " " + eventValue);
            events.Add(eventName);
        }
    }
}

/// <summary>The Google Analytics component on the GTFS object.</summary>
public class GoogleAnalyticsV3 : MonoBehaviour
{
    public readonly List<string> events = new List<string>();

    public void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log("Google Analytics event " + category + "/" + action + "/" + label + "/" + value);
        events.Add(category + "/" + action + "/" + label);
    }
}
