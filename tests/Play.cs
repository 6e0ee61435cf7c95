using System;
using System.IO;
using System.Linq;
using UnityEngine;

// The engine state is static, as in Unity: one game at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Drives the game through host/ as a player would, each test on a save file of its own.
/// </summary>
static class Play
{
    public const string ShootUp = "touch 360 1000";

    public static string NewSave(params string[] entries)
    {
        string path = Path.Combine(Path.GetTempPath(), "bubble-" + Guid.NewGuid().ToString("N") + ".prefs");
        File.WriteAllLines(path, entries);
        return path;
    }

    public static void Start(string save = null, string carrier = "CM")
    {
        Debug.output = null;
        GameHost.Start(save ?? NewSave(), 0, carrier);
        Run("wait 0.5");
    }

    public static string Run(params string[] lines)
    {
        return string.Join("\n", lines.Select(GameHost.Run).Where(s => s.Length > 0));
    }

    /// <summary>Past the start screen, onto the map.</summary>
    public static void Home(string save = null, string carrier = "CM")
    {
        Start(save, carrier);
        Run("call StartSceneManager.OnStartBtnClick", "wait 0.3");
    }

    /// <summary>Saved entries unlocking every level up to big-small.</summary>
    public static string[] Unlocked(int big, int small)
    {
        return Enumerable.Range(0, (big - 1) * 10 + small).Select(i => string.Format("level_unlocke_{0}_{1}=1", i / 10 + 1, i % 10 + 1)).ToArray();
    }

    /// <summary>Opens big-small from the map and plays until the ready-go is over.</summary>
    public static void Level(int big, int small, params string[] save)
    {
        Home(NewSave(Unlocked(big, small).Concat(save).ToArray()));
        Run("click Chapter" + big + "/Level" + small + "/LevelButton", "click PlayLevel/PlayButton", "wait 3");
    }

    public static string Grid() { return Run("grid"); }

    public static Bubble Find(Func<Bubble, bool> match)
    {
        for (int row = 0; row < 20; row++)
            for (int col = 0; col < 12; col++)
            {
                Bubble bubble = GridManager.Instance().GetBubbleByRowCol(new RowCol(row, col));
                if (bubble != null && match(bubble)) return bubble;
            }
        return null;
    }
}
