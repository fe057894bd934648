using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>The games service (achievements), cloud save, ads, links and the good-job prompts against the plug-in stand-ins.</summary>
public class ServicesTests
{
    // From a new PlayerPrefs file Play opens tutorial 1 (world 1 level 0): a tap on the start at 40,435 wins it.
    const string tuto1 = "wait 2;press onClickBtnPlay;wait 4;tap 40 435;wait 8;";

    static PlayerRun withPrefs(params (string key, int value)[] prefs)
    {
        var p = new PlayerRun();
        File.WriteAllLines(p.prefs, prefs.Select(k => k.key + "\tint\t" + k.value));
        return p;
    }

    [Fact]
    public void achievementsSignInThenCountTheFlipsAndShowFromMenuAndPrompt()
    {
        var player = withPrefs(("ACH-flipChange", 99), ("numberOfGoodJob", 13), ("numberOfLaunch", 30));
        // The first home screen asked to sign in; pressed before the answer, the button asks again.
        string o = player.run("frames 1;screen;press onClickBtnGameCenter;screen;press onClickBtnGameCenter;" + tuto1
            + "press onBtnClickNext;wait 6;tap 40 435;wait 2;tap 240 435;wait 10;screen;press onClickBtnGoToAchievementsYes;screen");
        var s = player.screens();
        Assert.Contains("faded IconGameCenterAndroid 0.5\n", s[0]);
        Assert.Equal(2, o.Split("PluginScript.GPGSLogin").Length - 1);
        Assert.EndsWith("PluginScript.GPGSLogin\nPluginScript.track GPGSConnected", s[0]);
        Assert.Contains("faded \n", s[1]);   // signed in: full alpha
        Assert.Contains("PluginScript.showAchievements (none)", s[1]);
        // The flip of tutorial 2 is the 100th: achievement 0, and one step to each flip goal; the 15th good job offers
        // the achievements.
        Assert.Contains("panels PanelHud PanelGoodJob UIPopUpAch\n", s[2]);
        Assert.Contains("PluginScript.showAchievements achievement0 unlocked steps=1, achievement1 steps=1, achievement2 steps=1,", s[2]);
        Assert.Contains("panels PanelHud PanelGoodJob\n", s[3]);
        Assert.Equal(new[] { "100", "4" }, new[] { "ACH-flipChange", "numberOfShowAchievements" }.Select(k => player.prefsFile()[k]));
    }

    [Fact]
    public void winWritesTheCloudRecordThatAnotherPrefsFileMergesAfterSignIn()
    {
        var first = new PlayerRun();
        first.run(tuto1);
        string record = File.ReadAllText(first.prefs + ".cloud");
        Assert.Equal(485, record.Split(';').Length);
        Assert.StartsWith("1;17;0;0;", record);   // level 1-0: max 1 gem, key and gem 0
        // Elsewhere: level 1-1 won, 5 flips.
        var other = withPrefs(("pack_1_1", 1), ("maxScore_pack_1_1", 2), ("maxScore_datas_1_1", 17), ("ACH-flipChange", 5));
        File.WriteAllText(other.prefs + ".cloud", record);
        string o = other.run("wait 1");
        Assert.Contains("PluginScript.track CloudMergeDifference", o);
        var prefs = other.prefsFile();
        Assert.Equal(new[] { "1", "1", "17", "17", "2", "2", "1", "1", "0", "5" }, new[] { "pack_1_0", "pack_1_1", "maxScore_datas_1_0",
            "maxScore_datas_1_1", "gemsPack1", "overAllGems", "maxWorld", "maxLevel", "firstUse", "ACH-flipChange" }.Select(k => prefs[k]));
        string merged = File.ReadAllText(other.prefs + ".cloud");
        Assert.StartsWith("1;17;2;17;0;", merged);
        Assert.EndsWith(";5;0;0;0;", merged);
    }

