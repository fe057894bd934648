/*
 * Exercises the pack selector through scripted runs, checking scene changes, world labels, level
 * markers, paths, and which taps start a level; the last test calls ManagerVars directly. Progress
 * is set through the debug field, and the screens supply both the asserted text and the points
 * that later runs tap.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Play on first use, the pack selector, picking a level.</summary>
public class PlaySelectorTests
{
    // Progress through the debug field: world 3 reached (levels 0..4 done), 100 gems; world 3 stays locked until
    // the menu starts again (ManagerVars.checkPackUnlockCorrection), world 1 is open.
    const string progress = "wait 5;press onBtnClickSettings;wait 1;type 3-5-100;press onClickDebug;escape;wait 1;press onClickBtnPlay;wait 3;";

    /// <summary>
    /// Counts level markers in a screen with a regex built from their state text, for example 3-\d+
    /// done.
    /// </summary>
    static int levels(string screen, string what) => Regex.Matches(screen, "level " + what + "\n").Count;

    // The screen point of a level marker, as the screen lists it.
    static string point(string screen, string level) => Regex.Match(screen, @": (\d+ \d+) level " + level + "\n").Groups[1].Value;

    [Fact]
    public void firstPlayLoadsTheTutorialLevelThroughTheDoorAndTheLoadingScene()
    {
        var player = new PlayerRun();
        // One screen every frame for 30 frames after the press, then a final one three seconds
        // later, so the short Loading scene is caught.
        player.run("wait 5;press onClickBtnPlay;wait 0.3;screen" + string.Concat(Enumerable.Repeat(";frames 1;screen", 30)) + ";wait 3;screen");
        var s = player.screens();
        Assert.Contains("scene Menu\ndoor moving", s[0]);
        int loading = s.FindIndex(x => x.StartsWith("scene Loading\ndoor closed"));
        Assert.True(loading > 0);
        Assert.All(s.Take(loading), x => Assert.StartsWith("scene Menu", x));
        // Every screen after the Loading one is already in Game, so Loading shows in exactly one
        // captured frame.
        Assert.All(s.Skip(loading + 1), x => Assert.StartsWith("scene Game", x));
        Assert.Contains("door open", s.Last());
        Assert.Contains("panels PanelHud", s.Last());
        Assert.Contains("buttons onBtnClickPause onBtnClickAccelerate", s.Last());
        Assert.Contains("level 1-0 (", s.Last());
    }

    [Fact]
    public void packSelectorShowsEachWorldStopsAtBothEndsAndOpensTheScores()
    {
        var player = new PlayerRun();
        // Screens: 0 world III after Play, 1 five frames into a Previous move, 2 after two more
        // Previous presses, 3 after ten Next presses, 4 high scores, 5 back on the selector, 6
        // home.
        player.run(progress + "screen;press onClickBtnPrevious;frames 5;screen;wait 2.5;press onClickBtnPrevious;wait 2.5;press onClickBtnPrevious;wait 2.5;screen;"
            + string.Concat(Enumerable.Repeat("press onClickBtnNext;wait 2.5;", 10)) + "screen;press onClickBtnProgression;wait 1;screen;escape;wait 1;screen;escape;wait 2;screen");
        var s = player.screens();
        Assert.Contains("panels UIBack UIPacks\n", s[0]);
        Assert.Contains("label LabelWorld: World III\nlabel LabelStats: 100/167\nlabel LabelGemsTotal: 100\nlabel LabelLockerGems: 132\n", s[0]);
        Assert.Equal(new[] { 5, 1, 18 }, new[] { levels(s[0], @"3-\d+ done"), levels(s[0], "3-5 doable"), levels(s[0], @"3-\d+ todo") });
        Assert.Contains("paths doable 1 done 5 todo 17\n", s[0]);
        Assert.DoesNotContain("SFX_BUTTON_PRESS", s[0]);   // the instant steps to world 3 play no move sound
        Assert.Contains("SFX_BUTTON_PRESS", s[1]);          // the worlds moving
        // World 1 (open, all done), the first press stopped there.
        Assert.Contains("label LabelWorld: World I\nlabel LabelStats: 0/77\nlabel LabelGemsTotal: 100\n", s[2]);
        Assert.DoesNotContain("LabelLockerGems", s[2]);
        Assert.Equal(24, levels(s[2], @"1-\d+ done"));
        Assert.Contains("paths done 23\n", s[2]);
        Assert.DoesNotContain("SFX_BUTTON_PRESS", s[2]);
        // World 10 (locked: the gems it needs), the tenth press stopped there.
        Assert.Contains("label LabelWorld: World X\nlabel LabelStats: 0/168\nlabel LabelGemsTotal: 100\nlabel LabelLockerGems: 960\n", s[3]);
        Assert.Equal(24, levels(s[3], @"10-\d+ todo"));
        Assert.Contains("panels UIBack UIHighScores\n", s[4]);
        // The high scores show each world's collected and total gems; only world 3 holds the 100
        // typed gems.
        Assert.Contains("label LabelGemsWorld1: 0/77\nlabel LabelGemsWorld2: 0/157\nlabel LabelGemsWorld3: 100/167\n", s[4]);
        Assert.Contains("label LabelGemsWorld10: 0/168\n", s[4]);
        Assert.Contains("panels UIBack UIPacks\n", s[5]);
        Assert.Contains("label LabelWorld: World X\n", s[5]);
        Assert.Contains("door open\npanels UIHome", s[6]);
    }

    [Fact]
    public void aTapOnADoneOrDoableLevelOfAnOpenWorldLoadsItOtherTapsPlayTheBackSound()
    {
        var player = new PlayerRun();
        player.run(progress + "screen;press onClickBtnPrevious;wait 2.5;press onClickBtnPrevious;wait 2.5;screen");
        var s = player.screens();
        // Marker points are read in this run so that the next run can tap them: 3-5 and 3-10 of
        // world III, and 1-7 of world I.
        string doable3 = point(s[0], "3-5 doable"), todo3 = point(s[0], "3-10 todo"), done1 = point(s[1], "1-7 done");
        // Started again: the menu opens world 2, world 3 stays locked; Play shows world 1 (no world played yet).
        string o = player.run("wait 5;press onClickBtnPlay;wait 3;press onClickBtnNext;wait 2.5;press onClickBtnNext;wait 2.5;screen;tap " + doable3
            + ";wait 0.2;screen;wait 2.5;tap " + todo3 + ";wait 0.2;screen;press onClickBtnPrevious;wait 2.5;press onClickBtnPrevious;wait 2.5;tap " + done1 + ";wait 5;screen");
        s = player.screens();
        Assert.Contains("label LabelWorld: World III\n", s[0]);
        Assert.Contains("label LabelLockerGems: 132\n", s[0]);
        // Paging between worlds plays no back sound; only the refused taps below do.
        Assert.DoesNotContain("SFX_Back", s[0]);
        // Taps on 3-5 and 3-10 in locked world III leave the selector up and play the back sound
        // instead of loading a level.
        foreach (string x in new[] { s[1], s[2] })
        {
            Assert.Contains("scene Menu\ndoor open\npanels UIBack UIPacks\n", x);
            Assert.Contains("SFX_Back", x);
        }
        Assert.Single(Regex.Matches(o, "menu/launchGame/1/7/"));
        Assert.Single(Regex.Matches(o, "menu/launchGame/"));
        Assert.Contains("scene Game\ndoor open", s[3]);
        Assert.Contains("level 1-7 (", s[3]);
    }

    [Fact]
    public void markersAndLockerFollowTheFurthestLevelAndTheGems()
    {
        Engine.Reset();
        Engine.prefsPath = System.IO.Path.GetTempFileName();
        ManagerVars.maxWorld = 2;
        ManagerVars.maxLevel = 23;
        // The last level of a world done: level 0 of the next world is doable, nothing past it.
        Assert.True(ManagerVars.isDone(23, 2) && ManagerVars.isDone(23, 1) && ManagerVars.isDoable(0, 3));
        Assert.False(ManagerVars.isDone(0, 3) || ManagerVars.isDoable(1, 3) || ManagerVars.isDoable(0, 4));
        ManagerVars.maxLevel = 4;
        // With maxLevel 4 the furthest done level is 2-4, so the first level of the next world is
        // not yet doable.
        Assert.False(ManagerVars.isDoable(0, 3));
        Assert.False(ManagerVars.worldLocked(1));
        // Without a world flag in prefs, world 2 and even world 11, past the last pack, are
        // locked; world 1 is open without one.
        Assert.True(ManagerVars.worldLocked(2) && ManagerVars.worldLocked(11));
        PlayerPrefs.SetInt("world2", 1);
        Assert.False(ManagerVars.worldLocked(2));
        // Gems needed per pack; 132 and 960 are the locker values the selector shows for worlds
        // III and X.
        Assert.Equal(new[] { 0, 38, 132, 960 }, new[] { 1, 2, 3, 10 }.Select(ManagerVars.neededGemsToUnlockPack));
    }
}
