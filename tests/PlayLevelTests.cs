using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

public class PlayLevelTests
{
    readonly ITestOutputHelper o;
    public PlayLevelTests(ITestOutputHelper o) { this.o = o; }

    static readonly string resources = Engine.resourcesPath;

    // Builds the player's Game scene in this process on world 2 level 1 = the given content rows (all yellow ground).
    static Mapp level(params string[] rows)
    {
        Engine.Reset();
        Engine.resourcesPath = resources;
        string dir = Path.Combine(Path.GetTempPath(), "res-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        foreach (string f in Directory.GetFiles(resources)) File.Copy(f, Path.Combine(dir, Path.GetFileName(f)));
        string lv = string.Join("\n", rows.Select(r => new string('1', r.Length))) + "\n--------\n" + string.Join("\n", rows);
        File.WriteAllText(Path.Combine(dir, "pack0002.txt"), string.Join("\n@@@@@@@@\n", lv, lv, lv));
        Engine.resourcesPath = dir;
        Engine.prefsPath = Path.GetTempFileName();
        PlayerPrefs.SetInt("lastWorldPlay", 2);
        PlayerPrefs.SetInt("firstUse", 0);
        ManagerVars.level = 1;
        Action build = (Action)Delegate.CreateDelegate(typeof(Action), typeof(ButtonMessage).Assembly.GetType("GameScene").GetMethod("Build"));
        Engine.RegisterScene("Game", build);
        Engine.LoadScene("Game");
        frames(60);
        return Mapp.instance;
    }

    static void frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(); }

    static Ball ball => Mapp.instance.ball.GetComponent<Ball>();
    static string cell { get { Vector3 p = ball.transform.localPosition - Mapp.center; return Mathf.Round(p.y) + "," + Mathf.Round(p.x) + ball.direction; } }

    void trace(Mapp m, int n)
    {
        m.action(m.spawnObj);
        string last = "";
        for (int i = 0; i < n; i++) { frames(1); string c = cell + " g" + GameManager.instance.goalsCaugth + (Ball.levelKeyFound ? "K" : "") + (GameManager.alive ? "" : " dead") + (ball.hitWall ? " wall" : "") + " " + ball.lastObject?.name; if (c != last) o.WriteLine(i + " " + c); last = c; }
    }

    [Fact]
    public void explore()
    {
        var err = new StringWriter(); Console.SetError(err);
        Mapp m = level("$$$$$$$$$", "$.......$", ">...E..KF", "$.......$", "$$$$$$$$$");
        foreach (var e in Engine.sceneObjects.Where(x => x.name.Contains("Ennemy"))) o.WriteLine("enemy " + e.transform.position + " " + e.activeInHierarchy + " " + e.GetComponent<EnemyScript>());
        o.WriteLine("balls " + Engine.sceneObjects.Count(x => x.GetComponent<Ball>() != null && x.activeInHierarchy));
        trace(m, 300);
        foreach (var e in Engine.sceneObjects.Select(x => x.GetComponent<EnemyScript>()).Where(x => x != null)) o.WriteLine("enemy " + e.transform.position);
        o.WriteLine("balls " + Engine.sceneObjects.Count(x => x.GetComponent<Ball>() != null && x.activeInHierarchy));
        o.WriteLine(string.Join("\n", err.ToString().Split('\n').Take(30)));
    }
}