    [Fact]
    public void adSlotsFollowThePanels()
    {
        var player = withPrefs(("maxWorld", 1), ("maxLevel", 7), ("firstUse", 0));
        string menu = "wait 3;screen;press onBtnClickSettings;wait 1;screen;escape;wait 1;escape;wait 1;screen;press onClickBtnQuitNo;wait 1;screen;"
            + "press onClickBtnPlay;wait 3;screen;";
        player.run(menu);
        string level = Regex.Match(player.screens()[4], @": (\d+ \d+) level 1-0 done\n").Groups[1].Value;
        player.run(menu + "tap " + level + ";frames 1;screen;wait 5;screen;press onBtnClickPause;wait 1;screen;press onBtnClickUnpause;frames 10;screen;"
            + "wait 1;screen;press onBtnClickPause;wait 1;press onBtnClickUnpause;frames 5;press onBtnClickPause;wait 1;screen;press onBtnClickUnpause;"
            + "tap 40 435;wait 8;screen;press onBtnClickMenu;frames 1;screen");
        var ads = player.screens().Select(x => Regex.Match(x, "\nads (.*)\n").Groups[1].Value).ToArray();
        // Home, settings (0), quit (1), home, the worlds (0), a level picked, the HUD (0), pause (1), back on the HUD (none
        // for 0.5 s, then 0), paused within the 0.5 s (the HUD's 0 cancelled), good job (1), leaving to the menu.
        Assert.Equal(new[] { "", "0", "1", "", "0", "", "0", "1", "", "0", "1", "1", "" }, ads);
    }

    [Fact]
    public void thirtyFifthGoodJobOffersToShareAndAppOfTheDayIsReached()
    {
        var player = withPrefs(("numberOfGoodJob", 34));
        string o = player.run(tuto1 + "screen;press onClickBtnShareYes;screen;press OnAppOfTheDay");
        var s = player.screens();
        Assert.Contains("panels PanelHud PanelGoodJob UIPopUpShare\n", s[0]);
        Assert.Matches("PluginScript.share text=Guide the robot .* title=Share Robot Maze url=http://m.games.example/SpaceMaze/", s[0]);
        Assert.Contains("panels PanelHud PanelGoodJob\n", s[1]);
        Assert.EndsWith("AppOfTheDayU5.Clicked\n", o);
    }

    [Fact]
    public void goodJobCountPicksThePrompt()
    {
        // Rating at 10 and every 30th from 29; achievements at 15, 40, ... while shown fewer times than a third of the
        // launches; share at 35, then 75, 125, ...; otherwise the ad.
        foreach (var (count, launches, prompt) in new[] { (9, 0, "rate"), (28, 0, "rate"), (14, 30, "UIPopUpAch"), (14, 0, ""),
            (74, 0, "UIPopUpShare") })
        {
            var player = withPrefs(("numberOfGoodJob", count), ("numberOfLaunch", launches));
            string no = prompt == "UIPopUpAch" ? "press onClickBtnGoToAchievementsNo;" : prompt == "UIPopUpShare" ? "press onClickBtnShareNo;" : "";
            string o = player.run(tuto1 + "screen;" + no + "screen");
            var s = player.screens();
            Assert.Equal((count + 1).ToString(), player.prefsFile()["numberOfGoodJob"]);
            Assert.Equal(prompt == "rate", o.Contains("PluginScript.showAsk4Rate"));
            Assert.Contains("panels PanelHud PanelGoodJob" + (prompt.StartsWith("UI") ? " " + prompt : "") + "\n", s[0]);
            Assert.Contains(prompt == "" ? "ads 1\n" : "ads \n", s[0]);
            Assert.Contains("panels PanelHud PanelGoodJob\n", s[1]);   // No closes the prompt
            Assert.DoesNotContain("PluginScript.share", o);
            Assert.DoesNotContain("PluginScript.showAchievements", o);
        }
    }

