// Edit mode: the designer's side, what Unity's editor does outside play. The scene "Editor" holds the level editor
// (LevelEditor, run by the editor: only [ExecuteInEditMode] scripts get Update, Application.isPlaying false) and the
// object "Objects" its pieces go under; the designer drops the game's own pieces (GameManager's prefabs) there, ticks
// the editor's inspector flags and lets editor frames pass. Also the designer's look at a level bank (PackGeneratorFile).
//   edit WIDTH HEIGHT FILE   edit mode, the editor's scene with that level size and file number
//   place PIECE X Y          a piece under Objects at (X, Y): PIECE is a content character, its FlipObject type as
//                            Mapp gives it ('/', 'G', '>', '$', ...), or a prefab's field name (instanceArrow)
//   tick FLAG                resetGround, resetAll, saveToFile or loadFile (acted on at the next editor frame)
//   pieces                   the editor's flags, the reload request, the grounds and each other piece
//   generator NAME           PackGeneratorFile.init(NAME): its records, each with its level's text
using System;
using System.Linq;
using UnityEngine;

static class EditorScene
{
    static int width, height, fileNumber;
    static LevelEditor editor;
    static Transform objects;

    // The prefab of each content character, as Mapp.createMap picks them (walls and corners: a wall cube).
    static readonly string[] kinds = { "$1234|-:CubeWallYellow", "\\/:Flip", "eb:FlipAuto", "UDLR:OneDirection", "<>^v:Spawn",
        "G:Goal", "K:Key", "T:Teleport", "E:Ennemy", "F:Finish", "H:Hole", "opiu:QuarterWallYellow", "Aa:Pipe",
        "x:ButtonRed", "y:ButtonBlue", "w:ButtonYellow", "z:ButtonHole", "X:DoorRed", "Y:DoorBlue", "W:DoorYellow" };
    static readonly string[] flags = { "resetGround", "resetAll", "saveToFile", "loadFile" };

    static void Build()
    {
        objects = Common.Obj("Objects", null).transform;
        editor = Common.Obj("LevelEditor", null, typeof(LevelEditor)).GetComponent<LevelEditor>();
        editor.width = width;
        editor.height = height;
        editor.fileNumber = fileNumber;
        editor.instanceGroundIn = GameScene.Pooled("instanceGroundYellow1");
        editor.instanceGroundOut = GameScene.Pooled("instanceGroundBlue1");
        editor.parent = objects;
    }

    public static void Run(string cmd, string arg)
    {
        string[] a = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        if (cmd == "generator") { Generator(arg); return; }
        if (cmd == "edit")
        {
            width = int.Parse(a[0]); height = int.Parse(a[1]); fileNumber = int.Parse(a[2]);
            Engine.editMode = true;
            Engine.RegisterScene("Editor", Build);
            Engine.LoadScene("Editor");
            return;
        }
        if (!editor) { Console.WriteLine("not in edit mode"); return; }
        if (cmd == "place")
        {
            string kind = a[0].Length == 1 ? kinds.FirstOrDefault(k => k.Substring(0, k.LastIndexOf(':')).Contains(a[0][0])) : null;
            GameObject g = (GameObject)UnityEngine.Object.Instantiate(GameScene.Pooled(kind != null ? "instance" + kind.Substring(kind.LastIndexOf(':') + 1) : a[0]));
            g.transform.parent = objects;
            g.transform.localPosition = new Vector3(float.Parse(a[1]), float.Parse(a[2]), 0);
            if (kind != null)
            {
                g.GetComponent<FlipObject>().type = a[0][0];
                g.GetComponent<FlipObject>().typeEnum = LevelEditor.convertToEnum(a[0][0]);
            }
        }
        else if (cmd == "tick")
        {
            if (flags.Contains(arg)) typeof(LevelEditor).GetField(arg).SetValue(editor, true);
            else Console.WriteLine("no flag " + arg);
        }
        else Print();
    }

    static string V(Vector3 v) { return v.x.ToString("0.##") + " " + v.y.ToString("0.##") + " " + v.z.ToString("0.##"); }

    static void Print()
    {
        Console.WriteLine("editor " + editor.width + "x" + editor.height + " file " + editor.fileNumber + " "
            + string.Join(" ", flags.Select(f => f + "=" + typeof(LevelEditor).GetField(f).GetValue(editor))) + " reload=" + MapsParser.reload);
        Transform[] kids = objects.Cast<Transform>().ToArray();
        Console.WriteLine("grounds " + kids.Count(k => k.GetComponent<Ground>() != null) + " at z "
            + string.Join(" ", kids.Where(k => k.GetComponent<Ground>() != null).Select(k => k.localPosition.z).Distinct()));
        // Each other piece: its type, where it stands, its line and column, its turn (where its x and y axes point), its scale.
        foreach (Transform k in kids.Where(k => k.GetComponent<Ground>() == null))
        {
            FlipObject f = k.GetComponent<FlipObject>();
            Console.WriteLine("piece " + k.name + (f != null ? " " + f.type + " " + f.typeEnum : "") + " at " + V(k.localPosition)
                + (f != null ? " line " + f.line + " column " + f.column : "") + " x->" + V(k.localRotation * Vector3.right)
                + " y->" + V(k.localRotation * Vector3.up) + " scale " + V(k.localScale));
        }
    }

    static void Generator(string name)
    {
        PackGeneratorLevel[] pack;
        try { pack = new PackGeneratorFile().init(name); }
        catch (Exception x) { Console.WriteLine("generator " + name + ": " + x.GetType().Name); return; }
        foreach (PackGeneratorLevel l in pack)
            Console.Write("record " + l.location + " diff " + l.diff + " start " + l.start + " finish " + l.finish + "\n" + l.datas);
    }
}
