using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A game started in the example host, as a player starts it, with a PlayerPrefs file of its own;
/// the log holds what the game and the stand-ins write.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly StringWriter log = new StringWriter();
    protected Host host;

    protected GameTest()
    {
        PlayerPrefs.filePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".json");
        Console.SetOut(log);
        host = new Host(log);
    }

    protected GameManager Game => GameManager.Instance;
    protected string Screen => host.ScreenText();

    protected void Run(params string[] commands)
    {
        foreach (string command in commands) host.Execute(command);
    }

    /// <summary>Quits and starts the game again, with the same PlayerPrefs.</summary>
    protected void Restart()
    {
        host = new Host(log);
    }

    protected T Get<T>(string path) => host.Find(path).GetComponent<T>();

    protected bool IsActive(string path)
    {
        try
        {
            return host.Find(path) != null;
        }
        catch (ArgumentException)
        {
            return false;
        }
    }

    /// <summary>Plays a round of the mode from the main menu to its result screen.</summary>
    protected void PlayRound(string modeButton)
    {
        Run("tap playButton", "tap " + modeButton);
        FinishRound();
    }

    protected void FinishRound()
    {
        Host.Wait(Game.roundTimer + 4f);
    }

    public void Dispose()
    {
        File.Delete(PlayerPrefs.filePath);
    }
}
