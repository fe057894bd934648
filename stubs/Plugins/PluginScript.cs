// Stands in for the platform plug-in's PluginScript (ads, games-service sign-in, achievements, cloud save, sharing,
// analytics). No accounts: sign-in is signed out until GPGSLogin, which signs in on the next frame; achievements
// and increments are recorded in listAchievements and listed by showAchievements; each ad slot's shown state is
// kept in pubShown; the cloud record is the file <Engine.prefsPath>.cloud, written by saveDataForCloud. As the
// native plug-in calls back by message, the object named "ManagerCloud" gets authenticationSucceededEvent on
// sign-in, and loadDatas(byte[] record) once initCloud has been called and the user is signed in (when a record
// exists). Requests that a phone would show (share, links, rating, tracking...) print one line on standard output.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class PluginScript : MonoBehaviour
{
    public class Achievement
    {
        public string idIOS;
        public bool unlocked;
        public int steps;
    }

    // Created by the first scene and kept.
    public static PluginScript Instance;
    // The game's achievements, by the index ManagerAchievments uses (0..34).
    public List<Achievement> listAchievements = new List<Achievement>();
    public Dictionary<int, bool> pubShown = new Dictionary<int, bool>();
    public bool isSignedIn;
    bool cloudReady, cloudAsked;
    int loginFrame = -1;   // the frame the sign-in was asked in (-1: none); answered on a later frame

    public static string cloudPath { get { return Engine.prefsPath + ".cloud"; } }

    void Awake()
    {
        if (Instance != null && Instance != this) { Destroy(gameObject); return; }
        Instance = this;
        DontDestroyOnLoad(gameObject);
        for (int i = 0; i < 35; i++) listAchievements.Add(new Achievement { idIOS = "achievement" + i });
    }

    // What the native side answers arrives a frame later, as its messages do.
    void Update()
    {
        if (loginFrame >= 0 && Engine.frame > loginFrame)
        {
            loginFrame = -1;
            isSignedIn = true;
            cloudAsked = cloudReady;
            Send("authenticationSucceededEvent", null);
        }
        if (cloudAsked && File.Exists(cloudPath)) Send("loadDatas", File.ReadAllBytes(cloudPath));
        cloudAsked = false;
    }

    static void Send(string method, byte[] arg)
    {
        GameObject receiver = GameObject.Find("ManagerCloud");
        if (receiver == null) return;
        if (arg == null) receiver.SendMessage(method);
        else receiver.SendMessage(method, arg);
    }

    static void Say(string what) { Console.WriteLine("PluginScript." + what.Replace('\n', ' ')); }

    public void showPub(int index, int x, int y) { pubShown[index] = true; }
    public void hidePub(int index) { pubShown[index] = false; }

    public void submitAchievement(int i) { listAchievements[i].unlocked = true; }
    public void submitAchievementIncrement(int i, int steps) { listAchievements[i].steps += steps; }

    public void resetAchievement()
    {
        Say("resetAchievement");
        foreach (Achievement a in listAchievements) { a.unlocked = false; a.steps = 0; }
        CollectionEventManager.achievments_step.Clear();
    }

    public void showAchievements()
    {
        List<string> held = new List<string>();
        foreach (Achievement a in listAchievements)
            if (a.unlocked || a.steps != 0) held.Add(a.idIOS + (a.unlocked ? " unlocked" : "") + " steps=" + a.steps);
        Say("showAchievements " + (held.Count == 0 ? "(none)" : string.Join(", ", held)));
    }

    public void GPGSLogin()
    {
        Say("GPGSLogin");
        if (!isSignedIn && loginFrame < 0) loginFrame = Engine.frame;
    }

    public void initCloud()
    {
        cloudReady = true;
        cloudAsked = isSignedIn;
    }

    public void saveDataForCloud(byte[] datas) { File.WriteAllBytes(cloudPath, datas); }

    public void showPromo() { Say("showPromo"); }
    public void showMoreGames() { Say("showMoreGames"); }
    public void showOtherGames() { Say("showOtherGames"); }
    public void showAsk4Rate() { Say("showAsk4Rate"); }
    public void showFacebook(string page) { Say("showFacebook " + page); }
    public void share(string text, string subject, string title, string url) { Say("share text=" + text + " subject=" + subject + " title=" + title + " url=" + url); }
    public void track(string s) { Say("track " + s); }
}
