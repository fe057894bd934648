using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the player as a player runs it: its own process, commands on standard input, the screen
/// on standard output, its PlayerPrefs in a file of the test's own.
/// </summary>
public class PlayerRun
{
    public readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".txt");
    public string output = "";
    public string workDir = "";   // the player's working directory (where files it names by relative path go); "" is the test's own

    public string run(string commands, params string[] args)
    {
        var info = new ProcessStartInfo("dotnet") { RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, WorkingDirectory = workDir };
        info.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        info.ArgumentList.Add("--prefs");
        info.ArgumentList.Add(prefs);
        foreach (string a in args) info.ArgumentList.Add(a);
        using (Process p = Process.Start(info))
        {
            var err = p.StandardError.ReadToEndAsync();
            p.StandardInput.Write(commands.Replace(";", "\n") + "\n");
            p.StandardInput.Close();
            output = p.StandardOutput.ReadToEnd();
            p.WaitForExit();
            err.Wait();
        }
        return output;
    }

    /// <summary>The PlayerPrefs the run left in its file, read from the file itself: each line's key and value as written.</summary>
    public Dictionary<string, string> prefsFile()
    {
        return File.ReadAllLines(prefs).Select(l => l.Split('\t')).Where(f => f.Length >= 3)
            .ToDictionary(f => f[0], f => f[2]);
    }

    /// <summary>The screens printed by the run, in order.</summary>
    public List<string> screens()
    {
        return output.Split("\nscene ").Select((s, i) => i == 0 ? s : "scene " + s).Where(s => s.StartsWith("scene ")).ToList();
    }
}
