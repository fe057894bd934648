using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>Playing a level: play, accelerate, pause and leave, from the player on world 7 level 0;
/// then the rules of Ball.hit and Mapp.checkCollision on small levels run by the game in the player's Game scene.</summary>
public class PlayLevelTests : IDisposable
{
    // World 7 level 0 from the pack selector: the start at the top (240,606), a flip under it (240,566), an enemy mid-level.
    const string level70 = "wait 3;press onClickBtnPlay;wait 3;tap 100 634;wait 5;";

    static PlayerRun player(string commands, string prefs = "")
    {
        var p = new PlayerRun();
        File.WriteAllText(p.prefs, "maxWorld\tint\t7\nmaxLevel\tint\t0\nworld7\tint\t1\nlastWorldPlay\tint\t7\nfirstUse\tint\t0\n" + prefs);
        p.run(level70 + commands);
        return p;
    }

    static string robot(string screen) => Regex.Match(screen, "robot .*").Value;

    [Fact]
    public void startFlipAndRobotTapsSteerTheRobotAndTheEnemyRestartsTheLevel()
    {
        var s = player("screen;tap 240 606;wait 3;screen;wait 5;screen;tap 240 566;screen;tap 240 606;wait 2;tap 93 480;wait 0.1;screen;"
            + "tap 240 606;screen").screens();
        Assert.Contains("robot line 8 column 4 direction v", s[0]);
        Assert.Contains("hud gems 0/6", s[0]);
        Assert.Contains("\n$/..\\.G\\$\n$K$$.$$G$\n", s[0]);
        // Launched: down, right along the top, down the right side taking gems (gone from the grid, counted by the HUD).
        Assert.Contains("robot line 2 column 7 direction v", s[1]);
        Assert.Contains("\n$/..\\..\\$\n$K$$.$$.$\n", s[1]);
        Assert.Contains("hud gems 3/6", s[1]);
        // On up the middle into the enemy: the level starts over, the robot waits on the start, the gems are back.
        Assert.Contains("robot line 8 column 4 direction v", s[2]);
        Assert.Contains("hud gems 0/6", s[2]);
        Assert.Contains("\n$/..\\.G\\$\n$K$$.$$G$\n", s[2]);
        // The tapped flip turns; the robot now goes left, down the left side, and a tap on it sends it back up.
        Assert.Contains("\n$/../.G\\$\n", s[3]);
        Assert.Contains("robot line 5 column 1 direction ^", s[4]);
        Assert.Equal(robot(s[4]), robot(s[5]));   // a second tap on the start launches nothing
    }

    static double y(string screen) => double.Parse(Regex.Match(screen, @"robot .* y ([\d.]+)\)").Groups[1].Value);

    [Fact]
    public void accelerateLaunchesAtSpeedAndReleaseSlowsTheRobotButNotInPause()
    {
        var s = player("press onBtnClickPause;wait 0.5;press onBtnClickAccelerate;screen;press onBtnClickUnpause;wait 0.5;"
            + "press onBtnClickAccelerate;wait 0.3;screen;release onBtnClickReleaseAccelerate;wait 0.5;screen;wait 0.5;screen").screens();
        Assert.Contains("robot line 8 column 4 direction v", s[0]);
        Assert.DoesNotContain("SFX_BUTTON_PRESS", s[0]);
        // 0.3 s after the press the robot is 4 or 5 cells on (1 at the normal speed).
        Assert.Contains("robot line 7 column 7 direction v", s[1]);
        Assert.Equal(1.5, y(s[2]) - y(s[3]), 1);   // 3 cells a second once slowed down
    }