    // In-process: a fresh engine, PlayerPrefs in a temp file, the plug-in, and a level played from the menu.
    static PluginScript setUp()
    {
        Engine.Reset();
        Engine.prefsPath = Path.GetTempFileName();
        PluginScript ps = new GameObject("PluginScript").AddComponent<PluginScript>();
        GameManager.instance = new GameObject("GameManager").AddComponent<GameManager>();
        ManagerVars.fromMenu = true;
        ManagerVars.world = 1;
        ManagerAchievments.fireAndForget = false;
        ManagerAchievments.resetChanges();
        CollectionEventManager.achievments_step.Clear();
        return ps;
    }

    [Fact]
    public void achievementThresholdsUnlockOnceOnlyInMenuStartedPlay()
    {
        var a = setUp().listAchievements;
        // Flips: 100, 500, 1000 unlock 0, 1, 2 as the stored total passes them, each once.
        PlayerPrefs.SetInt("ACH-flipChange", 103);
        ManagerAchievments.validateFlipChange(900);
        Assert.False(a[0].unlocked);
        Assert.True(a[1].unlocked && a[2].unlocked);
        // Teleports: 10, 50, 100 unlock 3, 4, 5.
        PlayerPrefs.SetInt("ACH-enterATeleport", 9);
        ManagerAchievments.validateEnterATeleport(1);
        Assert.True(a[3].unlocked && !a[4].unlocked);
        // Doors (6, 7, 8) and robot taps (9, 10, 11) reach their goal by a full 100 step.
        PlayerPrefs.SetInt("ACH-openADoor", 9);
        ManagerAchievments.validateOpenADoor(1);
        Assert.Equal(new[] { 100, 0, 0 }, new[] { a[6].steps, a[7].steps, a[8].steps });
        PlayerPrefs.SetInt("ACH-tapOnRobot", 49);
        ManagerAchievments.validateTapOnRobot(1);
        Assert.Equal(new[] { 0, 100, 0 }, new[] { a[9].steps, a[10].steps, a[11].steps });
        // Beyond 65000 nothing more is counted or sent.
        PlayerPrefs.SetInt("ACH-tapOnRobot", 65001);
        ManagerAchievments.validateTapOnRobot(10);
        Assert.Equal(65001, PlayerPrefs.GetInt("ACH-tapOnRobot"));
        Assert.Equal(0, a[9].steps);
        // All flips of a level once; pack n finished is 12 + n; the gems of pack n go to 22 + n, what the service lacks.
        ManagerAchievments.validateTapOnAllFlipsOfALevel();
        Assert.True(a[12].unlocked);
        Assert.Equal(1, PlayerPrefs.GetInt("ACH-tapOnAllFlipsOfALevel"));   // so it is not sent again
        ManagerVars.worldUnlock(4);
        Assert.True(a[15].unlocked);
        CollectionEventManager.achievments_step["achievement24"] = 12;
        ManagerAchievments.gotAllGemsInPackAndroid(2, 18, 0);
        Assert.Equal(6, a[24].steps);
        // Nothing counts in the home demo, nor in a game not started from the menu.
        GameManager.instance.withinHomePlayer = true;
        ManagerAchievments.addAFlipChange();
        ManagerAchievments.finishedPack(1);
        GameManager.instance.withinHomePlayer = false;
        ManagerVars.fromMenu = false;
        ManagerAchievments.validateFlipChange(5);
        Assert.Equal(0, ManagerAchievments.actualFlipChanges);
        Assert.False(a[13].unlocked);
        Assert.Equal(1003, PlayerPrefs.GetInt("ACH-flipChange"));
    }

