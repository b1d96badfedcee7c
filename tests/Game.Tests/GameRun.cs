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

    /// <summary>The n-th (from 1) text shown at that path, or null.</summary>
    public string Text(string path, int n = 1)
    {
        return Do("texts").Where(l => l.StartsWith(path + ": ")).Select(l => l.Substring(path.Length + 2)).Skip(n - 1).FirstOrDefault();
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

public static class Play
{
    /// <summary>A profile whose tutorials are done, so play starts at once.</summary>
    public static string TutorialDone()
    {
        string path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        File.WriteAllText(path, "{\"TUTORIAL_BATTLE\":1,\"TUTORIAL_INVEN\":1,\"TUTORIAL_COMBINE\":1,\"TUTORIAL_SHOP\":1,\"TUTORIAL_OPTION\":1}");
        return path;
    }

    /// <summary>Presses on the field at a world point and releases there: aim and throw.</summary>
    public static void ThrowAt(this GameRun run, UnityEngine.Vector3 world)
    {
        var s = UnityEngine.Camera.main.WorldToScreenPoint(world);
        run.Do($"down {s.x} {s.y}", $"up {s.x} {s.y}");
    }

    /// <summary>Starts the selected mode's round from the lobby and waits out the ready count.</summary>
    public static void StartRound(this GameRun run)
    {
        run.Do("press UI_GameStartMenu.Btn_SelectMode", "press ModePanel.Button_GameStart", "wait 7");
    }

    /// <summary>Throws at the monsters until the round ends or the time given runs out.</summary>
    public static void Hunt(this GameRun run, float seconds)
    {
        for (float t = 0; t < seconds && GameManager.IsPlaying; t += 0.5f)
        {
            if (BMR.Instance.throw_Ready && MonsterList.Count > 0)
                run.ThrowAt(MonsterList.LiveMonsterList[0].transform.position);
            run.Do("wait 0.5");
        }
    }
}

public static class DevConsole
{
    /// <summary>Types codes into the developer console, as a player would: "add gold 500".</summary>
    public static void Type(this GameRun run, params string[] codes)
    {
        run.Do("press Dev_Editor.BTN_ViewDevMenu");
        foreach (var code in codes) run.Do("set Input_Console_CodeField " + code, "wait 0.1");
        run.Do("press Dev_Editor.BTN_ViewDevMenu", "press Dev_Editor.BTN_ViewDevMenu", "wait 0.1");
    }
}

public static class Inventory
{
    /// <summary>Clicks the inventory cell that holds the weapon with this instance number.</summary>
    public static void Pick(this GameRun run, int iNumber)
    {
        var slots = UnityEngine.Engine.Objects.Where(g => g.activeInHierarchy && g.name == "InvenSlot").ToList();
        int n = slots.FindIndex(g => (int)g.GetComponent<SCV_InvenSlot>().data.INumber == iNumber) + 1;
        Assert.True(n > 0, "no cell holds weapon " + iNumber);
        run.Do("click InvenSlot " + n, "wait 0.1");
    }

    public static BMR_RawData Weapon(int id) { return DataManager.User_BMRList.bmrs.First(b => (int)b.ID == id); }
}

public static class Profile
{
    /// <summary>Marks the tutorials done in the running game's prefs, so the next start shows none.</summary>
    public static void SkipTutorials()
    {
        foreach (var key in new[] { "TUTORIAL_BATTLE", "TUTORIAL_INVEN", "TUTORIAL_COMBINE", "TUTORIAL_SHOP", "TUTORIAL_OPTION" })
            UnityEngine.PlayerPrefs.SetInt(key, 1);
    }
}
