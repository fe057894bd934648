// Scene "Menu": what the menu scripts (ManagerMenu, HomePlayer, PackSelectorCamera, PS_*, ScoreLoader) reach
// through their fields, GetComponent(InChildren), tags and Find; art is blank.
using UnityEngine;

static class MenuScene
{
    // The pack selector's prefabs (assets, kept across loads of the scene: the Spawner pools copies of them).
    static GameObject levelTodo, levelDoable, levelDone, world, groundTodo, groundDoable, groundDone, descDone, descTodo, descDoable, arrow;

    public static void Build()
    {
        Common.KeptManagers();
        Camera cam = Common.MainCamera();
        Effects.Scene();

        // The pack selector hangs under the main camera (StaticGetChild.t): world nodes put the current world's
        // grid of markers (x 0..30, y 0..50, 10 apart, at z -39 in the node) 74 units in front of the camera.
        GameObject ps = Common.Obj("PackSelector", cam.gameObject);
        ps.transform.localPosition = new Vector3(-11.2f, -42f, 113f);
        Common.Obj("Spotlight", ps);
        cam.GetComponent<StaticGetChild>().t = ps;
        ps.SetActive(false);

        // The title, seen by its own camera (tagged "titlecamera") away from the level.
        GameObject titleCam = Common.Obj("TitleCamera", null, typeof(Camera));
        titleCam.tag = "titlecamera";
        titleCam.transform.position = new Vector3(1000, 0, -10);
        GameObject title = Common.Obj("Title", titleCam, typeof(TweenScale), typeof(BoxCollider));
        title.transform.localPosition = new Vector3(0, 3, 10);
        title.GetComponent<BoxCollider>().size = new Vector3(6, 2, 1);
        TweenScale ts = title.GetComponent<TweenScale>();
        ts.to = new Vector3(1.2f, 1.2f, 1.2f); ts.duration = 0.2f; ts.enabled = false;
        Common.Label("LabelTitle", title, "SpaceMaze");
        cam.GetComponent<DeactivateList>().objs.Add(titleCam);

        // The home demo: a level of world 1 playing by itself.
        GameObject demo = GameScene.BuildLevelSystem(true);

        GameObject ui = Common.Obj("UI Root", null);
        GameObject mm = Common.Obj("ManagerMenu", ui, typeof(ManagerMenu), typeof(HomePlayer), typeof(AudioSource));
        ManagerMenu m = mm.GetComponent<ManagerMenu>();
        mm.GetComponent<AudioSource>().clip = Common.Clip("SFX_Back");   // the back sound (applyBack)
        HomePlayer hp = mm.GetComponent<HomePlayer>();
        hp.cam = cam.gameObject;
        hp.parent = demo;
        hp.moveCam = false;   // activate() (home panel shown) starts the orbit
        m.title = title;
        ts.eventReceiver = mm; ts.callWhenFinished = "titleBounce1";   // each end of the title's tween steps its bounce

        m.UIHome = Panel("UIHome", ui);
        Common.Button("onClickBtnPlay", m.UIHome, "Play");
        Common.Button("onClickBtnGameCenter", m.UIHome, "Achievements");
        Common.Button("onClickBtnShare", m.UIHome, "Share");
        Common.Button("OnClickBtnFacebook", m.UIHome, "Facebook");

        m.UIDownButtons = Panel("UIDownButtons", ui);
        m.downButtonsAndroid = Common.Obj("DownButtonsAndroid", m.UIDownButtons);
        Common.Button("onBtnClickSettings", m.downButtonsAndroid, "Settings");
        Common.Button("onClickBtnMoreGames", m.downButtonsAndroid, "MoreGames");
        Common.Button("onClickBtnOtherGames", m.downButtonsAndroid, "OtherGames");
        m.iconGameCenterAndroid = Common.Obj("IconGameCenterAndroid", m.downButtonsAndroid, typeof(UISprite));
        m.downButtonsIOS = Common.Obj("DownButtonsIOS", m.UIDownButtons);

        m.UISettings = Panel("UISettings", ui);
        Common.Label("LabelSettings", m.UISettings, "Settings");
        m.checkboxMusic = Common.Button("onClickBtnMusic", m.UISettings, "Music");
        m.checkboxMusic.AddComponent<UICheckbox>();
        m.checkboxSFX = Common.Button("onClickBtnSound", m.UISettings, "Sound");
        m.checkboxSFX.AddComponent<UICheckbox>();
        m.iconGameCenterInSettings = Common.Button("onClickBtnGameCenter", m.UISettings, "Achievements").AddComponent<UISprite>();
        Common.Button("onClickBtnBeta", m.UISettings, "Beta");
        Common.Button("onClickBtnFeedBacks", m.UISettings, "Feedback");
        GameObject input = Common.Obj("DebugInput", m.UISettings, typeof(UIInput));
        m.debugInput = input.GetComponent<UIInput>();
        Common.Button("onClickDebug", m.UISettings, "Debug");

        m.UIQuit = Panel("UIQuit", ui);
        Common.Label("LabelQuit", m.UIQuit, "QuitConfirm");
        Common.Button("onClickBtnQuitYes", m.UIQuit, "Yes");
        Common.Button("onClickBtnQuitNo", m.UIQuit, "No");

        m.UIBack = Panel("UIBack", ui);
        Common.Button("onClickBtnBack", m.UIBack, "Back");

        // The ad holder: shown behind settings, quit and the pack selector. The code reaches its AdsSprite by
        // GetComponentInChildren once it shows the holder.
        m.adsSpriteHolder = Common.Obj("AdsSpriteHolder", ui, typeof(AdsSprite));
        GameManager gm = demo.GetComponentInChildren<GameManager>();
        if (gm != null && gm.adsSpriteHolder == null) gm.adsSpriteHolder = m.adsSpriteHolder;

        // The pack selector panel.
        m.UIPacks = Panel("UIPacks", ui);
        PackSelectorCamera p = Common.Obj("PackSelectorCamera", m.UIPacks, typeof(PackSelectorCamera)).GetComponent<PackSelectorCamera>();
        p.parent = ps;
        p.labelWorld = Common.Label("LabelWorld", m.UIPacks, "");
        p.labelStats = Common.Label("LabelStats", m.UIPacks, "");
        p.numberOfGemsTotal = Common.Label("LabelGemsTotal", m.UIPacks, "");
        p.locker = Common.Obj("Locker", m.UIPacks, typeof(UISprite));
        p.lockerNumberOfGems = Common.Label("LabelLockerGems", p.locker, "");
        p.previousPack = Arrow("onClickBtnPrevious", m.UIPacks);
        p.nextPack = Arrow("onClickBtnNext", m.UIPacks);
        p.previousPack2 = Arrow("PreviousPack2", m.UIPacks);
        p.nextPack2 = Arrow("NextPack2", m.UIPacks);
        Common.Button("onClickBtnProgression", m.UIPacks, "Progression");
        Prefabs();
        p.instance_levelTODO = levelTodo; p.instance_levelDOABLE = levelDoable; p.instance_levelDONE = levelDone;
        p.instancePS_parent = world;
        p.instanceGroundYellowTODO = groundTodo; p.instanceGroundYellowDOABLE = groundDoable; p.instanceGroundYellowDONE = groundDone;
        p.instance_descrDone = descDone; p.instance_descrToDo = descTodo; p.instance_descrDoable = descDoable;
        p.instance_arrow = arrow;

        // The scores (progression) panel.
        m.UIHighScores = Panel("UIHighScores", ui);
        ScoreLoader sl = m.UIHighScores.AddComponent<ScoreLoader>();
        sl.labelsGems = new UILabel[10];
        for (int i = 0; i < 10; i++) sl.labelsGems[i] = Common.Label("LabelGemsWorld" + (i + 1), m.UIHighScores, "");
        Common.Button("onClickBtnGameCenterFromStats", m.UIHighScores, "Achievements");

        // Quality drop on a slow frame rate.
        Common.Obj("FPSDisplay", null, typeof(FPSDisplay)).GetComponent<FPSDisplay>().changeQuality = true;
    }

