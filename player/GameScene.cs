// Scene "Game": what the game scripts (GameManager, Mapp, MapsParser, Ball, FlipObject, ManagerUI, UIEndPack, Tuto, ...)
// reach through their fields, GetComponent(InChildren), GetChild and Camera.main; art is blank. The level system
// (GameManager, Mapp, MapsParser and the prefabs GameManager pools) also plays the Menu scene's home demo.
using System;
using System.Collections.Generic;
using UnityEngine;
using MapChar = LevelEditor.MapChar;

static class GameScene
{
    // The layers taps are cast on (GameManager.rayCastNear): the pieces a tap acts on (the start, flips, open doors:
    // Mapp.action) on 8; the robot on 12, tried only when no piece was hit, so a tap on the start launches the robot
    // that waits on it rather than turning it round.
    const int PieceLayer = 8, RobotLayer = 12;

    // The prefabs GameManager pools, by its field name: assets made once, shared by the Menu's demo and the Game scene,
    // as the Spawner pools copies by name and keeps them across scenes.
    static Dictionary<string, GameObject> prefabs;
    static Material[] glows;   // elecYellow1/2, elecBlue1/2, elecRed1/2, goalMat: shared materials GameManager pulses
    static GameObject hudGoal, hudGoalDoor;   // ManagerUI's pooled HUD gem and empty slot marker

