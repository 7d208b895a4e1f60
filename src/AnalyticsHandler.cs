/*
 * Records game events for analytics. No analytics service is linked in, so each event is written
 * to the log.
 */
using UnityEngine;

public class AnalyticsHandler
{
    public static AnalyticsHandler Instance { get; } = new AnalyticsHandler();

    public void Log(string eventName)
    {
        Debug.Log("[analytics] " + eventName);
    }

    public void Log(string eventName, string parameter, string value)
    {
        Debug.Log($"[analytics] {eventName} {parameter}={value}");
    }

    public void LogLevelStart(int level)
    {
        Log("LevelStart", "LevelNumber", level.ToString());
    }

    public void LogLevelEnd(int level)
    {
        Log("LevelEnd", "LevelNumber", level.ToString());
    }
}
