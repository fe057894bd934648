// The player: does the engine's part. It registers the scenes, loads "Menu", then runs the frame loop
// as typed commands (standard input, one a line) ask, giving the game what a phone gives.
//   dotnet run --project player -- [--prefs FILE] [--lang English|Japanese|...] [--fps N]
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

static class Program
{
    static int Main(string[] args)
    {
        System.Globalization.CultureInfo.CurrentCulture = System.Globalization.CultureInfo.InvariantCulture;   // 0.5, not 0,5
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--prefs") Engine.prefsPath = args[i + 1];
            else if (args[i] == "--lang") Engine.language = (SystemLanguage)Enum.Parse(typeof(SystemLanguage), args[i + 1], true);
            else if (args[i] == "--fps") Engine.frameRate = int.Parse(args[i + 1]);
            else { Console.Error.WriteLine("usage: [--prefs FILE] [--lang LANGUAGE] [--fps N]"); return 2; }
        }
        Engine.RegisterScene("Menu", MenuScene.Build);
        Engine.RegisterScene("Loading", LoadingScene.Build);
        Engine.RegisterScene("Game", GameScene.Build);
        Engine.LoadScene("Menu");
        string line;
        while (!Engine.quit && (line = Console.ReadLine()) != null)
        {
            string[] w = line.Trim().Split((char[])null, 2, StringSplitOptions.RemoveEmptyEntries);
            if (w.Length == 0) continue;
            string arg = w.Length > 1 ? w[1] : "";
            if (w[0] == "quit") break;
            Run(w[0], arg);
        }
        // The end of input is the app being closed (OnApplicationQuit, PlayerPrefs saved).
        if (!Engine.quit) Application.Quit();
        return 0;
    }

    static void Run(string cmd, string arg)
    {
        switch (cmd)
        {
            case "wait":     // wait SECONDS: let game time pass, Engine.frameRate frames a second
                Frames((int)Math.Round(float.Parse(arg) * Engine.frameRate));
                break;
            case "frames":   // frames N: run N frames
                Frames(int.Parse(arg));
                break;
            case "tap":      // tap X Y: a finger at screen point X,Y (pixels, origin bottom left): Fire1 down one frame, up the next
                string[] xy = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                Engine.mousePosition = new Vector3(float.Parse(xy[0]), float.Parse(xy[1]), 0);
                Engine.fire1Down = true; Frames(1);
                Engine.fire1Up = true; Frames(1);
                break;
            case "press":    // press MESSAGE: an NGUI button's click: SendMessage(MESSAGE) to the active object that handles it
            case "release":  // release MESSAGE: the release of a press-and-hold button (e.g. onBtnClickReleaseAccelerate)
                GameObject target = Engine.sceneObjects.FirstOrDefault(o => o != null && Live(o) && Handles(o, arg));
                if (target == null) Console.WriteLine("no active object handles " + arg);
                else { target.SendMessage(arg); Frames(1); }
                break;
            case "escape":   // escape: the phone's back key (Escape down for one frame)
                Engine.escapeDown = true; Frames(1);
                break;
            case "type":     // type TEXT: TEXT becomes the text of the active input field
                UIInput input = Engine.sceneObjects.Where(o => o != null && Live(o)).Select(o => o.GetComponent<UIInput>()).FirstOrDefault(c => c != null);
                if (input == null) Console.WriteLine("no active input");
                else input.text = arg;
                break;
            case "pause":    // pause / resume: the app losing / regaining focus (OnApplicationPause true / false)
                Engine.SendApplicationPause(true);
                break;
            case "resume":
                Engine.SendApplicationPause(false);
                break;
            case "screen":   // screen: what is shown (see Screen)
                Screen();
                break;
            case "effects":  // effects: what the effect scripts set (see Effects.Print)
                Effects.Print();
                break;
            case "prefs":    // prefs: the PlayerPrefs, a key=value a line
                Prefs();
                break;
            case "edit":     // the designer's tools: edit WIDTH HEIGHT FILE, place PIECE X Y, tick FLAG, pieces,
            case "place":    // generator NAME (see EditorScene)
            case "tick":
            case "pieces":
            case "generator":
                EditorScene.Run(cmd, arg);
                break;
            default:
                Console.WriteLine("unknown command " + cmd);
                break;
        }
    }

    static void Frames(int n)
    {
        for (int i = 0; i < n && !Engine.quit; i++) Engine.Frame();
    }

    // Active in the hierarchy: the object and all its parents are active.
    static bool Live(GameObject o)
    {
        return o.activeInHierarchy;
    }

    static bool Handles(GameObject o, string method)
    {
        foreach (MonoBehaviour m in o.GetComponents<MonoBehaviour>())
            if (m != null && m.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).Any(x => x.Name == method))
                return true;
        return false;
    }

    static string P(Vector3 v) { return Mathf.Round(v.x) + " " + Mathf.Round(v.y); }

    // The scene, the door, the active panels, the labels, what can be tapped (with the screen point
    // to tap), the ads shown, the sounds playing, and the level grid with the robot.
    static void Screen()
    {
        List<GameObject> live = Engine.sceneObjects.Where(o => o != null && Live(o)).ToList();
        Console.WriteLine("scene " + Engine.sceneName);
        if (UIDoor.instance != null && UIDoor.instance.up != null)
        {
            float y = UIDoor.instance.up.transform.localPosition.y;
            Console.WriteLine("door " + (y >= 1.2f ? "open" : y <= 0f ? "closed" : "moving"));
        }
        Console.WriteLine("panels " + string.Join(" ", live.Where(o => o.GetComponent<UIPanel>() != null).Select(o => o.name)));
        // Labels of the same name (the copies of a prefab) share a line; a font other than the Latin one is named, and a
        // size (scale) other than 1 (ResizeFontTranslation per language).
        foreach (var g in live.Select(o => o.GetComponent<UILabel>()).Where(l => l != null && l.enabled && !string.IsNullOrEmpty(l.text)).GroupBy(l => l.name))
        {
            string fonts = string.Join(" ", g.Where(l => l.font != null && l.font.name != "FontLatin").Select(l => l.font.name)
                .Concat(g.Where(l => l.transform.localScale.y != 1).Select(l => "size " + l.transform.localScale.y.ToString("0.##"))).Distinct());
            Console.WriteLine("label " + g.Key + ": " + string.Join(" | ", g.Select(l => l.text)) + (fonts != "" ? " [" + fonts + "]" : ""));
        }
        foreach (GameObject o in live)
        {
            UICheckbox c = o.GetComponent<UICheckbox>();
            if (c != null) Console.WriteLine("checkbox " + o.name + ": " + (c.isChecked ? "on" : "off"));
            UIInput i = o.GetComponent<UIInput>();
            if (i != null) Console.WriteLine("input " + o.name + ": " + i.text);
        }
        Console.WriteLine("buttons " + string.Join(" ", live.Select(o => o.GetComponent<ButtonMessage>()).Where(b => b != null).Select(b => b.message)));
        // The sprites drawn see-through (alpha below 1), e.g. the sign-in icon while signed out.
        Console.WriteLine("faded " + string.Join(" ", live.Select(o => o.GetComponent<UISprite>()).Where(w => w != null && w.alpha < 1).Select(w => w.name + " " + w.alpha.ToString("0.##"))));
        // The tweens running, with their progress (0 at `from`, 1 at `to`).
        Console.WriteLine("tweens " + string.Join(" ", live.SelectMany(o => o.GetComponents<UITweener>()).Where(t => t.enabled).Select(t => t.name + " " + t.factor.ToString("F2"))));
        List<Camera> cams = live.Select(o => o.GetComponent<Camera>()).Where(c => c != null && c.enabled)
            .OrderBy(c => c == Camera.main ? 0 : 1).ToList();
        foreach (GameObject o in live)
        {
            Collider col = o.GetComponent<Collider>();
            if (col == null || !col.enabled) continue;
            foreach (Camera cam in cams)
            {
                // The point of the collider (a box may sit in front of its piece), where a finger hits it.
                Vector3 p = cam.WorldToScreenPoint(o.transform.TransformPoint(col is BoxCollider ? ((BoxCollider)col).center : Vector3.zero));
                if (p.z <= 0 || !cam.pixelRect.Contains(p)) continue;
                PS_level lv = o.GetComponent<PS_level>();
                Console.WriteLine("tap " + o.name + ": " + P(p) + (lv != null ? " level " + lv.worldNumber + "-" + lv.levelNumber + (lv.done ? " done" : lv.doable ? " doable" : " todo") : ""));
                break;
            }
        }
        // The pack selector's paths between levels (PackSelectorCamera.createArrayOfGround), by the state of the level they leave.
        var paths = live.Where(o => o.name.StartsWith("PS_Ground")).GroupBy(o => o.name.Substring(9).ToLower()).OrderBy(g => g.Key);
        if (paths.Any()) Console.WriteLine("paths " + string.Join(" ", paths.Select(g => g.Key + " " + g.Count())));
        if (PluginScript.Instance != null)
            Console.WriteLine("ads " + string.Join(" ", PluginScript.Instance.pubShown.Where(kv => kv.Value).Select(kv => kv.Key).OrderBy(k => k)));
        // The detail: the quality level and the main camera's noise effect (both lowered on a slow frame rate), and the
        // pixelation the camera carries during a jump into the next pack.
        NoiseEffect noise = Camera.main != null ? Camera.main.GetComponent<NoiseEffect>() : null;
        SimplePixelizer pix = Camera.main != null ? Camera.main.GetComponent<SimplePixelizer>() : null;
        Console.WriteLine("quality " + QualitySettings.names[QualitySettings.GetQualityLevel()] + (noise != null ? " noise " + (noise.enabled ? "on" : "off") : "")
            + (pix != null ? " pixelize " + pix.pixelize : ""));
        if (SoundManager.instance != null)
        {
            Console.WriteLine("music " + string.Join(" ", SoundManager.instance.audioSourceMusics.Where(s => s.isPlaying).Select(s => s.clip.name)));
            // The SoundManager's effects, then the scene's own sources (the managers' back sound).
            Console.WriteLine("sounds " + string.Join(" ", SoundManager.instance.audioSourceEffects.Where(s => s.isPlaying).Select(s => s.clip.name)
                .Concat(live.Select(o => o.GetComponent<AudioSource>()).Where(s => s != null && s.isPlaying && s.transform.parent != SoundManager.instance.transform).Select(s => s.clip.name))));
        }
        Mapp m = Mapp.instance;
        if (m != null && m.mapType != null && Live(m.gameObject))
        {
            int rl = -1, rc = -1;
            Ball b = m.ball != null && Live(m.ball) ? m.ball.GetComponent<Ball>() : null;
            if (b != null)
            {
                Vector3 p = b.transform.localPosition - Mapp.center;
                rl = (int)Mathf.Round(p.y / Mapp.DIST); rc = (int)Mathf.Round(p.x / Mapp.DIST);
                Console.WriteLine("robot line " + rl + " column " + rc + " direction " + b.direction + " (x " + p.x.ToString("F1") + " y " + p.y.ToString("F1") + ")");
            }
            bool demo = GameManager.instance != null && GameManager.instance.withinHomePlayer;
            Console.WriteLine("level " + (demo ? "home demo" : ManagerVars.world + "-" + ManagerVars.level) + " (" + m.height + " lines, top line first; @ robot)");
            // What is there now, not the level's text: a piece gone or on its way to the HUD (a gem, the key) is '.', a
            // hole raised into a bridge '=', an enemy shows where it stands.
            char[,] grid = new char[m.height, m.width];
            for (int l = 0; l < m.height; l++)
                for (int c = 0; c < m.width; c++)
                {
                    GameObject g = m.map[l, c];
                    FlipObject f = g != null ? g.GetComponent<FlipObject>() : null;
                    grid[l, c] = f == null || f.alreadyCaught || f.type == Mapp.E ? '.' : f.type == Mapp.HOLE && g.transform.localPosition.z < 1 ? '=' : f.type;
                }
            foreach (EnemyScript e in live.Select(o => o.GetComponent<EnemyScript>()).Where(e => e != null))
            {
                Vector3 p = m.parent.InverseTransformPoint(e.transform.position) - Mapp.center;
                int l = (int)Mathf.Round(p.y / Mapp.DIST), c = (int)Mathf.Round(p.x / Mapp.DIST);
                if (l >= 0 && l < m.height && c >= 0 && c < m.width) grid[l, c] = Mapp.E;
            }
            if (rl >= 0 && rl < m.height && rc >= 0 && rc < m.width) grid[rl, rc] = '@';
            for (int l = m.height - 1; l >= 0; l--)
                Console.WriteLine(new string(Enumerable.Range(0, m.width).Select(c => grid[l, c]).ToArray()));
            // The HUD's gem count: the gems taken in this run on top of the level's saved score.
            if (!demo && GameManager.instance != null) Console.WriteLine("hud gems " + GameManager.instance.goalsCaugth + "/" + m.goals);
        }
    }

    static void Prefs()
    {
        foreach (KeyValuePair<string, string> kv in PlayerPrefs.All().OrderBy(k => k.Key, StringComparer.Ordinal))
            Console.WriteLine(kv.Key + "=" + kv.Value);
    }
}
