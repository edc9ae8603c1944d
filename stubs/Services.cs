// Stand-ins for the services that the game talks to and that are not on this machine: the phone's
// native ad layer, the ad network behind the rewarded videos, the analytics backend and the remote
// config server. Each logs what it is asked; none of them decides a purchase.
using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The phone's native ad layer. It matches the command codes by value: a video (6 or 12) or an
/// interstitial (7) is shown and watched to the end at once, and the layer reports it closed (8 or
/// 9) to the object that asked, as a native message to the engine would.
/// </summary>
public static class NativeAdLayer
{
    public static void SendCommand(int command, string callbackObjectName)
    {
        Debug.Log("[native] command " + command);
        int closedCommand = command == 6 || command == 12 ? 8 : command == 7 ? 9 : 0;
        if (closedCommand != 0) GameObject.Find(callbackObjectName).SendMessage("OnNativeMessage", closedCommand.ToString());
    }
}

/// <summary>The ad network's rewarded videos: one is always ready.</summary>
public class AdNetwork
{
    public bool HasRewardedVideo(string adUnitId) => true;
}

/// <summary>The analytics backend: each event goes to the log.</summary>
public static class AnalyticsBackend
{
    public static void LogEvent(string eventName, string parameters) => Debug.Log("[analytics] " + eventName + " " + parameters);
}

/// <summary>
/// The remote config server: serves the encrypted string stored for a key, from the file KEY.txt in
/// the folder that REMOTE_CONFIG_DIR names, else the RemoteConfig folder beside the program; nothing
/// when there is no such file.
/// </summary>
public static class RemoteConfigServer
{
    public static string folder = Environment.GetEnvironmentVariable("REMOTE_CONFIG_DIR") ?? Path.Combine(AppContext.BaseDirectory, "RemoteConfig");

    public static string Fetch(string key)
    {
        string path = Path.Combine(folder, key + ".txt");
        return File.Exists(path) ? File.ReadAllText(path).Trim() : null;
    }
}
