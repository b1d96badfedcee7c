using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One run of the game through the host, with its own prefs and cloud files; the printed lines are kept.</summary>
public sealed class GameRun : IDisposable
{
    public readonly List<string> Lines = new List<string>();
    public readonly string Prefs;

    public GameRun(string prefs = null, string seed = "7")
    {
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_FILE", Prefs);
        Environment.SetEnvironmentVariable("CLOUD_FILE", Prefs + ".cloud");
        Environment.SetEnvironmentVariable("RANDOM_SEED", seed);
        GameHost.Output = Lines.Add;
        GameHost.Start();
    }

    /// <summary>Runs the commands and returns what they printed.</summary>
    public List<string> Do(params string[] commands)
    {
        int from = Lines.Count;
        foreach (var c in commands) GameHost.Run(c);
        return Lines.Skip(from).ToList();
    }

    public string Text(string path)
    {
        return Do("texts").Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2)).FirstOrDefault();
    }

    /// <summary>A started game, loaded to the lobby.</summary>
    public static GameRun Lobby(string prefs = null)
    {
        var run = new GameRun(prefs);
        run.Do("wait 15");
        return run;
    }

    public void Dispose()
    {
        GameHost.Stop();
        Assert.DoesNotContain(Lines, l => l.StartsWith("error:") || l.Contains("Exception"));
    }
}
