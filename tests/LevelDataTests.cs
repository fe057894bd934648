/*
 * Reads every level of packs 1 to 10 through a real MapsParser and checks both grids of each
 * level: ground cells only 1 or 2, one to nine gems, a single key, a finish, and a start arrow
 * matching the edge the previous level's finish leaves by. The gems of all 24 levels of a pack
 * must add up to ManagerVars.getGemsInPack.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The shipped levels, read the way the game reads them (MapsParser.getLevel).</summary>
public class LevelDataTests
{
    // The way the robot leaves a finish on an edge: by its row first, then its column.
    static char exit(string[] rows, int line, int column)
    {
        // A finish in a corner, say row 0 column 0, counts as leaving upward, since rows are
        // tested before columns.
        if (line == rows.Length - 1) return 'v';
        if (line == 0) return '^';
        return column == 0 ? '<' : '>';
    }

    [Fact]
    public void everyLevelHasStartKeyAndFinishJoinsTheNextStartAndEachPackHoldsItsGems()
    {
        Engine.Reset();
        MapsParser parser = new GameObject("parser").AddComponent<MapsParser>();
        for (int pack = 1; pack <= 10; pack++)
        {
            int gems = 0;
            char previousExit = ' ';
            for (int level = 0; level < 24; level++)
            {
                string[] grids = parser.getLevel(pack, level);
                Assert.True(grids[0].All(c => c == '1' || c == '2' || c == '\n'), pack + "-" + level + " grounds yellow and blue");
                string[] rows = grids[1].Split('\n');
                string content = grids[1];
                int levelGems = content.Count(c => c == 'G');
                Assert.InRange(levelGems, 1, 9);
                gems += levelGems;
                Assert.Equal(1, content.Count(c => c == 'K'));
                // The start is the first arrow found, scanning rows from top to bottom.
                int startLine = rows.ToList().FindIndex(r => r.IndexOfAny("<>^v".ToCharArray()) >= 0);
                char start = rows[startLine][rows[startLine].IndexOfAny("<>^v".ToCharArray())];
                if (level > 0) Assert.True(previousExit == start, pack + "-" + level + " starts " + start + " after an exit " + previousExit);
                int finishLine = rows.ToList().FindIndex(r => r.Contains('F'));
                Assert.True(finishLine >= 0, pack + "-" + level + " has a finish");
                previousExit = exit(rows, finishLine, rows[finishLine].IndexOf('F'));
            }
            Assert.Equal(ManagerVars.getGemsInPack(pack), gems);
        }
    }
}