    [Fact]
    public void levelEndSendsEachCountOnceAndAtFirstOnlyWhatTheServiceLacks()
    {
        var a = setUp().listAchievements;
        // Teleports (3, 4, 5) and robot taps (9, 10, 11) of a level: each step sent once to each goal.
        ManagerAchievments.fireAndForget = true;
        ManagerAchievments.actualEnterTeleport = 2;
        ManagerAchievments.actualTapOnRobot = 1;
        ManagerAchievments.validateAndResetChanges();
        Assert.Equal(new[] { 2, 2, 2, 1, 1, 1 }, a.Skip(3).Take(3).Concat(a.Skip(9).Take(3)).Select(x => x.steps));
        // First of a session: 150 flips here; nothing while the service's count is unknown, then the 30 it lacks of 120.
        ManagerAchievments.fireAndForget = false;
        PlayerPrefs.SetInt("ACH-flipChange", 150);
        ManagerAchievments.validateFlipChange(0);
        Assert.Equal(0, a[2].steps);
        CollectionEventManager.achievments_step["achievement2"] = 120;
        ManagerAchievments.validateFlipChange(0);
        Assert.Equal(new[] { 30, 30, 30 }, a.Take(3).Select(x => x.steps));
    }

    // A cloud record: 240 levels (maxScore, goal bits) then the 4 achievement totals, each field ';'-ended.
    static string record(int fields, params (int at, int value)[] set)
    {
        int[] f = new int[fields];
        foreach (var s in set) f[s.at] = s.value;
        return string.Concat(f.Select(x => x + ";"));
    }

    [Fact]
    public void cloudRecordWithMoreProgressIsMergedShortOrSameChangesNothing()
    {
        setUp();
        ManagerCloud cloud = new GameObject("ManagerCloud").AddComponent<ManagerCloud>();
        // Here: world 1 level 0 with the key and gem 0 (bits 0, 4), 30 flips and 12 teleports.
        ManagerVars.setScoreIfHigher(1, 0, 1, 2, 1 + 16);
        PlayerPrefs.SetInt("ACH-flipChange", 30);
        PlayerPrefs.SetInt("ACH-enterATeleport", 12);
        // The cloud: level 0 with gem 1 (bit 5), levels 1..23 with two gems each, world 2 with four gems a level,
        // 120 flips and 5 teleports.
        var set = Enumerable.Range(1, 47).SelectMany(l => new[] { (2 * l, 2), (2 * l + 1, l < 24 ? 1 + 16 + 32 : 1 + 240) }).ToList();
        set.AddRange(new[] { (0, 2), (1, 1 + 32), (480, 120), (481, 5) });
        cloud.loadDatas(System.Text.Encoding.UTF8.GetBytes(record(484, set.ToArray())));
        Assert.Equal(new[] { 1 + 16 + 32, 2, 4 }, new[] { ManagerVars.getGoalDatas(1, 0), ManagerVars.getScore(1, 0), ManagerVars.getScore(2, 23) });
        Assert.Equal(new[] { 48, 96, 144 }, new[] { ManagerVars.getGems(1), ManagerVars.getGems(2), ManagerVars.getOverAllGems() });
        Assert.Equal(new[] { 2, 23, 0 }, new[] { PlayerPrefs.GetInt("maxWorld"), PlayerPrefs.GetInt("maxLevel"), PlayerPrefs.GetInt("firstUse") });
        // Worlds unlock on the gems of the worlds before them (38 for 2, 132 for 3, 248 for 4), up to the next one.
        Assert.False(ManagerVars.worldLocked(2));
        Assert.False(ManagerVars.worldLocked(3));
        Assert.True(ManagerVars.worldLocked(4));
        Assert.Equal(new[] { 120, 12 }, new[] { PlayerPrefs.GetInt("ACH-flipChange"), PlayerPrefs.GetInt("ACH-enterATeleport") });
        string merged = File.ReadAllText(PluginScript.cloudPath);
        Assert.Equal(cloud.makeDatasForCloud(), merged);   // written back as it now is here

        // The same record again, or one of fewer than 484 fields (an older version), changes nothing.
        File.Delete(PluginScript.cloudPath);
        var before = PlayerPrefs.All();
        cloud.loadDatas(System.Text.Encoding.UTF8.GetBytes(merged));
        cloud.loadDatas(System.Text.Encoding.UTF8.GetBytes(record(400, (0, 5), (1, 1 + 16 + 32 + 64))));
        Assert.Equal(before, PlayerPrefs.All());
        Assert.False(File.Exists(PluginScript.cloudPath));
    }
}
