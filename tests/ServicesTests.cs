using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The games service, cloud save, ads and the good-job prompts (J14-J17) against the plug-in stand-ins.
/// </summary>
public class ServicesTests
{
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
        PlayerPrefs.SetInt("ACH-flipChange", 98);
        ManagerAchievments.validateFlipChange(5);
        Assert.Equal(103, PlayerPrefs.GetInt("ACH-flipChange"));
        Assert.True(a[0].unlocked);
        Assert.False(a[1].unlocked);
        a[0].unlocked = false;
        ManagerAchievments.validateFlipChange(900);
        Assert.False(a[0].unlocked);
        Assert.True(a[1].unlocked && a[2].unlocked);
        // Teleports: 10, 50, 100 unlock 3, 4, 5.
        PlayerPrefs.SetInt("ACH-enterATeleport", 9);
        ManagerAchievments.validatEnterATeleport(1);
        Assert.True(a[3].unlocked);
        Assert.False(a[4].unlocked);
        // Doors (6, 7, 8) and robot taps (9, 10, 11) reach their goal by a full 100 step, on top of the percent sent.
        PlayerPrefs.SetInt("ACH-openADoor", 9);
        ManagerAchievments.validateOpenADoor(1);
        Assert.Equal(new[] { 100 + 100, 20, 10 }, new[] { a[6].steps, a[7].steps, a[8].steps });
        PlayerPrefs.SetInt("ACH-tapOnRobot", 49);
        ManagerAchievments.validateTapOnRobot(1);
        Assert.Equal(new[] { 100, 100 + 100, 50 }, new[] { a[9].steps, a[10].steps, a[11].steps });
        // Beyond 65000 nothing more is counted or sent.
        PlayerPrefs.SetInt("ACH-tapOnRobot", 65001);
        ManagerAchievments.validateTapOnRobot(10);
        Assert.Equal(65001, PlayerPrefs.GetInt("ACH-tapOnRobot"));
        Assert.Equal(100, a[9].steps);
        // All flips of a level once; pack n finished is 12 + n; the gems of pack n go to 22 + n as a percent.
        ManagerAchievments.validateTapOnAllFlipsOfALevel();
        Assert.True(a[12].unlocked);
        a[12].unlocked = false;
        ManagerAchievments.validateTapOnAllFlipsOfALevel();
        Assert.False(a[12].unlocked);
        ManagerVars.worldUnlock(4);
        Assert.True(a[15].unlocked);
        ManagerAchievments.gotAllGemsInPackIOS(2, 0.374f);
        Assert.Equal(37, a[24].steps);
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
        Assert.Equal(1 + 16 + 32, ManagerVars.getGoalDatas(1, 0));
        Assert.Equal(2, ManagerVars.getScore(1, 0));
        Assert.Equal(2, ManagerVars.getScore(1, 23));
        Assert.Equal(4, ManagerVars.getScore(2, 23));
        Assert.Equal(new[] { 48, 96, 144 }, new[] { ManagerVars.getGems(1), ManagerVars.getGems(2), ManagerVars.getOverAllGems() });
        Assert.Equal(new[] { 2, 23, 0 }, new[] { PlayerPrefs.GetInt("maxWorld"), PlayerPrefs.GetInt("maxLevel"), PlayerPrefs.GetInt("firstUse") });
        // Worlds unlock on the gems of the worlds before them (38 for 2, 132 for 3, 248 for 4), up to the next one.
        Assert.False(ManagerVars.worldLocked(2));
        Assert.False(ManagerVars.worldLocked(3));
        Assert.True(ManagerVars.worldLocked(4));
        Assert.Equal(120, PlayerPrefs.GetInt("ACH-flipChange"));
        Assert.Equal(12, PlayerPrefs.GetInt("ACH-enterATeleport"));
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
