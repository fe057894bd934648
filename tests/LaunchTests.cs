/*
 * Launches the game from a fresh prefs file, checks the home screen at five seconds, then runs the
 * same player again to see the saved launch count rise.
 */
using System.Linq;
using Xunit;

/// <summary>The launch, from a new PlayerPrefs file to the home screen with the demo level.</summary>
public class LaunchTests
{
    [Fact]
    public void launchOpensHomeWithMusicAndDemoAndCountsLaunches()
    {
        var player = new PlayerRun();
        player.run("wait 5;screen;wait 6;screen");
        var screens = player.screens();
        Assert.Contains("door open", screens[0]);
        Assert.Contains("panels UIHome", screens[0]);
        Assert.Contains("label onClickBtnPlay: Play", screens[0]);
        Assert.Contains("music Menu", screens[0]);
        Assert.Contains("level home demo", screens[0]);
        string robot(string s) => s.Split('\n').First(l => l.StartsWith("robot "));
        // The demo robot's line must differ between the screens at 5 and 11 seconds, so the demo
        // is moving.
        Assert.NotEqual(robot(screens[0]), robot(screens[1]));
        Assert.Equal("1", player.prefsFile()["numberOfLaunch"]);
        player.run("wait 1");
        Assert.Equal("2", player.prefsFile()["numberOfLaunch"]);
    }
}
