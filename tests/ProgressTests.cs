using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Win a level, next level, end of a pack, and the progress rules of ManagerVars.</summary>
public class ProgressTests
{
    // The PlayerPrefs the player starts with: world W open and played last, level `done` its furthest.
    static PlayerRun at(int world, int done, int gems, params string[] more)
    {
        var player = new PlayerRun();
        File.WriteAllLines(player.prefs, new[] { "maxWorld\tint\t" + world, "maxLevel\tint\t" + done, "world" + world + "\tint\t1",
            "lastWorldPlay\tint\t" + world, "firstUse\tint\t0", "overAllGems\tint\t" + gems }.Concat(more));
        return player;
    }

    // Level markers of the pack selector and the flips to turn (before the robot starts) that win these levels of
    // src/Resources: world 2 level 5 takes 3 of its 6 gems with both flips turned, all 6 with the top one only;
    // level 3, 5 of 6 untouched; level 24, 6 of 7 with two flips turned; world 10 level 24, all 7 with one.
    const string select = "wait 5;press onClickBtnPlay;wait 3;tap ";
    const string level5 = select + "380 540;wait 6;", all6 = "tap 240 481;tap 240 524;wait 15;", three = "tap 240 172;" + all6;
    const string level24 = select + "100 166;wait 6;tap 474 566;tap 190 435;tap 140 435;wait 20;";

    [Fact]
    public void winSavesTheGemsAndShowsTheGoodJobAndAReplayCountsOnlyNewGems()
    {
        // World 2 done to its end, 126 gems: 6 short of world 3 (needs 132).
        var player = at(2, 23, 126);
        player.run(level5 + three + "screen;prefs;press onBtnClickRestartGoodJob;wait 2;" + all6 + "screen");
        var s = player.screens();
        Assert.Contains("panels PanelHud PanelGoodJob\n", s[0]);
        Assert.Contains("label LabelLevel: Level II - 5\n", s[0]);
        Assert.Contains("label LabelGems: Gems 3/6\nNot so good...\n", s[0]);
        Assert.DoesNotContain("label Trophy", s[0]);
        Assert.Contains("buttons onBtnClickPause onBtnClickAccelerate onBtnClickNext onBtnClickRestartGoodJob onBtnClickMenu\n", s[0]);
        // Key (bit 0) and gems 0, 1, 2 (bits 4, 5, 6).
        foreach (string kv in new[] { "pack_2_4=3", "maxScore_pack_2_4=6", "maxScore_datas_2_4=113", "gemsPack2=3", "overAllGems=129", "maxLevel=23" })
            Assert.Contains("\n" + kv + "\n", s[0]);
        Assert.DoesNotContain("world3=", s[0]);
        // The replay takes all 6: 3 are new, which opens world 3 (popup) on this level.
        Assert.Contains("label LabelGems: Gems 6/6\nPerfect!\n", s[1]);
        Assert.Contains("label Trophy: gold trophy\n", s[1]);
        Assert.Contains("label LabelWelcome: World III unlocked!\n", s[1]);
        var prefs = player.prefsFile();
        Assert.Equal(new[] { "6", "1009", "6", "132", "1", "0", "2", "23" }, new[] { prefs["pack_2_4"], prefs["maxScore_datas_2_4"],
            prefs["gemsPack2"], prefs["overAllGems"], prefs["world3"], prefs["firstUse"], prefs["maxWorld"], prefs["maxLevel"] });
    }

    [Fact]
    public void aReplayWithFewerGemsKeepsTheBestScoreAndTheGems()
    {
        // Tutorial 2 (world 1 level 1): its flip turned twice takes both gems and once more leaves; turned once, one gem.
        var player = new PlayerRun();
        player.run("wait 2;press onClickBtnPlay;wait 4;tap 40 435;wait 8;press onBtnClickNext;wait 6;tap 40 435;wait 2;tap 240 435;frames 2;"
            + "tap 240 435;wait 4;tap 240 435;wait 12;screen;press onBtnClickRestartGoodJob;wait 3;tap 40 435;wait 2;tap 240 435;wait 12;screen");
        var s = player.screens();
        Assert.Contains("label LabelGems: Gems 2/2\n", s[0]);
        Assert.Contains("label LabelGems: Gems 1/2\n", s[1]);
        var prefs = player.prefsFile();
        Assert.Equal(new[] { "2", "3", "3" }, new[] { "pack_1_1", "gemsPack1", "overAllGems" }.Select(k => prefs[k]));
    }

    [Fact]
    public void nextRunsTheRobotOnIntoTheNextLevel()
    {
        var player = at(2, 1, 0);
        player.run(select + "287 634;wait 6;tap 340 435;wait 15;screen;press onBtnClickNext;frames 10;screen;wait 5;screen");
        var s = player.screens();
        Assert.Contains("label LabelGems: Gems 5/6\nGood!\n", s[0]);
        Assert.Contains("panels PanelHud\n", s[1]);
        Assert.Contains("level 2-3 (", s[1]);
        Assert.Matches("robot line 4 column \\d\\d direction <", s[1]);   // still on the way in, right of the new level
        Assert.Contains("robot line 4 column 8 direction <", s[2]);   // waits on its start
        Assert.DoesNotContain("UIWelcomeToPack", s[2]);
        Assert.Equal("2", player.prefsFile()["maxLevel"]);
    }

