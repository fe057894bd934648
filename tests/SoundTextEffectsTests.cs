using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>Sound and music, texts and languages, the quality drop, the effects.</summary>
public class SoundTextEffectsTests
{
    const string tutorial = "wait 5;press onClickBtnPlay;wait 5;";

    static string line(string screen, string start)
    {
        return screen.Split('\n').FirstOrDefault(l => l.StartsWith(start)) ?? "";
    }

    [Fact]
    public void musicAndEffectsFollowTheGameAndStaySilentWhenSwitchedOff()
    {
        var p = new PlayerRun();
        p.run("wait 1;screen;" + tutorial + "screen;tap 40 435;screen;press onBtnClickPause;wait 0.5;screen;press onBtnClickUnpause;wait 0.5;screen;"
            + "press onBtnClickAccelerate;screen;release onBtnClickReleaseAccelerate;screen;wait 6;screen;"
            + "press onBtnClickNext;wait 3;tap 40 435;wait 1;tap 95 435;tap 240 435;screen");   // the robot waits for a flip tap
        var s = p.screens();
        Assert.Contains("music Menu\nsounds SFX_DOOR\n", s[0]);
        Assert.Contains("music InGame1\n", s[1]);
        Assert.Contains("sounds SFX_ECHO\n", s[2]);                       // the launch
        Assert.Contains("music \nsounds SFX_ECHO SFX_Back\n", s[3]);     // paused
        Assert.Contains("music InGame1\n", s[4]);                         // resumed
        Assert.Contains("SFX_BUTTON_PRESS", s[5]);                        // the accelerate loop...
        Assert.DoesNotContain("SFX_BUTTON_PRESS", s[6]);                  // ...stopped by its number on release
        Assert.Contains("music InGame2\nsounds SFX_Key SFX_3GOAL0 SFX_PERFECT\n", s[7]);   // good job: the gem counted, perfect
        Assert.Contains("sounds SFX_ECHO SFX_TIRE SFX_FLIP\n", s[8]);     // robot tap, flip: the next sources in turn

        p = new PlayerRun();
        p.run("wait 5;press onBtnClickSettings;wait 1;press onClickBtnMusic;press onClickBtnSound;press onClickBtnBack;" + tutorial
            + "tap 40 435;wait 0.1;screen;wait 1;press onBtnClickPause;screen");
        Assert.Equal(2, p.screens().Count);
        foreach (string x in p.screens()) Assert.Contains("music \nsounds \n", x);
    }

    [Fact]
    public void soundManagerPlaysRoundRobinAndStopsLoopsByNumber()
    {
        Engine.Reset();
        Engine.prefsPath = System.IO.Path.GetTempFileName();
        GameObject go = new GameObject("SoundManager");
        go.SetActive(false);
        SaveManager save = go.AddComponent<SaveManager>();
        SoundManager sm = go.AddComponent<SoundManager>();
        sm.listSound = System.Enum.GetNames(typeof(SoundType)).Select(n => new AudioClip { name = n, length = 1 }).ToList();
        for (int i = 0; i < 8; i++) sm.audioSourceEffects[i] = go.AddComponent<AudioSource>();
        for (int i = 0; i < 2; i++) sm.audioSourceMusics[i] = go.AddComponent<AudioSource>();
        go.SetActive(true);
        save.load();
        int loop = sm.playSound(SoundType.SFX_BUTTON_PRESS, true);
        int[] next = Enumerable.Range(0, 8).Select(i => sm.playSound(SoundType.SFX_FLIP)).ToArray();
        Assert.Equal(0, loop);
        Assert.Equal(new[] { 1, 2, 3, 4, 5, 6, 7, 0 }, next);   // the ninth sound takes the loop's source
        Assert.False(sm.audioSourceEffects[0].loop);
        int loop2 = sm.playSound(SoundType.SFX_BUTTON_PRESS, true);
        for (int i = 0; i < 40; i++) Engine.Frame();
        Assert.True(sm.audioSourceEffects[loop2].isPlaying);     // a loop outlasts its clip
        sm.stopSoundLoop(loop2);
        sm.stopSoundLoop(-1);                                     // the number given with sound off: nothing to stop
        Assert.False(sm.audioSourceEffects[loop2].isPlaying);
        save.sound = false;
        Assert.Equal(-1, sm.playSound(SoundType.SFX_Key));
        Assert.DoesNotContain(sm.audioSourceEffects, a => a.isPlaying);
    }

