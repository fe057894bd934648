using UnityEngine;

/// <summary>
/// The tutorial of the first levels of world 1: tutorial n is level n-1. Each tutorial is a row of
/// steps, one a thing to do; a step shows its hint on the ManagerUI.UITuto panel and keeps its lock
/// set until the game clears it when the player does that thing (Mapp.action, Ball.hit, GameManager).
/// </summary>
public class Tuto : MonoBehaviour
{
    private static Tuto _instance;

    public static Tuto instance
    {
        get { return _instance; }
    }

    // The hint's label on the UITuto panel.
    public UILabel labelTuto;

    // The tutorial of this level, 1 to 8; 0 on any other level.
    public int ISATUTO;
    public bool running;
    // Set once nothing is left to teach but leaving: in tutorials 1 and 2 the robot passes the open
    // finish only then (Ball.hit).
    public bool noMoreTuto;
    // The robot is held while the step waits for a tap on a flip, the robot or the accelerate button
    // (Mapp.Update).
    public bool tutoIsLocking;

    public bool lock_tapSpawn;
    public bool lock_tapFlip;
    public bool lock_tapRobot;
    public bool lock_foundGem;
    public bool lock_foundKey;
    public bool lock_useTeleport;
    public bool lock_tapButtonAccelerate;
    public bool lock_leaveLevel;

    // Tutorial n's steps in the order its level meets them: S tap the start, G take a gem, K take the
    // key, F tap a flip, R tap the robot, A press the accelerate button, T go through a teleport,
    // L leave through the finish. The hint of step i of tutorial n has the text key "Tuto<n>_<i>".
    static string[] STEPS = { "", "SGKL", "SFL", "SRAL", "STL", "SF", "SFL", "SRL", "SAL" };
    const string HELD = "FRA";

    int step;

    void Awake()
    {
        // Mapp asks for the tutorial while the first map is built, before any Start has run.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    public static bool isATutoLevel(int world, int level)
    {
        return world == 1 && level >= 0 && level < STEPS.Length - 1;
    }

    public bool isATutoLevel()
    {
        return isATutoLevel(ManagerVars.world, ManagerVars.level);
    }

    /// <summary>
    /// Called when a level is built or restarted and the robot placed at its start: starts this
    /// level's tutorial from its first step, or none.
    /// </summary>
    public void init()
    {
        ISATUTO = isATutoLevel() ? ManagerVars.level + 1 : 0;
        string steps = STEPS[ISATUTO];
        lock_tapSpawn = steps.Contains("S");
        lock_foundGem = steps.Contains("G");
        lock_foundKey = steps.Contains("K");
        lock_tapFlip = steps.Contains("F");
        lock_tapRobot = steps.Contains("R");
        lock_tapButtonAccelerate = steps.Contains("A");
        lock_useTeleport = steps.Contains("T");
        lock_leaveLevel = steps.Contains("L");
        running = ISATUTO != 0;
        noMoreTuto = !running;
        tutoIsLocking = false;
        step = -1;
        ManagerUI.instance.UITuto.SetActive(running);
        Update();
    }

    bool locked(char s)
    {
        switch (s)
        {
            case 'S': return lock_tapSpawn;
            case 'G': return lock_foundGem;
            case 'K': return lock_foundKey;
            case 'F': return lock_tapFlip;
            case 'R': return lock_tapRobot;
            case 'A': return lock_tapButtonAccelerate;
            case 'T': return lock_useTeleport;
            case 'L': return lock_leaveLevel;
        }
        return false;
    }

    void Update()
    {
        if (!running)
        {
            // Resume and restart show the panel on any tutorial level; it stays hidden once done.
            if (ISATUTO != 0)
            {
                ManagerUI.instance.UITuto.SetActive(false);
            }
            return;
        }
        // The step is the first one still locked, so a thing done ahead of its hint is not asked again.
        string steps = STEPS[ISATUTO];
        int i = 0;
        while (i < steps.Length && !locked(steps[i]))
        {
            i++;
        }
        noMoreTuto = i == steps.Length || steps[i] == 'L';
        if (i == steps.Length)
        {
            running = false;
            tutoIsLocking = false;
            ManagerUI.instance.UITuto.SetActive(false);
            return;
        }
        if (i != step)
        {
            step = i;
            labelTuto.text = TextManager.translate["Tuto" + ISATUTO + "_" + i];
        }
        // Held a cell past the start: on the start a tap takes the start, not the robot.
        tutoIsLocking = GameManager.alive && HELD.IndexOf(steps[i]) >= 0
            && (Mapp.instance.ball.transform.position - Mapp.instance.spawnObj.transform.position).magnitude >= Mapp.DIST;
    }
}