    [Fact]
    public void pauseStopsTheRobotUntilResumedRestartRebuildsTheLevelAndMenuLeaves()
    {
        // A saved score of 2: goals 0 and 1 taken before.
        var s = player("tap 240 606;wait 2;press onBtnClickPause;wait 0.5;screen;wait 1;screen;press onBtnClickUnpause;wait 0.5;screen;"
            + "escape;wait 0.5;screen;escape;wait 0.3;screen;pause;wait 0.5;screen;resume;wait 0.5;screen;press onBtnClickRestartPause;wait 1;screen;"
            + "press onBtnClickPause;press onBtnClickMenu" + string.Concat(Enumerable.Repeat(";frames 1;screen", 30)) + ";wait 3;screen",
            "pack_7_0\tint\t2\nmaxScore_datas_7_0\tint\t48\n").screens();
        Assert.Contains("PanelPause", s[0]);
        Assert.Contains("label LabelLevel: Level VII - 1\n", s[0]);
        Assert.Contains("hud gems 4/6", s[0]);
        Assert.Equal(robot(s[0]), robot(s[1]));
        Assert.DoesNotContain("PanelPause", s[2]);
        Assert.NotEqual(robot(s[1]), robot(s[2]));
        Assert.Contains("PanelPause", s[3]);            // Escape pauses,
        Assert.DoesNotContain("PanelPause", s[4]);      // and resumes
        Assert.NotEqual(robot(s[3]), robot(s[4]));
        Assert.Contains("PanelPause", s[5]);            // the app in the background pauses; back in front, it waits for Resume
        Assert.Contains("PanelPause", s[6]);
        Assert.Equal(robot(s[5]), robot(s[6]));
        Assert.DoesNotContain("PanelPause", s[7]);
        Assert.Contains("robot line 8 column 4 direction v", s[7]);
        Assert.Contains("hud gems 2/6", s[7]);
        Assert.Contains("\n$.$$.$$.$\n$\\..\\../F\n", s[7]);   // the gems taken before are gone, the others back
        int loading = s.FindIndex(x => x.StartsWith("scene Loading"));
        Assert.True(loading > 8);
        Assert.All(s.Skip(8).Take(loading - 8), x => Assert.StartsWith("scene Game", x));
        Assert.StartsWith("scene Menu\ndoor open\npanels UIHome", s.Last());
    }

    [Fact]
    public void theGameClockStartsAgainFromZeroAtEachReset()
    {
        Engine.Reset();
        frames(30); Timer.pause(); frames(30); Timer.unpause();   // a second of pause
        Timer.reset(); frames(15);
        Timer.reset(); frames(30);
        Assert.Equal(1f, Timer.getTime(), 3);
    }

    // ---- The rules, in this process ----

    static readonly string resources = Engine.resourcesPath, copy = Directory.CreateTempSubdirectory().FullName;
    static readonly Action build = (Action)Delegate.CreateDelegate(typeof(Action), typeof(ButtonMessage).Assembly.GetType("GameScene").GetMethod("Build"));

    public void Dispose() { Engine.resourcesPath = resources; Engine.frameRate = 30; }

    // The Game scene on world 2 level 1 made of these rows (yellow ground, or the grounds given; the finish on the right
    // edge, as the next level starts on the left), the robot launched from its start.
    static Mapp level(params string[] rows) => level(rows.Select(r => new string('1', r.Length)).ToArray(), rows);

    static Mapp level(string[] grounds, string[] rows)
    {
        Engine.Reset();
        foreach (string f in Directory.GetFiles(resources)) File.Copy(f, Path.Combine(copy, Path.GetFileName(f)), true);
        string lv = string.Join("\n", grounds) + "\n--------\n" + string.Join("\n", rows);
        File.WriteAllText(Path.Combine(copy, "pack0002.txt"), string.Join("\n@@@@@@@@\n", lv, lv, "111\n111\n111\n--------\n$$$\n>.F\n$$$"));
        Engine.resourcesPath = copy;
        Engine.prefsPath = Path.GetTempFileName();
        PlayerPrefs.SetInt("lastWorldPlay", 2);
        ManagerVars.level = 1;
        Engine.RegisterScene("Game", build);
        Engine.LoadScene("Game");
        frames(30);
        Mapp.instance.action(Mapp.instance.spawnObj);
        return Mapp.instance;
    }

