using System.Linq;
using Xunit;

/// <summary>The tutorial: hints that wait for the thing taught, the robot held on a tap step.</summary>
public class TutorialTests
{
    // From a new PlayerPrefs file Play opens tutorial 1 (world 1 level 0); the start is at 40,435.
    const string tuto1 = "wait 2;press onClickBtnPlay;wait 4;";

    static string robot(string screen) => screen.Split('\n').First(l => l.StartsWith("robot "));

    [Fact]
    public void tutorialOneLeadsFromTheStartThroughGemAndKeyToTheWin()
    {
        var player = new PlayerRun();
        player.run(tuto1 + "screen;tap 40 435;wait 0.5;screen;wait 0.5;screen;wait 0.5;screen;wait 8;screen");
        var s = player.screens();
        Assert.Contains("level 1-0 ", s[0]);
        Assert.Contains("panels PanelHud UITuto\n", s[0]);
        Assert.Contains("label LabelTuto: Tap the start to launch the robot", s[0]);
        Assert.Contains("label LabelTuto: Take the gems on your way", s[1]);
        Assert.Contains("label LabelTuto: Take the key: it opens the finish", s[2]);
        Assert.Contains("label LabelTuto: The finish is open: leave the level", s[3]);
        // Through the finish (shut in tutorial 1 until only leaving is left) to the win; the tutorial is over.
        Assert.Contains("panels PanelHud PanelGoodJob\n", s[4]);
        Assert.Contains("label LabelGems: Gems 1/1", s[4]);
        Assert.Equal("1", player.prefsFile()["pack_1_0"]);
    }

    [Fact]
    public void robotIsHeldPastTheStartUntilTheFlipIsTapped()
    {
        var player = new PlayerRun();
        // Tutorial 2 (level 1) follows tutorial 1 by Next; its flip is at 240,435.
        player.run(tuto1 + "tap 40 435;wait 8;press onBtnClickNext;wait 6;tap 40 435;wait 2;screen;wait 2;screen;"
            + "press onBtnClickPause;wait 0.5;screen;press onBtnClickUnpause;wait 1;screen;tap 240 435;wait 0.5;screen;wait 10;screen;"
            + "press onBtnClickRestartGoodJob;wait 2;screen");
        var s = player.screens();
        Assert.Contains("level 1-1 ", s[0]);
        Assert.Contains("label LabelTuto: Tap a flip to turn it", s[0]);
        Assert.Contains("robot line 3 column 1 ", s[0]);
        Assert.Equal(robot(s[0]), robot(s[1]));
        // Pause hides the hint, resume shows it again; the robot is still held.
        Assert.Contains("panels PanelHud PanelPause\n", s[2]);
        Assert.Contains("panels PanelHud UITuto\n", s[3]);
        Assert.Equal(robot(s[0]), robot(s[3]));
        Assert.Contains("label LabelTuto: Now take the key and reach the finish", s[4]);
        Assert.NotEqual(robot(s[0]), robot(s[4]));
        Assert.Contains("panels PanelHud PanelGoodJob\n", s[5]);
        // Restart starts the tutorial over.
        Assert.Contains("label LabelTuto: Tap the start to launch the robot", s[6]);
    }
}