    [Fact]
    public void labelsShowTheirTextInTheFontAndSizeOfTheLanguage()
    {
        var p = new PlayerRun();
        string[] expected = {
            "label onClickBtnPlay: Play [FontJapanese]\n", "label onClickBtnPlay: Play [FontChinese size 0.7]\n",
            "label onClickBtnPlay: Play [FontKorean]\n", "label onClickBtnPlay: Play\n" };   // French: English texts, the Latin font
        string[] lang = { "Japanese", "ChineseSimplified", "Korean", "French" };
        for (int i = 0; i < lang.Length; i++)
        {
            p.run("frames 2;screen", "--lang", lang[i]);
            Assert.Contains(expected[i], p.screens()[0]);
            Assert.Contains("label LabelTitle: Robot Maze", p.screens()[0]);
        }
    }

    [Fact]
    public void aScorePointSetAtOnceIsSizedForTheLanguageOnce()
    {
        Engine.Reset();
        Engine.language = SystemLanguage.ChineseSimplified;
        try
        {
            GameObject hud = new GameObject("UI");
            hud.SetActive(false);
            ManagerUI.instance = hud.AddComponent<ManagerUI>();
            ManagerUI.instance.cameraHUD = new GameObject("CameraHUD").AddComponent<Camera>();
            GameObject point = new GameObject("Points");
            point.AddComponent<UILabel>();
            point.AddComponent<ResizeFontTranslation>();
            point.AddComponent<PointsScript>().setP(new Vector3(240, 400, 0));
            Engine.Frame();
            Assert.Equal(0.7f, point.transform.localScale.x, 3);
        }
        finally { Engine.language = SystemLanguage.English; }
    }

    [Fact]
    public void aSlowFrameRateLowersTheDetailOnceAndItIsKept()
    {
        var p = new PlayerRun();
        p.run("wait 13;screen;effects;wait 2;screen;effects;wait 5;screen;effects;wait 15;screen", "--fps", "10");
        var s = p.screens();
        Assert.Contains("quality Fantastic noise on", s[0]);
        Assert.Contains("quality Fantastic noise off", s[1]);
        // The home camera orbits, then its look stays (the demo still pans it to its next level).
        System.Func<string, string> look = x => line(x, "camera ").Split(" rot ")[1];
        Assert.NotEqual(look(s[0]), look(s[1]));
        Assert.Equal(look(s[1]), look(s[2]));
        Assert.Contains("quality Beautiful noise off", s[3]);
        Assert.Equal("4", p.prefsFile()["LODMax"]);
        p.run("wait 2;screen");                                           // the next launch starts low
        Assert.Contains("quality Fantastic noise off", p.screens()[0]);

        p = new PlayerRun();
        p.run("wait 35;screen");
        Assert.Contains("quality Fantastic noise on", p.screens()[0]);
        Assert.False(p.prefsFile().ContainsKey("LODMax"));
    }