    static Mapp corridor(string row) => level(new string('$', row.Length), row, new string('$', row.Length));

    static void frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

    static Ball ball => Mapp.instance.ball.GetComponent<Ball>();

    // The robot's way over n frames: "line,column direction" where it turns or jumps.
    static string way(int n)
    {
        var w = new List<string>();
        Vector3 last = ball.transform.localPosition;
        for (int i = 0; i < n; i++)
        {
            char d = ball.direction;
            Engine.Frame();
            Vector3 p = ball.transform.localPosition - Mapp.center;
            if (ball.direction != d || (p - last).magnitude > 0.5f) w.Add(Mathf.Round(p.y) + "," + Mathf.Round(p.x) + ball.direction);
            last = p;
        }
        return string.Join(" ", w);
    }

    static FlipObject at(int line, int column) => Mapp.instance.map[line, column].GetComponent<FlipObject>();

    [Fact]
    public void wallsPipesClosedDoorsTheStartAndTheShutFinishSendTheRobotBack()
    {
        corridor(">.A.$.F");                    // through the pipe along it, back from the wall, and from the start
        Assert.Equal("1,3< 1,0>", way(100));
        corridor(">.a...F");                    // a pipe across
        Assert.Equal("1,2< 1,0>", way(40));
        corridor(">.X...F");                    // a closed door
        Assert.Equal("1,2< 1,0>", way(40));
        level("$$v$$$$", "$$a$$$$", "$$\\...F", "$$$$$$$");   // down through the pipe along it; a finish without the key
        Assert.Equal("1,2> 1,5< 1,2^", way(100));
    }

    [Fact]
    public void quarterWallsFlipsAutoFlipsAndOneWayTilesTurnTheRobot()
    {
        level("$$$$$$$$$", "$o..b..p$", "$.$$$$$.$", ">/.....iF", "$$$$$$$$$");
        // The flip / up, the quarter wall o right, the auto-flip b down; back from the wall to b, now turned: right;
        // p down, i left, / down, back from the wall, / right, i up, p left.
        Assert.Equal("1,1^ 3,1> 3,4v 2,4^ 3,4> 3,7v 1,7< 1,1v 0,1^ 1,1> 1,7^ 3,7<", way(300));
        // One-way tiles: R lets the robot by its way; U turns it up, and sends it up again when it comes back down.
        level("$$$$$$$$", "$$$$.$$$", "$$$$.$$$", ">.R.U..F", "$$$$$$$$");
        Assert.Equal("1,4^ 3,4v 2,4^", way(100));
    }

    [Fact]
    public void quarterWallsBetweenTwoGroundColoursOrWithNoneAroundStillBuildTheLevel()
    {
        // The p has yellow on its left and blue on its right; the i in the top corner has no ground around it.
        level(new[] { "0011222", "0011222", "1112222", "1112222" }, new[] { "i$$$$$$", "$$.$$$$", ">.p...F", "$$$$$$$" });
        Assert.Equal('p', at(1, 2).type);
        Assert.Null(Mapp.instance.map[3, 0]);   // no colour: no piece, as for a wall
        Assert.StartsWith("1,2v 0,2^ 1,2< 1,0>", way(100));
    }

    [Fact]
    public void aReversalAskedDuringAFlipTurnLeavesLaterTapsOnTheRobotWorking()
    {
        level("$$$$$$$", "$$$.$$$", "$$$.$$$", ">../..F", "$$$$$$$");
        for (int i = 0; i < 60 && !ball.qwIn; i++) frames(1);
        ball.switchDirection(null, 0, true);    // asked of the robot itself (Mapp.action passes no tap here): a flip turn is not reversed
        for (int i = 0; i < 60 && ball.qwIn; i++) frames(1);
        Assert.Equal('^', ball.direction);
        frames(3);
        Mapp.instance.action(ball.gameObject);  // a tap on the robot now reverses it
        Assert.Equal('v', ball.direction);
    }