    public static void Build()
    {
        Common.KeptManagers();
        Common.MainCamera().gameObject.AddComponent<ManagerCamera>();
        Effects.Scene();
        Prefabs();

        // The NGUI root in pixels (800 px to 2 units, as NGUI's UIRoot scales), far from the level, seen by the
        // HUD camera from where the screen's 800 px fill its 60° view. Built before the level: ManagerUI and Tuto
        // must be started when the first map is built (MapsParser.Start -> GameManager.init).
        GameObject root = Common.Obj("UI Root", null);
        root.transform.position = new Vector3(10000, 10000, 0);
        root.transform.localScale = Vector3.one * (2f / Engine.screenHeight);
        GameObject mui = Common.Obj("ManagerUI", root, typeof(ManagerUI), typeof(AudioSource));
        ManagerUI m = mui.GetComponent<ManagerUI>();
        mui.GetComponent<AudioSource>().clip = Common.Clip("SFX_Back");
        GameObject cam = Common.Obj("CameraHUD", root, typeof(Camera));
        cam.transform.localPosition = new Vector3(0, 0, -Engine.screenHeight / 2f / Mathf.Tan(30 * Mathf.Deg2Rad));
        m.cameraHUD = cam.GetComponent<Camera>();
        m.hudGoal = hudGoal;
        m.hudGoalDoor = hudGoalDoor;

        // HUD: pause, accelerate (held: its release sends onBtnClickReleaseAccelerate), the 9 gem slots along the top.
        GameObject hud = Common.Obj("UIHud", root);
        m.panelHud = Panel("PanelHud", hud, 800);
        m.hudButtonPause = Faded(Common.Button("onBtnClickPause", m.panelHud.gameObject, null), 200, 360);
        m.hudButtonAccelerate = Faded(Common.Button("onBtnClickAccelerate", m.panelHud.gameObject, null), 170, -330);
        m.hudGoalParent = Common.Obj("HudGoals", m.panelHud.gameObject);
        for (int i = 0; i < 9; i++) m.hudGoalsTransforms.Add(At(Common.Obj("Slot" + i, m.hudGoalParent), -200 + 50 * i, 340).transform);

        // Pause and good job: each panel slides in (TweenPosition) inside the object ManagerUI switches on while it
        // shows (otherPause, otherGoodJob).
        GameObject pause = Common.Obj("UIPause", root);
        m.otherPause = Common.Obj("OtherPause", pause);
        m.panelPause = Panel("PanelPause", m.otherPause, -800);
        GameObject p = m.panelPause.gameObject;
        At(Common.Label("LabelPause", p, "Paused").gameObject, 0, 200);
        m.pauseLevel = At(Common.Label("LabelLevel", p, "").gameObject, 0, 120);
        Common.Button("onBtnClickUnpause", p, "Resume");
        Common.Button("onBtnClickRestartPause", p, "Restart");
        Common.Button("onBtnClickMenu", p, "Menu");
        m.otherPause.SetActive(false);

        // The good job panel: level name, gems and rating, the trophy (reward's child 0: gold on a perfect), the
        // slots the HUD gems fly to, the buttons.
        m.UIGoodJob = Common.Obj("UIGoodJob", root);
        m.otherGoodJob = Common.Obj("OtherGoodJob", m.UIGoodJob);
        m.panelGoodJob = Panel("PanelGoodJob", m.otherGoodJob, -800);
        GameObject g = m.panelGoodJob.gameObject;
        At(Common.Label("LabelGoodJob", g, "GoodJob").gameObject, 0, 300);
        m.goodJobLevel = Slide(Common.Label("LabelLevel", g, "").gameObject, 0, 220);
        m.perfect = Slide(Common.Label("LabelGems", g, "").gameObject, 0, -60);
        m.goodJobReward = Slide(Common.Obj("Reward", g, typeof(UISprite)), 0, 120);
        Common.Label("Trophy", m.goodJobReward, "gold trophy");   // its art: a label, so `screen` shows it while it is on
        m.goodJobGoalParent = Common.Obj("GoodJobGoals", g);
        GameObject slots = Common.Obj("GoodJobSlots", g);
        for (int i = 0; i < 10; i++) m.hudGGGoalsTransforms.Add(At(Common.Obj("Slot" + i, slots), -225 + 50 * i, 30).transform);
        Common.Button("onBtnClickNext", g, "Next");
        Common.Button("onBtnClickRestartGoodJob", g, "Restart");
        Common.Button("onBtnClickMenu", g, "Menu");
        m.otherGoodJob.SetActive(false);

        // What shows now and then: the back overlay, the prompts after good jobs, the new world banner, the hints.
        m.UIBack = Common.Obj("UIBack", root);
        m.UIBack.SetActive(false);
        m.UIPopUpAch = Popup(root, "UIPopUpAch", "AskAchievements", "onClickBtnGoToAchievementsYes", "onClickBtnGoToAchievementsNo");
        m.UIPopUpShare = Popup(root, "UIPopUpShare", "AskShare", "onClickBtnShareYes", "onClickBtnShareNo");
        m.welcomeToPackObject = Common.Obj("UIWelcomeToPack", root, typeof(UIPanel));
        m.welcomeToPackLabel = Slide(Common.Label("LabelWelcome", m.welcomeToPackObject, "").gameObject, 0, 100);
        m.welcomeToPackReward = Slide(Common.Obj("Reward", m.welcomeToPackObject, typeof(UISprite)), 0, 0);
        m.welcomeToPackObject.SetActive(false);
        m.UITuto = Common.Obj("UITuto", root, typeof(UIPanel));
        m.UITuto.SetActive(false);
        Common.Obj("Tuto", root, typeof(Tuto)).GetComponent<Tuto>().labelTuto = At(Common.Label("LabelTuto", m.UITuto, "").gameObject, 0, -250).GetComponent<UILabel>();

        // The end of a pack: the panel (UI) and its texts (allTexts), shown after the door.
        UIEndPack e = Common.Obj("UIEndPack", root, typeof(UIEndPack)).GetComponent<UIEndPack>();
        e.UI = Common.Obj("UIEndPackPanel", e.gameObject, typeof(UIPanel));
        e.allTexts = Slide(Common.Obj("Texts", e.UI), 0, 100);
        e.packUnlock = Common.Label("LabelPackUnlock", e.allTexts, "").gameObject;
        e.packUnlockCongrat = At(Common.Label("LabelCongrat", e.allTexts, "").gameObject, 0, 80);
        Common.Button("onBtnClickEndPackContinue", e.UI, "Continue");

        // The ad slot the game shows under its panels, its AdsSprite on the holder itself (ManagerUI reads it by
        // GetComponentInChildren once it shows the holder).
        GameObject ads = Common.Obj("AdsSpriteHolder", root, typeof(AdsSprite));
        ads.SetActive(false);

        BuildLevelSystem(false).GetComponentInChildren<GameManager>().adsSpriteHolder = ads;
    }

