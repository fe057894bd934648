using System;
using System.IO;
using System.Linq;
using Xunit;

/// <summary>The designer's tools: the level editor in edit mode, the pack generator's input.</summary>
public class DesignerTests
{
    static string[] levels = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "pack0001.txt")).Split("\n@@@@@@@@\n");

    // The editor writes to the relative path the code names: in the player's working directory, a file whose name holds
    // the backslashes.
    static string saved(string dir, string name) { return File.ReadAllText(Path.Combine(dir, "Assets\\Resources\\" + name + ".txt")); }

    [Fact]
    public void editorLaysOutALevelPieceByPieceAndSavesItsGrids()
    {
        string[] rows = levels[3].Split("\n--------\n")[1].Split('\n');
        int h = rows.Length, w = rows[0].Length;
        string dir = Directory.CreateTempSubdirectory("editor").FullName;
        var player = new PlayerRun { workDir = dir };
        // Each piece dropped a little off its cell (right and down): pieces snap to the cell, walls to its lower right corner.
        string places = string.Concat(rows.SelectMany((r, i) => r.Select((ch, c) => ch == '.' ? "" : FormattableString.Invariant($"place {ch} {c + 0.3} {h - 1 - i - 0.4};"))));
        player.run("edit " + w + " " + h + " 5;" + places + "tick resetGround;frames 1;tick saveToFile;tick loadFile;frames 1;pieces");

        Assert.Contains("resetGround=False resetAll=False saveToFile=False loadFile=False reload=True", player.output);
        Assert.Contains("grounds " + w * h + " at z 0.5\n", player.output);
        // The content grid is the level's grid but for its walls ('$'), which the wall grid holds on the cells' edges.
        Assert.Equal(string.Concat(rows.Select(r => r.Replace('$', '.') + "\n")), saved(dir, "test5"));
        Assert.Equal(new string('.', w + 1) + "\n" + string.Concat(rows.Select(r => "." + new string(r.Select(ch => ch == '$' ? '$' : '.').ToArray()) + "\n")),
            saved(dir, "testWall5"));
        Assert.Equal(string.Concat(Enumerable.Repeat(new string('G', w) + "\n", h)), saved(dir, "testGround5"));
        Assert.Equal(w + "\n" + h, saved(dir, "testDatas5"));
        Directory.Delete(dir, true);
    }

    [Fact]
    public void resetGroundReplacesTheGroundsAndResetAllKeepsOnlyKeptPieces()
    {
        var player = new PlayerRun();
        player.run("edit 4 3 1;place / 1.4 0.6;place $ 2.4 1;place o 3 1.7;place instanceArrow 0.2 0.2;tick resetGround;frames 1;tick resetGround;frames 2;pieces;"
            + "tick resetAll;frames 1;pieces");
        string[] s = player.output.Split("editor ");
        Assert.Contains("grounds 12 at z 0.5\n", s[1]);
        Assert.Contains("piece instanceCubeWallYellow(Clone) $ WALL at 2.5 1.5 0 line 2 column 3 x->1 0 0 y->0 1 0 scale 1.1 0.1 0.5", s[1]);
        Assert.Contains("piece instanceFlip(Clone) / FLIPRIGHT at 1 1 0 line 1 column 1 x->0 0 -1 y->0.71 0.71 0", s[1]);
        Assert.Contains("piece instanceQuarterWallYellow(Clone) o QUARTERWALLDOWNRIGHT at 3 2 0 line 2 column 3 x->0 -1 0 y->1 0 0", s[1]);
        Assert.Contains("piece instanceArrow(Clone)", s[1]);
        // Grounds go by their tag, pieces that are not FlipObjects, Grounds or the robot go; FlipObjects not marked stay.
        Assert.Contains("grounds 0 at z \n", s[2]);
        Assert.DoesNotContain("instanceArrow", s[2]);
        Assert.Contains("piece instanceFlip(Clone) / FLIPRIGHT", s[2]);
        Assert.Contains("piece instanceCubeWallYellow(Clone) $ WALL", s[2]);
    }

    [Fact]
    public void everyPieceTheEditorSavesReadsBackAsThatPiece()
    {
        foreach (LevelEditor.MapChar m in Enum.GetValues<LevelEditor.MapChar>())
            if (LevelEditor.convertFromEnum(m) != '.') Assert.Equal(m, LevelEditor.convertToEnum(LevelEditor.convertFromEnum(m)));
    }

    [Fact]
    public void generatorSplitsTheLevelBankIntoItsLevels()
    {
        string bank = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", "build", "levels", "1_RR.txt"));
        var player = new PlayerRun();
        player.run("generator 1_RR");
        string[] heads = player.output.Split('\n').Where(l => l.StartsWith("record ")).ToArray();
        // One record a level, each level's text ending in the separator: together they are the bank; its trailing
        // separator adds no empty level.
        Assert.EndsWith("\n@@@@@@@@\n", bank);
        Assert.Equal(bank.Split("\n@@@@@@@@\n").Length - 1, heads.Length);
        Assert.Equal(Enumerable.Range(0, heads.Length).Select(i => "record 1_RR-" + i + " diff 1 start R finish R"), heads);
        Assert.Equal(bank, string.Join("\n", player.output.Split('\n').Where(l => !l.StartsWith("record "))));
    }

    [Fact]
    public void generatorFailsOnAMissingBankOrANameNotDiffUnderscoreStartFinish()
    {
        var player = new PlayerRun();
        player.run("generator 1_UD;generator RR");
        Assert.Equal("generator 1_UD: NullReferenceException\ngenerator RR: FormatException\n", player.output);
    }
}