    [Fact]
    public void endOfPackJumpsIntoAnOpenPackOrShowsTheEndPackPanel()
    {
        // World 3 already open: Next pixelates into 3-0, which welcomes.
        var player = at(2, 22, 200, "world3\tint\t1");
        player.run(level24 + "screen;press onBtnClickNext;frames 10;screen;wait 1;screen;wait 1;screen");
        var s = player.screens();
        Assert.Contains("label LabelGems: Gems 6/7\nGood!\n", s[0]);
        Assert.Contains("pixelize ", s[1]);
        Assert.Contains("level 3-0 (", s[2]);
        Assert.DoesNotContain("pixelize", s[3]);
        Assert.Contains("label LabelWelcome: Welcome to world III\n", s[3]);
        Assert.Equal("23", player.prefsFile()["maxLevel"]);

        // World 3 closed, enough gems: opened, without the popup on level 24; then the run-out, the door, the panel,
        // the gems; Continue goes into 3-0.
        player = at(2, 22, 200);
        player.run(level24 + "screen;press onBtnClickNext;wait 4;screen;wait 11;screen;press onBtnClickEndPackContinue;wait 4;screen");
        s = player.screens();
        Assert.DoesNotContain("UIWelcomeToPack", s[0]);
        Assert.Contains("door closed", s[1]);
        Assert.Contains("panels PanelHud UIEndPackPanel\n", s[2]);
        Assert.Contains("label LabelPackUnlock: World III unlocked!\nlabel LabelCongrat: Congratulations!\n", s[2]);
        Assert.Contains("level 3-0 (", s[3]);
        Assert.Contains("label LabelWelcome: Welcome to world III\n", s[3]);
        Assert.Equal("1", player.prefsFile()["world3"]);

        // Not enough gems: "Sorry", and Continue returns to the menu.
        player = at(2, 22, 20);
        player.run(level24 + "press onBtnClickNext;wait 15;screen;press onBtnClickEndPackContinue;wait 4;screen");
        s = player.screens();
        Assert.Contains("label LabelPackUnlock: Not enough gems to open world III\nlabel LabelCongrat: Sorry!\n", s[0]);
        Assert.Contains("scene Menu", s[1]);
        Assert.False(player.prefsFile().ContainsKey("world3"));

        // World 10's last level: Next returns to the menu, the win counted once.
        player = at(10, 22, 2000);
        string o = player.run(select + "100 166;wait 6;tap 381 566;tap 40 435;wait 25;press onBtnClickNext;wait 4;screen");
        Assert.Contains("scene Menu", player.screens()[0]);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(o, "goodJob/win/10/23"));
        Assert.Equal("2", player.prefsFile()["numberOfGoodJob"]);
    }

    // In-process, in the player's Game scene on packs 2 and 3 of corridors (start, key, finish), worlds 3 and 4 open: from
    // level 2-23 Next pixelates into 3-0; after the 24 levels of pack 3 it pixelates into 4-0, where the robot waits again.
    [Fact]
    public void aSecondJumpIntoAnOpenPackPlacesTheRobotOnTheNewStart()
    {
        string resources = Engine.resourcesPath, copy = Directory.CreateTempSubdirectory().FullName;
        foreach (string f in Directory.GetFiles(resources)) File.Copy(f, Path.Combine(copy, Path.GetFileName(f)));
        string pack = string.Join("\n@@@@@@@@\n", Enumerable.Repeat("11111\n11111\n11111\n--------\n$$$$$\n>.K.F\n$$$$$", 24));
        File.WriteAllText(Path.Combine(copy, "pack0002.txt"), pack);
        File.WriteAllText(Path.Combine(copy, "pack0003.txt"), pack);
        try
        {
            Engine.Reset();
            Engine.resourcesPath = copy;
            Engine.prefsPath = Path.GetTempFileName();
            foreach (string k in new[] { "world2", "world3", "world4" }) PlayerPrefs.SetInt(k, 1);
            PlayerPrefs.SetInt("lastWorldPlay", 2);
            ManagerVars.level = 23;
            Engine.RegisterScene("Game", (Action)Delegate.CreateDelegate(typeof(Action), typeof(ButtonMessage).Assembly.GetType("GameScene").GetMethod("Build")));
            Engine.LoadScene("Game");
            for (int n = 0; n < 25; n++)
            {
                for (int i = 0; i < 300 && (i < 60 || GameManager.alive); i++) Engine.Frame();
                Mapp.instance.action(Mapp.instance.spawnObj);
                for (int i = 0; i < 300 && ManagerUI.instance.PanelToDisplay != ManagerUI.enumPanelToDisplayInGame.GoodJob; i++) Engine.Frame();
                for (int i = 0; i < 30; i++) Engine.Frame();
                ManagerUI.instance.onBtnClickNext();
            }
            for (int i = 0; i < 120; i++) Engine.Frame();
            Assert.Equal(new[] { 4, 0 }, new[] { ManagerVars.world, ManagerVars.level });
            Assert.Equal(Mapp.instance.spawnObj.transform.position, Mapp.instance.ball.transform.position);
        }
        finally { Engine.resourcesPath = resources; }
    }

    // In-process: fresh engine and PlayerPrefs, a game (not the demo, not from the menu: no achievements) at world w
    // level l, the furthest at world mw level ml.
    static void inGame(int w, int l, int mw, int ml)
    {
        Engine.Reset();
        Engine.prefsPath = Path.GetTempFileName();
        GameManager.instance = new GameObject("GameManager").AddComponent<GameManager>();
        new GameObject("Tuto").AddComponent<Tuto>();
        ManagerVars.fromMenu = false;
        ManagerVars.unloadAlreadyTook();
        ManagerVars.world = w; ManagerVars.level = l; ManagerVars.maxWorld = mw; ManagerVars.maxLevel = ml;
    }

    [Fact]
    public void highScoreAddsOnlyNewGemsAndGoalBitsAndRaisesTheFurthestLevel()
    {
        inGame(3, 4, 3, 2);
        ManagerVars.checkNewHighScore(2, 5, 1 + 16 + 64);   // key, gems 0 and 2
        Assert.Equal(new[] { 2, 5, 81, 2, 2, 3, 4 }, new[] { ManagerVars.getScore(3, 4), ManagerVars.getMaxScore(3, 4), ManagerVars.getGoalDatas(3, 4),
            ManagerVars.getGems(3), ManagerVars.getOverAllGems(), PlayerPrefs.GetInt("maxWorld"), PlayerPrefs.GetInt("maxLevel") });
        Assert.True(ManagerVars.goalAlreadyTook(0) && ManagerVars.goalAlreadyTook(4) && ManagerVars.goalAlreadyTook(6));
        Assert.False(ManagerVars.goalAlreadyTook(5) || ManagerVars.goalAlreadyTook(3, 3, 0));
        // Preloaded, the level's bits are read whatever level is asked; -1 stored means none taken.
        ManagerVars.preloadAlreadyTook();
        Assert.True(ManagerVars.goalAlreadyTook(3, 1, 6));
        ManagerVars.unloadAlreadyTook();
        PlayerPrefs.SetInt("maxScore_datas_3_4", -1);
        Assert.False(ManagerVars.goalAlreadyTook(0));
        // A later world raises the furthest even at a lower level; nothing counts as taken in the home demo.
        ManagerVars.world = 4; ManagerVars.level = 0;
        ManagerVars.checkNewHighScore(1, 3, 16);
        Assert.Equal(new[] { 4, 0 }, new[] { ManagerVars.maxWorld, ManagerVars.maxLevel });
        GameManager.instance.withinHomePlayer = true;
        Assert.False(ManagerVars.goalAlreadyTook(4));

        // Tutorial (world 1, levels 0..7): nothing counts as taken, and the bits are replaced, not added.
        inGame(1, 2, 1, 5);
        ManagerVars.checkNewHighScore(2, 2, 1 + 16 + 32);
        Assert.False(ManagerVars.goalAlreadyTook(0));
        ManagerVars.checkNewHighScore(2, 2, 1 + 16);
        Assert.Equal(17, ManagerVars.getGoalDatas(1, 2));
    }

    [Fact]
    public void packUnlocksAfterTheLastLevelOfThePackBeforeWithEnoughGems()
    {
        inGame(2, 23, 2, 22);
        ManagerVars.setOverAllGems(500);
        Assert.Equal(-1, ManagerVars.checkPackUnlock());   // level 23 not done yet
        ManagerVars.maxLevel = 23;
        Assert.Equal(3, ManagerVars.checkPackUnlock());
        Assert.False(ManagerVars.worldLocked(3));
        Assert.Equal(-1, ManagerVars.checkPackUnlock());   // already open
        Assert.True(ManagerVars.worldLocked(4));
        // The debug bypass opens every reached pack the gems allow, and names the lowest.
        ManagerVars.maxWorld = 5; ManagerVars.maxLevel = 3;
        ManagerVars.setOverAllGems(250);
        Assert.Equal(2, ManagerVars.checkPackUnlock(true));
        Assert.True(!ManagerVars.worldLocked(2) && !ManagerVars.worldLocked(4) && ManagerVars.worldLocked(5));
        // World 10's last level done: pack 10 is marked finished.
        ManagerVars.maxWorld = 10; ManagerVars.maxLevel = 23;
        ManagerVars.checkPackUnlock();
        Assert.Equal(1, PlayerPrefs.GetInt("world10"));
    }
}