    [Fact]
    public void gemKeyColourButtonHoleButtonAndTeleportDoTheirWork()
    {
        level("$$$$$$$$$$$$", ">GxXzT$$$$$$", "$$$$$$$$$$$$", "$...T.HK...F", "$$$$$$$$$$$$");
        FlipObject door = at(3, 3), hole = at(1, 6), finish = at(1, 11);
        Assert.False(door.child.activeSelf || finish.child.activeSelf);
        // Over the gem, the red button, through its door (the robot waits while the camera moves on), over the hole
        // button to the teleport, and on from its pair.
        Assert.Equal("1,4>", way(120));
        Assert.Equal(1, GameManager.instance.goalsCaugth);   // the gem, on the HUD
        Assert.True(door.child.activeSelf);                  // the red button opened the red door
        Assert.True(hole.transform.localPosition.z < 0);     // the hole button raised the hole into a bridge
        for (int i = 0; i < 60 && !Ball.levelKeyFound; i++) { Assert.False(finish.child.activeSelf); frames(1); }
        Assert.True(Ball.levelKeyFound);                     // the key taken within 2 s
        Assert.True(finish.child.activeSelf);                // the key opened the finish
        for (int i = 0; i < 90 && !GameManager.instance.passedWinDoorr; i++) frames(1);
        Assert.True(GameManager.instance.passedWinDoorr);   // through the finish within 3 s
        GameManager.instance.onBtnClickAccelerate();        // the robot through the finish: accelerate does nothing
        Assert.DoesNotContain(SoundManager.instance.audioSourceEffects, a => a.isPlaying && a.clip.name == "SFX_BUTTON_PRESS");
    }

    [Fact]
    public void anEnemyEndsTheRunAndRestartsTheLevelEachTime()
    {
        Mapp m = corridor(">.G.E.KF");
        for (int run = 0; run < 2; run++)
        {
            Assert.Equal("1,0>", way(40));      // from just before the enemy back to the start
            Assert.False(GameManager.alive);
            Assert.Equal(0, GameManager.instance.goalsCaugth);
            Assert.Equal(m.spawnObj.transform.position, ball.transform.position);
            Assert.Single(Engine.sceneObjects, o => o.GetComponent<Ball>() != null && o.activeInHierarchy);
            m.action(m.spawnObj);
        }
    }

    [Fact]
    public void anEnemyTurnsAtBothEndsOfItsPathAtTenFramesASecond()
    {
        level("$$$$$$$$", "$E$$$$$$", "$$$$$$$$", ">......F", "$$$$$$$$");
        GameObject body = new GameObject("Enemy");
        body.transform.parent = at(3, 1).transform;
        EnemyScript e = body.AddComponent<EnemyScript>();
        e.XEnd = 2;                 // to the right two cells from its own and back, 0.3 a frame
        Engine.frameRate = 10;
        for (int i = 0; i < 30; i++) { frames(1); Assert.InRange(e.transform.localPosition.x, -0.3f, 2.3f); }
    }

    [Fact]
    public void tapsInThePauseStripAreNotTaps()
    {
        // A tall level with flips up its left side: the camera at its start sees the top ones in the strip.
        level(new[] { "$$$$$$$" }.Concat(Enumerable.Repeat("$\\$$$$$", 20)).Concat(new[] { ">....$F", "$$$$$$$" }).ToArray());
        Vector3 strip = point(at(19, 1)), below = point(at(18, 1));
        Assert.True(strip.y > 0.93f * 800 && below.y < 0.93f * 800);
        tap(strip);
        tap(below);
        Assert.Equal('\\', at(19, 1).type);
        Assert.Equal('/', at(18, 1).type);
    }

    // Where a piece's tap collider shows on the screen.
    static Vector3 point(Component c) => Camera.main.WorldToScreenPoint(c.transform.TransformPoint(c.GetComponent<BoxCollider>().center));

    static void tap(Vector3 p)
    {
        Engine.mousePosition = p;
        Engine.fire1Down = true; Engine.Frame();
        Engine.fire1Up = true; Engine.Frame();
    }
}