    static GameObject Panel(string name, GameObject parent)
    {
        return Common.Obj(name, parent, typeof(UIPanel));
    }

    // A world arrow: a sprite that fades (TweenAlpha) at the ends of the worlds' range.
    static UISprite Arrow(string name, GameObject parent)
    {
        GameObject a = name.StartsWith("on") ? Common.Button(name, parent, null) : Common.Obj(name, parent);
        a.AddComponent<TweenAlpha>().enabled = false;
        return a.AddComponent<UISprite>();
    }

    static void Prefabs()
    {
        if (levelTodo != null) return;
        levelTodo = Level("PS_LevelTodo", false, false);
        levelDoable = Level("PS_LevelDoable", true, false);
        levelDone = Level("PS_LevelDone", false, true);
        world = Engine.CreatePrefab("PS_World");
        world.AddComponent<PS_nextWorld>();
        groundTodo = Engine.CreatePrefab("PS_GroundTodo"); groundTodo.AddComponent<Ground>();
        groundDoable = Engine.CreatePrefab("PS_GroundDoable"); groundDoable.AddComponent<Ground>();
        groundDone = Engine.CreatePrefab("PS_GroundDone"); groundDone.AddComponent<Ground>();
        descDone = Desc("PS_DescDone");
        descTodo = Desc("PS_DescTodo");
        descDoable = Desc("PS_DescDoable");
        arrow = Engine.CreatePrefab("PS_Arrow");
    }

    // A level marker: tapped through Camera.main (PackSelectorCamera.rayCastNear).
    static GameObject Level(string name, bool doable, bool done)
    {
        GameObject g = Engine.CreatePrefab(name);
        PS_level l = g.AddComponent<PS_level>();
        l.doable = doable;
        l.done = done;
        g.AddComponent<SphereCollider>();
        return g;
    }

    // A level's number and gem (PS_Desc).
    static GameObject Desc(string name)
    {
        GameObject g = Engine.CreatePrefab(name);
        PS_Desc d = g.AddComponent<PS_Desc>();
        d.number = Common.Label("Number", g, "");
        d.gem = Common.Obj("Gem", g, typeof(UISprite));
        return g;
    }
}