    // GameManager with Mapp and MapsParser (one object, started in that order: MapsParser.Start builds the first
    // map with both), the map's parent, the parents of the touch particles and of the pack's end gems, and every
    // prefab GameManager pools. The map is a sibling of GameManager. Returns the root, which HomePlayer shows and hides.
    public static GameObject BuildLevelSystem(bool withinHomePlayer)
    {
        Prefabs();
        GameObject level = Common.Obj("Level", null);
        GameObject go = Common.Obj("GameManager", level, typeof(GameManager), typeof(Mapp), typeof(MapsParser));
        Transform map = Common.Obj("Map", level).transform;
        GameManager gm = go.GetComponent<GameManager>();
        gm.withinHomePlayer = withinHomePlayer;
        go.GetComponent<Mapp>().parent = map;
        go.GetComponent<MapsParser>().parent = map;
        gm.objects = Common.Obj("TouchParticles", level).transform;
        gm.goalEnd = Common.Obj("GoalEnd", level).transform;
        foreach (KeyValuePair<string, GameObject> p in prefabs) typeof(GameManager).GetField(p.Key).SetValue(gm, p.Value);
        gm.elecYellow1 = glows[0]; gm.elecYellow2 = glows[1]; gm.elecBlue1 = glows[2]; gm.elecBlue2 = glows[3];
        gm.elecRed1 = glows[4]; gm.elecRed2 = glows[5]; gm.goalMat = glows[6];
        return level;
    }

    // A prefab GameManager pools, by its field name (the level editor drops them).
    public static GameObject Pooled(string field) { Prefabs(); return prefabs[field]; }

