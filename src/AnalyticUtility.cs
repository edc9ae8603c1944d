/*
 * Passes the game's events to AnalyticsBackend.LogEvent, turning each call's arguments into one
 * name and one text value.
 */
using DalraVo.TransportLayer;

/// <summary>
/// Hands the game's events to the analytics backend.
/// </summary>
public static class AnalyticUtility
{
    public static void SendEvent(string eventName, AnalyticPlatform[] platforms)
    {
        // GameManager passes a one-element array of the default value, which joins to Default.
        AnalyticsBackend.LogEvent(eventName, string.Join(",", platforms));
    }

    public static void LogUI_ButtonEvent(string panelName, string buttonName)
    {
        AnalyticsBackend.LogEvent("UI_Button", panelName + "_" + buttonName);
    }

    public static void LogGD_PlayerEvent(string eventName, string value)
    {
        AnalyticsBackend.LogEvent("GD_Player", eventName + "_" + value);
    }
}