    [Fact]
    public void effectsAnimateTheirObjectsDuringALevelAndAtTheEndOfAPack()
    {
        var p = new PlayerRun();
        p.run("wait 4;screen;effects;wait 0.5;screen;effects;press onClickBtnPlay;wait 5;tap 40 435;wait 2;screen;effects;wait 1;screen;effects;wait 6;screen;effects");
        var s = p.screens();
        // In the menu the sky, the light, the gems and the start's arrows move by themselves; in the level the finish
        // opens with the key (its leaf slides away and fades, its open look fades in, its rings rise) and the HUD gem shows.
        foreach (string e in new[] { "SkyBoxColors Skybox", "RotateLight Light", "BumpScaleAuto Gem", "TextureUVScroll instanceSpawn" })
            Assert.NotEqual(line(s[0], "effect " + e), line(s[1], "effect " + e));
        foreach (string e in new[] { "DoorGoUp instanceFinish", "FadeMaterialColorAuto Open", "StartTorusMove instanceTorusFinish", "GoalHud HudGoal" })
        {
            Assert.NotEqual("", line(s[2], "effect " + e));
            Assert.NotEqual(line(s[2], "effect " + e), line(s[3], "effect " + e));
        }
        Assert.Contains("| Leaf pos 0 0 10 rot 0 0 0 1 scale 1 1 1 color 1 1 1 0 ", line(s[4], "effect DoorGoUp instanceFinish"));
        Assert.Contains("scale 100 100 100 color 1 1 1 1 ", line(s[4], "effect GoalHud HudGoal"));   // in its good job slot

        // The end of world 1 with 1 of its gems: level 23 won, Next; the pack's gems burst out, the missing ones fall away.
        p = new PlayerRun();
        System.IO.File.WriteAllText(p.prefs, "firstUse\tint\t0\nmaxWorld\tint\t1\nmaxLevel\tint\t22\n");
        p.run("wait 4;press onClickBtnPlay;wait 3;tap 100 166;wait 6;tap 90 435;tap 390 435;tap 40 435;wait 12;press onBtnClickNext;"
            + "wait 11;screen;effects;wait 2;screen;effects;wait 1;screen;effects");
        s = p.screens();
        const string fall = "effect GoalNotTakenFall instanceGoalWithoutParticlesNotTaken(Clone) x76: ", taken = "effect GoalBurst instanceGoalWithoutParticles(Clone): ";
        Assert.Contains("label LabelPackUnlock: Not enough gems to open world II", s[0]);
        Assert.NotEqual(line(s[0], fall), line(s[1], fall));
        Assert.NotEqual(line(s[1], fall), line(s[2], fall));
        Assert.StartsWith(taken, line(s[1], taken));
        Assert.Equal(line(s[1], taken), line(s[2], taken));
    }

    // The end of pack pieces, in this process: the door closes from its open height down to its closed one; a gem of
    // the burst waits where it is through its delay, then flies to its place.
    [Fact]
    public void theEndOfPackDoorClosesFromItsOpenHeight()
    {
        Engine.Reset();
        EndLevelDoorScript door = new GameObject("Door").AddComponent<EndLevelDoorScript>();
        door.top = new GameObject("Top");
        door.bottom = new GameObject("Bottom");
        door.top.transform.localPosition = new Vector3(0, 0.5f, 0);
        Engine.Frame();
        door.open();
        for (int i = 0; i < 70; i++) Engine.Frame();
        Assert.Equal(2, door.top.transform.localPosition.y);
        door.close();
        for (int i = 0; i < 30; i++) Engine.Frame();
        Assert.InRange(door.top.transform.localPosition.y, 1f, 1.5f);   // half way down, 1.25
    }

    [Fact]
    public void aBurstGemWaitsWhereItIsThroughItsDelay()
    {
        Engine.Reset();
        GameObject gem = new GameObject("Gem");
        gem.transform.position = new Vector3(5, 5, 5);
        gem.AddComponent<GoalBurst>().moveTo(Vector3.one, new Vector3(9, 9, 9), 0.5f, 1, true);
        for (int i = 0; i < 15; i++) Engine.Frame();
        Assert.Equal(new Vector3(5, 5, 5), gem.transform.position);
        for (int i = 0; i < 45; i++) Engine.Frame();
        Assert.Equal(new Vector3(9, 9, 9), gem.transform.position);
    }
}