    static void Prefabs()
    {
        if (prefabs != null && prefabs["instanceBall"] != null) return;   // assets outlive scenes (not Engine.Reset)
        prefabs = new Dictionary<string, GameObject>();
        glows = new Material[7];
        for (int i = 0; i < glows.Length; i++) glows[i] = Mat();

        // The robot: Ball moves it and reads its smoke, its two body parts and its trail (remade on teleports).
        GameObject ball = Prefab("instanceBall", typeof(Ball), typeof(MeshRenderer), typeof(TrailRenderer), typeof(SphereCollider));
        ball.layer = RobotLayer;
        ball.GetComponent<SphereCollider>().radius = 1.5f;   // scaled by Mapp.BALL_SCALE: about half a cell
        Ball b = ball.GetComponent<Ball>();
        // The robot stands while it turns at a wall, a closed door or a tap for hitWallDelay, and a second tap is
        // ignored till then; the script's 20.5 s default would hold it 20 s each time. Ball turns robotDown through
        // 180° over hitWallDelay as it turns robotUp through 180° over do180Delay (0.3 s) on a reversal in a turn:
        // the same half turn, so the same 0.3 s.
        b.hitWallDelay = 0.3f;
        b.trailMat = Mat();
        b.psSmoke = Common.Obj("Smoke", ball, typeof(ParticleSystem));
        b.robotUp = Common.Obj("RobotUp", ball, typeof(MeshRenderer));
        b.robotDown = Common.Obj("RobotDown", ball, typeof(MeshRenderer));

        // Walls and quarter walls (FlipObject.Start gives them 0.5 too).
        foreach (string n in new[] { "instanceCubeWallYellow", "instanceCubeWallBlue", "instanceCubeWallRed", "instanceCubeWallYellow2",
            "instanceCubeWallBlue2", "instanceCubeWallRed2", "instanceCubeWallYellow3", "instanceCubeWallBlue3", "instanceCubeWallRed3",
            "instanceWallYellowBlue" })
            Piece(n, MapChar.WALL, 0.5f, typeof(MeshRenderer));
        foreach (string n in new[] { "instanceQuarterWallYellow", "instanceQuarterWallBlue", "instanceQuarterWallRed" })
            Piece(n, MapChar.QUARTERWALLUPLEFT, 0.5f, typeof(MeshRenderer));

        // Flips: the plank (child1) is what turns. Only the tapped flips have a collider.
        Tappable(Turning(Piece("instanceFlip", MapChar.FLIPLEFT, 0.5f)), false);
        Turning(Piece("instanceFlipAuto", MapChar.NEW_AUTOMOVEFLIP_RIGHT, 0.5f));
        Turning(Piece("instanceOneDirection", MapChar.NEW_DIRECTIONAL_UP, 0.2f));

        // The start (turned 270° about x by Mapp), the finish and the coloured doors: the door (child) shows once
        // open; DoorGoUp and FadeMaterialColor open them.
        Tappable(Piece("instanceSpawn", MapChar.STARTUP, 0.2f, typeof(MeshRenderer)), true);
        GameObject finish = Door(Piece("instanceFinish", MapChar.FINISH, 0f));
        finish.AddComponent<SpawnTorus>().instance = Prefab("instanceTorusFinish", typeof(StartTorusMove), typeof(MeshRenderer));
        Prefab("instanceTorusStart", typeof(StartTorusMove), typeof(MeshRenderer));
        Tappable(Door(Piece("instanceDoorBlue", MapChar.DOORBLUE, 0.2f)), false);
        Tappable(Door(Piece("instanceDoorYellow", MapChar.DOORYELLOW, 0.2f)), false);
        Tappable(Door(Piece("instanceDoorRed", MapChar.DOORRED, 0.2f)), false);

        // The other pieces. Those with distanceToCenter 0 are met at the sum of the half scales (Mapp.checkCollision).
        Piece("instanceGoal", MapChar.GOAL, 0f, typeof(MeshRenderer));
        Piece("instanceKey", MapChar.LEVELKEY, 0f, typeof(MeshRenderer));
        Piece("instanceTeleport", MapChar.TELEPORT, 0.2f, typeof(MeshRenderer));
        // The enemy: EnemyScript puts its object at (XStart, YStart) in its parent's space and walks it to (XEnd, YEnd);
        // nothing sets them per level, so it sits on a child of the piece, where they are offsets from the enemy's cell
        // (on the piece itself every enemy would go to cell 0,0). Its path is then the one cell it stands on: a
        // direction other than v ^ < > keeps it still.
        Common.Obj("Body", Piece("instanceEnnemy", MapChar.ENNEMY, 0f), typeof(MeshRenderer), typeof(EnemyScript)).GetComponent<EnemyScript>().direction = ' ';
        Piece("instancePipe", MapChar.PIPELEFTRIGHT, 0.5f, typeof(MeshRenderer));
        Piece("instanceHole", MapChar.HOLE, 0f, typeof(MeshRenderer));
        Piece("instanceButtonRed", MapChar.BUTTONRED, 0f, typeof(MeshRenderer));
        Piece("instanceButtonBlue", MapChar.BUTTONBLUE, 0f, typeof(MeshRenderer));
        Piece("instanceButtonYellow", MapChar.BUTTONYELLOW, 0f, typeof(MeshRenderer));
        Piece("instanceButtonHole", MapChar.BUTTONHOLE, 0f, typeof(MeshRenderer));
        // The level transitions: the end flip (win), the end of pack flip, the camera box.
        Piece("instanceEndObject", MapChar.CHANGELEVEL, 0f);
        Piece("instanceEndObjectEmpty", MapChar.CHANGELEVEL, 0f);
        Piece("instanceBoxMoveCameraTocenter", MapChar.BOXMOVECAMERATOCENTER, 0f);
        Prefab("instanceArrow", typeof(MeshRenderer));
        // Pooled, but nothing places them.
        Prefab("instanceWarp", typeof(MeshRenderer));
        Prefab("instanceFlipTwoPos", typeof(MeshRenderer));
        GameObject endDoor = Prefab("instanceDoorEndPack", typeof(EndLevelDoorScript));
        endDoor.GetComponent<EndLevelDoorScript>().top = Common.Obj("Top", endDoor, typeof(MeshRenderer));
        endDoor.GetComponent<EndLevelDoorScript>().bottom = Common.Obj("Bottom", endDoor, typeof(MeshRenderer));

        // The end of pack gems: those not taken fall away (GoalBurst -> GoalNotTakenFall).
        Prefab("instanceGoalWithoutParticles", typeof(MeshRenderer));
        Prefab("instanceGoalWithoutParticlesNotTaken", typeof(MeshRenderer), typeof(GoalNotTakenFall));

        // Grounds (Ground; Move sinks them), tagged "GROUND": the level editor clears its grounds by that tag.
        foreach (string c in new[] { "Yellow", "Blue", "Red" })
        {
            foreach (string v in new[] { "1", "2", "3", "Button", "Teleport" })
                Prefab("instanceGround" + c + v, typeof(Ground), typeof(Move), typeof(MeshRenderer)).tag = "GROUND";
            Prefab("instanceGroundElec" + c + "1", typeof(Ground), typeof(Move), typeof(MeshRenderer));
            Prefab("instanceGroundElec" + c + "2", typeof(Ground), typeof(Move), typeof(MeshRenderer));
        }

        // Particles: on taps, at the robot's launches and gems, on enemies.
        foreach (string n in new[] { "instanceTouchParticle1", "instanceTouchParticle2", "instanceTouchParticle3", "instanceSpawnParticle",
            "instanceWallCollideParticle" })
            Prefab(n, typeof(ParticleSystem));

        Effects.Prefabs(n => prefabs[n]);

        // ManagerUI's HUD gem (GoalHud fades it and plays its three bursts) and the marker of an empty slot.
        hudGoal = Engine.CreatePrefab("HudGoal");
        hudGoal.AddComponent<MeshRenderer>();
        GoalHud h = hudGoal.AddComponent<GoalHud>();
        h.ps = Common.Obj("Burst1", hudGoal, typeof(ParticleSystem));
        h.ps2 = Common.Obj("Burst2", hudGoal, typeof(ParticleSystem));
        h.ps3 = Common.Obj("Burst3", hudGoal, typeof(ParticleSystem));
        hudGoalDoor = Engine.CreatePrefab("HudGoalDoor");
        hudGoalDoor.AddComponent<UISprite>();
        hudGoalDoor.AddComponent<UIStretch>();
    }

