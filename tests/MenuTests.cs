/*
 * Drives the menu through scripted PlayerRun sessions and checks the captured screens, the printed
 * output and the saved prefs. Each run starts the program anew on the same prefs file, so a second
 * run shows what the first saved, and screens() returns the screens of the latest run in order.
 */
using Xunit;

/// <summary>The menu's own jobs: settings, back and quit, links, debug progress, the title.</summary>
public class MenuTests
{
    /// <summary>
    /// Opens settings from home; each test appends its own commands after it.
    /// </summary>
    const string settings = "wait 5;press onBtnClickSettings;wait 1;";

    [Fact]
    public void settingsToggleMusicAndSoundAndAreShownAgainOnNextStart()
    {
        var player = new PlayerRun();
        // Screens 0 to 4: settings opened, music off plus the prefs dump, music on, sound off, and
        // home after escape.
        player.run(settings + "screen;press onClickBtnMusic;screen;prefs;press onClickBtnMusic;screen;press onClickBtnSound;screen;escape;wait 1;screen");
        var s = player.screens();
        Assert.Contains("panels UISettings UIBack", s[0]);
        Assert.Contains("checkbox onClickBtnMusic: on", s[0]);
        Assert.Contains("checkbox onClickBtnMusic: off", s[1]);
        // An empty music line means no track plays while music is off.
        Assert.Contains("music \n", s[1]);
        Assert.Contains("\nmusic=0", s[1]);
        Assert.Contains("checkbox onClickBtnMusic: on", s[2]);
        Assert.Contains("music Menu", s[2]);
        Assert.Contains("checkbox onClickBtnSound: on", s[2]);
        Assert.Contains("checkbox onClickBtnSound: off", s[3]);
        Assert.Contains("panels UIHome", s[4]);
        Assert.Equal("1", player.prefsFile()["music"]);
        Assert.Equal("0", player.prefsFile()["sound"]);

        // A new run on the saved prefs: music on and sound off must come back, and Back returns
        // home.
        player.run(settings + "screen;press onClickBtnBack;wait 1;screen");
        s = player.screens();
        Assert.Contains("checkbox onClickBtnMusic: on", s[0]);
        Assert.Contains("checkbox onClickBtnSound: off", s[0]);
        Assert.Contains("panels UIHome", s[1]);
    }

    [Fact]
    public void backWalksHomeQuitHomeAndQuitYesEndsTheProgram()
    {
        var player = new PlayerRun();
        // Sound off: back from settings is silent; sound on again: back plays its sound.
        player.run(settings + "press onClickBtnSound;escape;wait 1;escape;wait 1;screen;press onClickBtnQuitNo;wait 1;screen;"
            + "press onBtnClickSettings;wait 1;press onClickBtnSound;press onClickBtnBack;wait 1;screen;escape;wait 1;screen;"
            + "escape;wait 1;press onClickBtnQuitYes;screen");
        var s = player.screens();
        // Two escapes from settings reach the quit panel, one leaving settings and one leaving
        // home.
        Assert.Contains("panels UIQuit\n", s[0]);
        Assert.DoesNotContain("SFX_Back", s[0]);
        Assert.Contains("panels UIHome", s[1]);
        Assert.Contains("panels UIHome", s[2]);
        Assert.Contains("SFX_Back", s[2]);
        Assert.Contains("panels UIQuit\n", s[3]);
        Assert.Equal(4, s.Count);   // the program ended at Quit Yes
        // Sound was switched on again during the second visit to settings, so the saved value is
        // 1.
        Assert.Equal("1", player.prefsFile()["sound"]);
    }

    [Fact]
    public void linksHandTheStandInsWhatTheyAsk()
    {
        var player = new PlayerRun();
        string o = player.run("wait 5;press onClickBtnShare;press OnClickBtnFacebook;wait 0.5;screen;wait 0.6;press onClickBtnMoreGames;"
            + "press onClickBtnOtherGames;press onClickBtnGameCenter;" + "press onBtnClickSettings;wait 1;press onClickBtnBeta;press onClickBtnFeedBacks");
        Assert.Contains("PluginScript.share text=Guide the robot through the maze, take the gems and find the way out! subject=A maze puzzle to try title=Share Robot Maze url=http://m.gamestudio.example/SpaceMaze/", o);
        // Order matters here: the Facebook call must be printed after the first scene line of the
        // output.
        Assert.True(o.IndexOf("PluginScript.showFacebook FACEBOOK_PAGE_ID") > o.IndexOf("\nscene "));
        Assert.Contains("PluginScript.showMoreGames\nPluginScript.showOtherGames\n", o);
        Assert.Contains("PluginScript.showAchievements achievement33 unlocked steps=0, achievement34 unlocked steps=0", o);
        Assert.Contains("OpenURL https://docs.google.com/a/gamestudio.example/forms/d/BETA_FORM_ID/viewform", o);
        Assert.Contains("OpenURL https://docs.google.com/a/gamestudio.example/spreadsheet/viewform?formkey=FEEDBACK_FORM_KEY", o);
    }

    [Fact]
    public void debugProgressSetsWorldLevelGemsOrShowsTheFormat()
    {
        var player = new PlayerRun();
        // Three entries are tried: 3-x-100 holds a non-number, 3-5 lacks the gem count, and
        // 3-5-100 is valid; the prefs dump after the second shows that the bad entries wrote
        // nothing.
        string o = player.run(settings + "type 3-x-100;press onClickDebug;screen;type 3-5;press onClickDebug;screen;prefs;type 3-5-100;press onClickDebug;screen");
        var s = player.screens();
        Assert.Contains("input DebugInput: wd-lvl-gems", s[0]);
        Assert.Contains("input DebugInput: wd-lvl-gems", s[1]);
        Assert.Contains("\nmaxWorld=1", s[1]);
        Assert.DoesNotContain("gemsPack3", s[1]);
        Assert.Contains("PluginScript.resetAchievement", s[1]);   // printed before the third screen
        Assert.Contains("input DebugInput: Yolo!", s[2]);
        var prefs = player.prefsFile();
        Assert.Equal("3", prefs["maxWorld"]);
        // Typing level 5 stores maxLevel 4, one below the typed number.
        Assert.Equal("4", prefs["maxLevel"]);
        Assert.Equal("0", prefs["firstUse"]);
        Assert.Equal("100", prefs["overAllGems"]);
        Assert.Equal("100", prefs["gemsPack3"]);
        // A valid entry first clears all prefs, so the launch count saved at start is gone.
        Assert.False(prefs.ContainsKey("numberOfLaunch"));   // wiped first
    }

    [Fact]
    public void titleTapBouncesItOutAndBackAndAgain()
    {
        var player = new PlayerRun();
        // The tap point hits the title. After 2 frames the tween stands at 0.33 and after 8 at
        // 0.67 on the way back, which fits six frames out and six back. After 16 it has ended, and
        // a new tap starts it again.
        player.run("wait 5;tap 240 608;frames 2;screen;frames 6;screen;frames 8;screen;tap 240 608;frames 2;screen");
        var s = player.screens();
        Assert.Contains("tweens Title 0.33\n", s[0]);
        Assert.Contains("tweens Title 0.67\n", s[1]);   // on its way back
        Assert.Contains("tweens \n", s[2]);
        Assert.Contains("tweens Title 0.33\n", s[3]);
    }
}