    static Material Mat()
    {
        return new Material(Shader.Find("Diffuse"));
    }

    static GameObject Prefab(string name, params Type[] components)
    {
        GameObject g = Engine.CreatePrefab(name);
        foreach (Type t in components) g.AddComponent(t);
        if (name.StartsWith("instance")) prefabs[name] = g;
        return g;
    }

    // A map piece: FlipObject with the radius the ball meets it at (the prefab's inspector value; FlipObject.Start
    // sets it again for most kinds).
    static GameObject Piece(string name, MapChar kind, float distance, params Type[] components)
    {
        GameObject g = Prefab(name, components);
        FlipObject f = g.AddComponent<FlipObject>();
        f.typeEnum = kind;
        f.distanceToCenter = distance;
        return g;
    }

    static GameObject Turning(GameObject g)
    {
        g.GetComponent<FlipObject>().child1 = Common.Obj("Plank", g, typeof(MeshRenderer));
        return g;
    }

    // What a tap hits: the cell's square, thin, just in front of the robot that may stand on it, as a tap there acts
    // on the piece (layer 8 is cast first). The start is turned 270° about x: its local y is the world's -z.
    static GameObject Tappable(GameObject g, bool turned)
    {
        g.layer = PieceLayer;
        BoxCollider c = g.AddComponent<BoxCollider>();
        c.size = turned ? new Vector3(1, 0.1f, 1) : new Vector3(1, 1, 0.1f);
        c.center = turned ? new Vector3(0, 0.6f, 0) : new Vector3(0, 0, -0.6f);
        return g;
    }

    // A door or the finish: the leaf (up) and frame (borders) DoorGoUp moves away and FadeMaterialColor fades, and
    // the opened look (child).
    static GameObject Door(GameObject g)
    {
        FlipObject f = g.GetComponent<FlipObject>();
        f.child = Common.Obj("Open", g, typeof(MeshRenderer));
        DoorGoUp d = g.AddComponent<DoorGoUp>();
        d.up = Common.Obj("Leaf", g, typeof(MeshRenderer));
        d.borders = Common.Obj("Frame", g, typeof(MeshRenderer));
        d.direction = Vector3.forward;
        FadeMaterialColor fade = g.AddComponent<FadeMaterialColor>();
        fade.go1 = d.up;
        fade.go2 = d.borders;
        fade.durationFade = 2;
        return g;
    }

    // A panel that slides in from `offY` px (TweenPosition played by ManagerUI.switchDisplay), off screen until then.
    static UIPanel Panel(string name, GameObject parent, float offY)
    {
        GameObject g = Common.Obj(name, parent, typeof(UIPanel));
        TweenPosition t = g.AddComponent<TweenPosition>();
        t.from = new Vector3(0, offY, 0);
        t.to = Vector3.zero;
        t.duration = 0.5f;
        t.enabled = false;
        g.transform.localPosition = t.from;
        return g.GetComponent<UIPanel>();
    }

    static GameObject At(GameObject g, float x, float y)
    {
        g.transform.localPosition = new Vector3(x, y, 0);
        return g;
    }

    // Something that slides to (x, y) from below when its TweenPosition is played.
    static GameObject Slide(GameObject g, float x, float y)
    {
        At(g, x, y);
        TweenPosition t = g.AddComponent<TweenPosition>();
        t.from = new Vector3(x, y - 100, 0);
        t.to = new Vector3(x, y, 0);
        t.duration = 0.5f;
        t.enabled = false;
        return g;
    }

    // A HUD button that fades in and out (TweenAlpha) with the HUD.
    static GameObject Faded(GameObject g, float x, float y)
    {
        At(g, x, y).AddComponent<UISprite>();
        g.AddComponent<TweenAlpha>().enabled = false;
        return g;
    }

    static GameObject Popup(GameObject root, string name, string question, string yes, string no)
    {
        GameObject g = Common.Obj(name, root, typeof(UIPanel));
        Common.Label("LabelQuestion", g, question);
        Common.Button(yes, g, "Yes");
        Common.Button(no, g, "No");
        g.SetActive(false);
        return g;
    }
}
