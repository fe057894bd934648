/*
 * Runs the per-level game loop of a Unity scene. At start it registers prefabs with Spawner. It
 * handles taps by ray-casting nine nearby screen points and passing the object hit most often to
 * Mapp.action. Update drives several timed camera moves, each built from a start time taken from
 * Timer.getTime and a duration field. Level flow goes through reset, restart, win and nextLevel,
 * which reload maps through MapsParser, respawn the ball through Mapp and switch ManagerUI panels.
 * The paused flag stops input, camera moves and transitions but not the material blend pulse, and
 * withinHomePlayer replaces tap handling with a self-playing mode that triggers flips on a random
 * timer.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Random = UnityEngine.Random;

/// <summary>
/// Also holds the prefab and material references, set in the inspector, that Spawner registration,
/// the gem display and the blend pulse use.
/// </summary>
public class GameManager : MonoBehaviour {
    /// <summary>
    /// When true, Update runs the automatic flip player instead of tap input. win, caugthGoal and
    /// OnApplicationPause then return early or do nothing, and the HUD and tutorial setup in init
    /// and reset is skipped.
    /// </summary>
    public bool withinHomePlayer;

    public void OnAppOfTheDay() {
        AppOfTheDayU5.Instance.Clicked();
    }

    public bool LOADING;

    /// <summary>
    /// Backing field for instance. Start assigns it only while it is still null, so the first
    /// GameManager to start keeps it.
    /// </summary>
    private static GameManager _instance;

    /// <summary>
    /// Vertical offset added to every target y in putCameraTo. A map center at y 6 places the
    /// camera at y 1, below the point, which matches the 341.75-degree tilt about x set in init and
    /// the pixel transition.
    /// </summary>
    public static float CAMERATOHEIGHTDIFFDUETOANGLE = -5;
    /// <summary>
    /// Local z that init and the pixel transition restore, after the end-pack follow has moved the
    /// camera in z.
    /// </summary>
    public static float CAMERAZ = -12.93f;

    /// <summary>
    /// Parent for the gem copies spawned during the pack-end display. deleteEndGems clears these
    /// copies through it.
    /// </summary>
    public Transform goalEnd;

    public bool freecam;

    /// <summary>
    /// Prefab references assigned in the inspector. makeSpawner registers most of them with
    /// Spawner, and the pack-end display instantiates the two goal variants directly.
    /// </summary>
    public GameObject instanceBall;
    public Camera cameraGame;
    public GameObject instanceTouchParticle1;
    public GameObject instanceTouchParticle2;
    public GameObject instanceTouchParticle3;

    public GameObject instanceCubeWallYellow;
    public GameObject instanceCubeWallRed;
    public GameObject instanceCubeWallBlue;
    public GameObject instanceCubeWallYellow2;
    public GameObject instanceCubeWallRed2;
    public GameObject instanceCubeWallBlue2;
    public GameObject instanceCubeWallYellow3;
    public GameObject instanceCubeWallRed3;
    public GameObject instanceCubeWallBlue3;

    public GameObject instanceFlip;
    public GameObject instanceWarp;
    public GameObject instanceEnnemy;

    public GameObject instanceGoal;
    public GameObject instanceGoalWithoutParticles;
    public GameObject instanceGoalWithoutParticlesNotTaken;

    public GameObject instanceSpawn;
    public GameObject instanceFinish;
    public GameObject instanceTeleport;

    public GameObject instanceGroundYellow1;
    public GameObject instanceGroundYellow2;
    public GameObject instanceGroundYellow3;
    public GameObject instanceGroundBlue1;
    public GameObject instanceGroundBlue2;
    public GameObject instanceGroundBlue3;
    public GameObject instanceGroundRed1;
    public GameObject instanceGroundRed2;
    public GameObject instanceGroundRed3;
    public GameObject instanceGroundYellowButton;
    public GameObject instanceGroundYellowTeleport;
    public GameObject instanceGroundRedButton;
    public GameObject instanceGroundRedTeleport;
    public GameObject instanceGroundBlueButton;
    public GameObject instanceGroundBlueTeleport;

    public GameObject instanceQuarterWallYellow;
    public GameObject instanceQuarterWallBlue;
    public GameObject instanceQuarterWallRed;

    public GameObject instanceFlipTwoPos;

    public GameObject instanceSpawnParticle;
    public GameObject instanceWallCollideParticle;

    public GameObject instanceButtonRed;
    public GameObject instanceButtonBlue;
    public GameObject instanceButtonYellow;
    public GameObject instanceButtonHole;

    public GameObject instanceDoorBlue;
    public GameObject instanceDoorYellow;
    public GameObject instanceDoorRed;

    public GameObject instanceHole;

    public GameObject instanceKey;

    public GameObject instancePipe;

    public GameObject instanceGroundElecYellow1;
    public GameObject instanceGroundElecYellow2;
    public GameObject instanceGroundElecBlue1;
    public GameObject instanceGroundElecBlue2;
    public GameObject instanceGroundElecRed1;
    public GameObject instanceGroundElecRed2;

    public GameObject instanceBoxMoveCameraTocenter;

    public GameObject instanceEndObject;
    public GameObject instanceEndObjectEmpty;
    public GameObject instanceDoorEndPack;

    public GameObject instanceFlipAuto;
    public GameObject instanceOneDirection;
    public GameObject instanceArrow;

    public GameObject instanceTorusFinish;
    public GameObject instanceTorusStart;
    public GameObject instanceWallYellowBlue;

    /// <summary>
    /// Materials whose "_Blend" float pingPongElecColors rewrites every frame: two per color plus
    /// goalMat.
    /// </summary>
    public Material elecRed1;
    public Material elecRed2;
    public Material elecBlue1;
    public Material elecBlue2;
    public Material elecYellow1;
    public Material elecYellow2;
    public Material goalMat;



    /// <summary>
    /// Static flag read by manageHomePlayerFlipMove and onBtnClickAccelerate to tell whether a run
    /// is under way. reset, atPackEnd and the transition starters clear it; nextLevel and the
    /// end-pack continue set it.
    /// </summary>
    public static bool alive;

    /// <summary>
    /// Blend units per second. At 0.5 the red value takes 1.6 seconds to travel from 0.1 to 0.9.
    /// </summary>
    float pingPongRedSpeed = 0.5f;
    float pingPongBlueSpeed = 0.5f;
    float pingPongYellowSpeed = 0.5f;
    float pingPongGoalSpeed = 0.5f;

    /// <summary>
    /// Inclusive bounds for each blend value. Yellow goes up to 1.0, and the goal blend runs from 0
    /// to 0.5.
    /// </summary>
    float pingPongRedMin = 0.1f;
    float pingPongRedMax = 0.9f;
    float pingPongBlueMin = 0.1f;
    float pingPongBlueMax = 0.9f;
    float pingPongYellowMin = 0.1f;
    float pingPongYellowMax = 1.0f;
    float pingPongGoalMin = 0;
    float pingPongGoalMax = 0.5f;

    float pingPongRed;
    float pingPongBlue;
    float pingPongYellow;
    float pingPongGoal;

    /// <summary>
    /// Starting blend values, each at a different point of its cycle. The goal value starts at 0.9,
    /// above its 0.5 maximum, so the first frame clamps it to 0.5 and turns it downward.
    /// </summary>
    float pingPongRedActual = 0.7f;
    float pingPongBlueActual = 0.8f;
    float pingPongYellowActual = 0.9f;
    float pingPongGoalActual = 0.9f;

    /// <summary>
    /// Direction is +1 while rising and -1 while falling; it flips whenever the value is clamped at
    /// a bound.
    /// </summary>
    int pingPongYellowDirection = 1;
    int pingPongRedDirection = 1;
    int pingPongBlueDirection = 1;
    int pingPongGoalDirection = 1;

    /// <summary>
    /// Makes the first Update call reset exactly once, so the first reset happens in Update rather
    /// than in Start.
    /// </summary>
    bool firstUpdate = true;

    /// <summary>
    /// Advances four independent triangle waves by dt and writes them to the materials' "_Blend".
    /// Example: yellow at 0.9, rising with dt 0.3, reaches 1.05, is clamped to 1.0 and turns
    /// downward, so the overshoot is dropped rather than reflected.
    /// </summary>
    void pingPongElecColors(float dt){
        pingPongYellowActual += dt * pingPongYellowSpeed * pingPongYellowDirection;

        if (pingPongYellowActual > pingPongYellowMax){
            pingPongYellowActual = pingPongYellowMax;
            pingPongYellowDirection *= -1;
        }
        if (pingPongYellowActual < pingPongYellowMin){
            pingPongYellowActual = pingPongYellowMin;
            pingPongYellowDirection *= -1;
        }

        
        pingPongBlueActual += dt * pingPongBlueSpeed * pingPongBlueDirection;

        if (pingPongBlueActual > pingPongBlueMax){
            pingPongBlueActual = pingPongBlueMax;
            pingPongBlueDirection *= -1;
        }
        if (pingPongBlueActual < pingPongBlueMin){
            pingPongBlueActual = pingPongBlueMin;
            pingPongBlueDirection *= -1;
        }

        
        pingPongRedActual += dt * pingPongRedSpeed * pingPongRedDirection;

        if (pingPongRedActual > pingPongRedMax){
            pingPongRedActual = pingPongRedMax;
            pingPongRedDirection *= -1;
        }
        if (pingPongRedActual < pingPongRedMin){
            pingPongRedActual = pingPongRedMin;
            pingPongRedDirection *= -1;
        }

        pingPongGoalActual += dt * pingPongGoalSpeed * pingPongGoalDirection;

        if (pingPongGoalActual > pingPongGoalMax){
            pingPongGoalActual = pingPongGoalMax;
            pingPongGoalDirection *= -1;
        }
        if (pingPongGoalActual < pingPongGoalMin){
            pingPongGoalActual = pingPongGoalMin;
            pingPongGoalDirection *= -1;
        }



        // The writes come after all four updates, so every material gets this frame's value.
        // Update calls this before its pause check, so the pulse keeps running while paused.
        elecYellow1.SetFloat("_Blend", pingPongYellowActual);
        elecYellow2.SetFloat("_Blend", pingPongYellowActual);
        elecRed1.SetFloat("_Blend", pingPongRedActual);
        elecRed2.SetFloat("_Blend", pingPongRedActual);
        elecBlue1.SetFloat("_Blend", pingPongBlueActual);
        elecBlue2.SetFloat("_Blend", pingPongBlueActual);
        goalMat.SetFloat("_Blend", pingPongGoalActual);
    }

    public float timeStart;
    public bool paused;

    public GameObject star1;
    public GameObject star2;
    public GameObject star3;

    public bool finished;
    public float gameDuration;

    /// <summary>
    /// Parent for the touch particles created in spawnParticles.
    /// </summary>
    public Transform objects;

    public static GameManager instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    /// <summary>
    /// Sets alive to false and fills Spawner before caching Camera.main into cameraGame. That
    /// assignment replaces any camera set in the inspector.
    /// </summary>
    void Start() {
        if (_instance == null)
        {
            _instance = this;
        }

        alive = false;

        // makeSpawner returns at once when spawnerLoaded is already true, so calling it again does
        // nothing.
        makeSpawner();
        cameraGame = Camera.main; 
    }

    /// <summary>
    /// Set at the end of makeSpawner; it keeps the prefabs from being registered twice.
    /// </summary>
    public bool spawnerLoaded;

    /// <summary>
    /// Registers prefabs with Spawner: most with a count of 3, the camera box, end-pack objects and
    /// arrow with 2, and the tori and the two-color wall with 5. spawnParticles takes touch
    /// particles through Spawner.Instantiate, and restart removes the ball through Spawner.Destroy.
    /// </summary>
    public void makeSpawner(){
        if (spawnerLoaded){
            return;
        }
        int numberToLoad = 3;

        Spawner.InitPrefab(instanceTouchParticle1, numberToLoad);
        Spawner.InitPrefab(instanceTouchParticle2, numberToLoad);
        Spawner.InitPrefab(instanceTouchParticle3, numberToLoad);

        Spawner.InitPrefab(instanceBall, numberToLoad);

        Spawner.InitPrefab(instanceCubeWallYellow, numberToLoad);
        Spawner.InitPrefab(instanceCubeWallBlue, numberToLoad);
        Spawner.InitPrefab(instanceCubeWallYellow2, numberToLoad);
        Spawner.InitPrefab(instanceCubeWallBlue2, numberToLoad);
        Spawner.InitPrefab(instanceCubeWallYellow3, numberToLoad);
        Spawner.InitPrefab(instanceCubeWallBlue3, numberToLoad);
        Spawner.InitPrefab(instanceFlip, numberToLoad);
        Spawner.InitPrefab(instanceWarp, numberToLoad);
        Spawner.InitPrefab(instanceEnnemy, numberToLoad);
        Spawner.InitPrefab(instanceGoal, numberToLoad);
        Spawner.InitPrefab(instanceGoalWithoutParticles, numberToLoad);
        Spawner.InitPrefab(instanceGoalWithoutParticlesNotTaken, numberToLoad);
        Spawner.InitPrefab(instanceSpawn, numberToLoad);
        Spawner.InitPrefab(instanceFinish, numberToLoad);
        Spawner.InitPrefab(instanceTeleport, numberToLoad);

        Spawner.InitPrefab(instanceGroundYellow1, numberToLoad);
        Spawner.InitPrefab(instanceGroundYellow2, numberToLoad);
        Spawner.InitPrefab(instanceGroundYellow3, numberToLoad);
        Spawner.InitPrefab(instanceGroundBlue1, numberToLoad);
        Spawner.InitPrefab(instanceGroundBlue2, numberToLoad);
        Spawner.InitPrefab(instanceGroundBlue3, numberToLoad);

        Spawner.InitPrefab(instanceGroundYellowButton, numberToLoad);
        Spawner.InitPrefab(instanceGroundYellowTeleport, numberToLoad);
        Spawner.InitPrefab(instanceGroundBlueButton, numberToLoad);
        Spawner.InitPrefab(instanceGroundBlueTeleport, numberToLoad);

        Spawner.InitPrefab(instanceQuarterWallYellow, numberToLoad);
        Spawner.InitPrefab(instanceQuarterWallBlue, numberToLoad);
        Spawner.InitPrefab(instanceFlipTwoPos, numberToLoad);

        Spawner.InitPrefab(instanceSpawnParticle, numberToLoad);
        Spawner.InitPrefab(instanceWallCollideParticle, numberToLoad);

        Spawner.InitPrefab(instanceButtonRed, numberToLoad);
        Spawner.InitPrefab(instanceButtonBlue, numberToLoad);
        Spawner.InitPrefab(instanceButtonYellow, numberToLoad);
        Spawner.InitPrefab(instanceButtonHole, numberToLoad);
        Spawner.InitPrefab(instanceDoorBlue, numberToLoad);
        Spawner.InitPrefab(instanceDoorYellow, numberToLoad);
        Spawner.InitPrefab(instanceDoorRed, numberToLoad);
        Spawner.InitPrefab(instanceHole, numberToLoad);
        Spawner.InitPrefab(instanceKey, numberToLoad);
        Spawner.InitPrefab(instancePipe, numberToLoad);
        Spawner.InitPrefab(instanceGroundElecYellow1, numberToLoad);
        Spawner.InitPrefab(instanceGroundElecYellow2, numberToLoad);
        Spawner.InitPrefab(instanceGroundElecBlue1, numberToLoad);
        Spawner.InitPrefab(instanceGroundElecBlue2, numberToLoad);

        Spawner.InitPrefab(instanceBoxMoveCameraTocenter, 2);

        Spawner.InitPrefab(instanceEndObject, 2);
        Spawner.InitPrefab(instanceEndObjectEmpty, 2);
        Spawner.InitPrefab(instanceDoorEndPack, 2);

        Spawner.InitPrefab(instanceFlipAuto, numberToLoad);
        Spawner.InitPrefab(instanceOneDirection, numberToLoad);

        Spawner.InitPrefab(instanceArrow, 2);

        Spawner.InitPrefab(instanceTorusFinish, 5);
        Spawner.InitPrefab(instanceTorusStart, 5);

        Spawner.InitPrefab(instanceWallYellowBlue, 5);

        spawnerLoaded = true;
    }


    private void generateLevels(){
    }

    /// <summary>
    /// Does nothing in the home player. For the first map opened from the menu, it snaps the camera
    /// to the start color's center with the 341.75-degree tilt and CAMERAZ. After the HUD goals are
    /// placed, it starts the tutorial and spawns the ball at spawnObj.
    /// </summary>
    public void init(){

        if (!withinHomePlayer){
            if(MapsParser.firstMapFromMenu){
                // Sets the done flag at once, because this path snaps the camera instead of
                // animating it. waitingForCameraFirstReposition stays true until a later animated
                // move finishes in Update.
                waitingForCameraFirstReposition = true;
                waitingForCameraFirstRepositionDone = true;
                putCameraToStartNow();
                cameraGame.transform.localRotation = Quaternion.Euler(341.75f,0,0);
                cameraGame.transform.localPosition = new Vector3(cameraGame.transform.localPosition.x,cameraGame.transform.localPosition.y,CAMERAZ);
            }

            ManagerUI.instance.putHudGoals();
            if(MapsParser.firstMapFromMenu){
                Tuto.instance.init();
                Mapp.instance.spawn(Mapp.instance.spawnObj.GetComponent<FlipObject>().type, Mapp.instance.spawnObj.transform.position, Mapp.instance.spawnObj);
            }
        }
    }

    /// <summary>
    /// One flag per gem of the current world's pack. initNextGemIsCollected builds it, and the
    /// pack-end display reads it slot by slot.
    /// </summary>
    bool[] collectedArray;


    /// <summary>
    /// Marks total minus getGems slots as true at random positions, retrying random picks until a
    /// free slot comes up. Example: 27 gems in the pack and 20 from getGems give 7 true slots
    /// spread among the 27. If getGems is equal or larger, no slot is set. The retry loop needs no
    /// more true slots than the array holds, which is met whenever getGems is not negative.
    /// </summary>
    public void initNextGemIsCollected(){
        int totalAmount = ManagerVars.getGemsInPack(ManagerVars.world);
        collectedArray = new bool[totalAmount];
        for(int i = 0 ; i < totalAmount - ManagerVars.getGems(ManagerVars.world) ; i ++){
            bool ok = false;
            while(!ok){
                int slot = UnityEngine.Random.Range(0, collectedArray.Length);
                ok = !collectedArray[slot];
                if (ok)
                    collectedArray[slot] = true;
            }
        }
    }

    GameObject homePlayerLastLastFlip;
    float homePlayerLastTimeChangeFlip = 0;
    /// <summary>
    /// Bounds, in seconds, for the random wait between automatic flips in the home player. The
    /// first wait is 0.5.
    /// </summary>
    float homePlayerChangeFlipDELAYMIN = 0.1f;
    float homePlayerChangeFlipDELAYMAX = 1f;
    float homePlayerChangeFlipDELAY = 0.5f;

    public bool waitingForCameraFirstReposition;
    public bool waitingForCameraFirstRepositionDone;

    /// <summary>
    /// Per-frame order: blend pulse, the one-time reset, then a pause gate. Past the gate come tap
    /// input or home-player flips, the animated camera move, the pack-end gem spawn, the two follow
    /// modes and the pixel transition, all timed from Timer.getTime.
    /// </summary>
    void Update() {

        pingPongElecColors(Time.deltaTime);
        
        if (firstUpdate){
            firstUpdate = false;
            reset();
        }

        // Everything below is skipped while paused, including camera moves, gem spawning and the
        // pixel transition.
        if (paused){
            return;
        }


        if (packNextF){
            packNextF = false;
            pack();
        }
        if (!withinHomePlayer){
            FUpdate();
        }
        if (withinHomePlayer){
            manageHomePlayerFlipMove();
        }


        // Animated move started by putCameraTo. It is skipped while cameraFollow is on. Over
        // putCameraDelay (1.3 s), x and y are lerped from the start position, so at 0.65 s perc is
        // 0.5, the midpoint. z is left unchanged.
        if (putCamera && !cameraFollow)
        {
            // Once the delay has passed, the camera snaps to the exact target and putCamera and
            // lockkWaitCamera are cleared. A pending first-reposition wait is marked done here.
            if (Timer.getTime() - putCameraTime > putCameraDelay)
            {
                putCamera = false;
                lockkWaitCamera = false;
                if (waitingForCameraFirstReposition){
                    waitingForCameraFirstRepositionDone = true;
                    waitingForCameraFirstReposition = false;
                }
                cameraGame.transform.position = new Vector3(putCameraToPosition.x, putCameraToPosition.y, cameraGame.transform.position.z);
            }
            else
            {
                float perc = (Timer.getTime() - putCameraTime) / putCameraDelay;

                cameraGame.transform.position = new Vector3(
                        Mathf.Lerp(putCameraActualPosition.x, putCameraToPosition.x, perc),
                        Mathf.Lerp(putCameraActualPosition.y, putCameraToPosition.y, perc),
                        cameraGame.transform.position.z);
            }
        }

        // Gem display: while progress is at most 1 (the first 10 seconds after packEndTime), one
        // gem copy is created per frame until every slot of collectedArray has one. packEndGoals
        // is the next slot, and slots not reached by then are never shown.
        if (packEnd){

            float progress = (Timer.getTime() - packEndTime)/packEndTimeDELAY;
            if (progress <= 1){
                if (packEndGoals < collectedArray.Length){
                    GameObject instanceGoalWaiting;
                    // Slots left false by initNextGemIsCollected give notTaken true and use
                    // instanceGoalWithoutParticles. Slots set true use
                    // instanceGoalWithoutParticlesNotTaken.
                    bool notTaken = !collectedArray[packEndGoals];
                    if (notTaken){
                        instanceGoalWaiting = Instantiate(instanceGoalWithoutParticles) as GameObject;
                    }
                    else
                    {
                        instanceGoalWaiting = Instantiate(instanceGoalWithoutParticlesNotTaken) as GameObject;
                    }
                    // Parented to goalEnd, so deleteEndGems removes these copies together.
                    instanceGoalWaiting.transform.parent = goalEnd;


                    // Slots fill a grid nine rows high, with cx as the column and cy as the row.
                    // Slot 10 is column 1, row 1.
                    int cx = packEndGoals / 9;
                    int cy = packEndGoals % 9;

                    // The target lies 5 units along the ball's forward, with columns centered on
                    // it and rows stacked upward, both offsets halved. With 27 gems, Length/9
                    // gives 3 columns, so the spacing is 9/3 = 3 and the center is 3/2f = 1.5.
                    // Slot 10 then gets a right offset of 0.5*3*(1-1.5) = -0.75 and an up offset
                    // of 0.5. Integer division rounds the column count down when the length is not
                    // a multiple of nine.
                    Vector3 finalLocationP =  Mapp.instance.ball.transform.localPosition + Mapp.instance.ball.transform.forward*5 + 0.5f*(Mapp.instance.ball.transform.right*9/(collectedArray.Length/9) *( cx-collectedArray.Length/9/2f) + Mapp.instance.ball.transform.up*cy*1f);

                    // Scale shrinks as gems increase: 27 gems give 0.8*100/27, about 2.96 on each
                    // axis.
                    instanceGoalWaiting.transform.localScale = new Vector3(0.8f,0.8f,0.8f)/collectedArray.Length*100;

                    // GoalBurst is added at runtime and given the ball's world position, the grid
                    // target, two random values in [0,1] and the notTaken flag.
                    instanceGoalWaiting.AddComponent<GoalBurst>();
                    instanceGoalWaiting.GetComponent<GoalBurst>().moveTo(Mapp.instance.ball.transform.position, finalLocationP, UnityEngine.Random.value, UnityEngine.Random.value, notTaken);

                    packEndGoals ++;
                }
            }
        }

        // Follows the ball in x and y. For the first putCameraDelay seconds the camera eases from
        // its recorded start toward the ball's current position, which may be moving. After that
        // it sits exactly on the ball every frame.
        if (cameraFollow){
            float val = (Timer.getTime() - putCameraTime) / (putCameraDelay);

            if (val < 1)
            {
                cameraGame.transform.position = new Vector3(
                        Mathf.Lerp(putCameraActualPosition.x, Mapp.instance.ball.transform.position.x, val),
                        Mathf.Lerp(putCameraActualPosition.y, Mapp.instance.ball.transform.position.y, val),
                        cameraGame.transform.position.z);

                cameraGame.transform.position = new Vector3(
                        ExpEase.getDecelerateInterpolation(putCameraActualPosition.x, Mapp.instance.ball.transform.position.x, val, 0.5f),
                        ExpEase.getDecelerateInterpolation(putCameraActualPosition.y, Mapp.instance.ball.transform.position.y, val, 0.5f),
                        cameraGame.transform.position.z);
            }
            else
            {
                cameraGame.transform.position = new Vector3(
                        Mapp.instance.ball.transform.position.x,
                        Mapp.instance.ball.transform.position.y,
                        cameraGame.transform.position.z);
            }
        }
        // End-pack follow: the target sits 4 units behind the ball along its facing and 1 unit
        // above it, with the ball's rotation. Position eases and rotation slerps over
        // putCameraDelayEnd (4 s), after which both lock to the target. This mode also moves z and
        // rotation, which init and the pixel transition later restore.
        if (cameraFollowEnd){
            float val = (Timer.getTime() - putCameraTime) / (putCameraDelayEnd);
            Vector3 posToGo = new Vector3(
                Mapp.instance.ball.transform.position.x,
                Mapp.instance.ball.transform.position.y,
                Mapp.instance.ball.transform.position.z);
            Quaternion angleToGo = Mapp.instance.ball.transform.rotation;
            posToGo -= Mapp.instance.ball.transform.rotation*Vector3.forward*4;
            posToGo += Mapp.instance.ball.transform.rotation*Vector3.up*1;

            if (val < 1){

                cameraGame.transform.position = new Vector3(
                        ExpEase.getDecelerateInterpolation(putCameraActualPosition.x, posToGo.x, val, 0.5f),
                        ExpEase.getDecelerateInterpolation(putCameraActualPosition.y, posToGo.y, val, 0.5f),
                        ExpEase.getDecelerateInterpolation(putCameraActualPosition.z, posToGo.z, val, 0.5f));

                cameraGame.transform.rotation = Quaternion.Slerp(putCameraActualRotation,angleToGo,val);
            }
            else
            {
                cameraGame.transform.position = posToGo;
                cameraGame.transform.rotation = angleToGo;
            }
        }

        // Pixelated transition over pixDuration seconds. The first half ramps pixel size from 1 up
        // to about pixMax + 1; for example, perc 0.25 gives percUp 0.5 and pixelize 151. The first
        // frame past the half loads the next level once, guarded by pixNextLevelLoaded. The second
        // half ramps the size back down, and the effect is removed after perc 1, when the guard is
        // cleared for the next transition.
        if (pix){
            float perc = (Timer.getTime() - pixtimeStart) / (pixDuration);
            // percUp restarts from 0 at the half. For example, perc 0.75 gives percUp 0.5, which
            // yields pixelize 151 on the way down.
            float percUp = perc < 0.5f ? perc*2 : (perc - 0.5f)*2;

            if (perc > 1){
                pix = false;
                pixNextLevelLoaded = false;
                // The SimplePixelizer was added by atTeleportEndPack or
                // lastLevelOfPackButNextWorldUnlocked before pix was set, so GetComponent finds it
                // for the whole transition.
                Destroy(cameraGame.GetComponent<SimplePixelizer>());
            }
            else if (perc < 0.5f){
                // At exactly perc 0.5 none of the branches matches, so that frame leaves the pixel
                // size unchanged.
                cameraGame.GetComponent<SimplePixelizer>().pixelize = 1 + (int)(pixMax * percUp);
            }
            else if (perc > 0.5f && !pixNextLevelLoaded){
                
                ManagerUI.instance.putHudGoals();

                Mapp.instance.firstTimeSpawn = true;
                Tuto.instance.init();

                // The old ball is removed before spawn places a new one at spawnObj, with
                // firstTimeSpawn already set.
                Destroy(Mapp.instance.ball);
                Mapp.instance.spawn(Mapp.instance.spawnObj.GetComponent<FlipObject>().type, Mapp.instance.spawnObj.transform.position, Mapp.instance.spawnObj);

                cameraGame.transform.localPosition = new Vector3(cameraGame.transform.localPosition.x,cameraGame.transform.localPosition.y,CAMERAZ);
                cameraGame.transform.localRotation = Quaternion.Euler(341.75f,0,0);

                pixNextLevelLoaded = true;

                // End-pack objects are removed and map centers recomputed before
                // putCameraToStartNow reads those centers through getMapCenter.
                MapsParser.instance.removeEndPackObjects();


                Mapp.instance.calculateCenters();
                putCameraToStartNow();
                // Clearing these flags re-enables the accelerate button, which returns early while
                // either one is true.
                passedWinDoorr = false;
                NoInputTillSpawn = false;
            }
            else if (perc > 0.5f){
                cameraGame.GetComponent<SimplePixelizer>().pixelize = 1 + (int)(pixMax - pixMax*percUp);
            }
        }

    }

    /// <summary>
    /// Every homePlayerChangeFlipDELAY seconds it calls Mapp.action on the ball's lastLastObject,
    /// or, when there is no ball and no run is alive, on lastSpawn. It then draws the next wait
    /// uniformly in [0.1, 1.0]: Random.value 0.5 gives 0.55 seconds. The timer restarts even when
    /// nothing was triggered.
    /// </summary>
    void manageHomePlayerFlipMove(){
        if (Timer.getTime () - homePlayerLastTimeChangeFlip > homePlayerChangeFlipDELAY){
            if (Mapp.instance.ball != null){
                if (Mapp.instance.ball.GetComponent<Ball>().lastLastObject != null){
                    Mapp.instance.action(Mapp.instance.ball.GetComponent<Ball>().lastLastObject);
                }
            }else{
                if (!alive){
                    Mapp.instance.action(Mapp.instance.lastSpawn);
                }
            }
            homePlayerChangeFlipDELAY = homePlayerChangeFlipDELAYMIN + (UnityEngine.Random.value*(homePlayerChangeFlipDELAYMAX - homePlayerChangeFlipDELAYMIN));
            homePlayerLastTimeChangeFlip = Timer.getTime();
        }
    }

    float timeMouseDown;

    /// <summary>
    /// When this is true at release, the release ends a drag instead of counting as a tap, and the
    /// flag is cleared.
    /// </summary>
    bool mouseMoveCamera;
    bool previousDown;
    Vector3 mousePosDown;
    Vector3 mousePosNow;

    /// <summary>
    /// A press records the screen position. A release outside the top pause strip is treated as a
    /// tap and ray-cast, unless a drag was under way. Releases inside the strip leave previousDown
    /// true.
    /// </summary>
    void FUpdate(){
        if (Input.GetButtonDown("Fire1"))
        {
            mousePosDown = Input.mousePosition;
            previousDown = true;
            timeMouseDown = 0;
        }
        else if (Input.GetButtonUp("Fire1") && 
                 !isInPauseSprite(Input.mousePosition)
                 )
        {
            previousDown = false;

            if (mouseMoveCamera)
            {
                mouseMoveCamera = false;
            }
            else
            {
                rayCastNear(Input.mousePosition);
            }
        }
    }

    /// <summary>
    /// The top 7% of the screen counts as the pause area. Unity's mouse y grows upward, so on a
    /// 1000-pixel-tall screen any y above 930 is inside.
    /// </summary>
    bool isInPauseSprite(Vector3 mouse){
        if (mouse.y > Screen.height * 0.93f){
            return true;
        }
        return false;
    }

    /// <summary>
    /// Clamps the camera's local x and y to bounds built from (z + 0.5) times tan(fov/2). With z at
    /// -12.93 and a 60-degree fov, that term is about -12.43*0.577 = -7.18. This gives x in [-7.18,
    /// width - 7.18] and y in [7.18, height - 7.18].
    /// </summary>
    private void replaceCameraInBounds()
    {
        if (Camera.main.transform.localPosition.x < (Camera.main.transform.position.z + 0.5f) * 1f * Mathf.Tan(cameraGame.fov / 2f * Mathf.Deg2Rad))
        {
            Camera.main.transform.localPosition = new Vector3(
                (Camera.main.transform.position.z + 0.5f) * 1f * Mathf.Tan(cameraGame.fov / 2f * Mathf.Deg2Rad),
                Camera.main.transform.localPosition.y,
                Camera.main.transform.localPosition.z);
        }
        if (Camera.main.transform.localPosition.x > Mapp.instance.width + (Camera.main.transform.position.z + 0.5f) * 1f * Mathf.Tan(cameraGame.fov / 2f * Mathf.Deg2Rad))
        {
            Camera.main.transform.localPosition = new Vector3(
                Mapp.instance.width + (Camera.main.transform.position.z + 0.5f) * 1f * Mathf.Tan(cameraGame.fov / 2f * Mathf.Deg2Rad),
                Camera.main.transform.localPosition.y,
                Camera.main.transform.localPosition.z);
        }
        if (Camera.main.transform.localPosition.y < (Camera.main.transform.position.z + 0.5f) * -1f * Mathf.Tan(cameraGame.fov / 2f * Mathf.Deg2Rad))
        {
            Camera.main.transform.localPosition = new Vector3(
                Camera.main.transform.localPosition.x,
                (Camera.main.transform.position.z + 0.5f) * -1f * Mathf.Tan(cameraGame.fov / 2f * Mathf.Deg2Rad),
                Camera.main.transform.localPosition.z);
        }
        if (Camera.main.transform.localPosition.y > Mapp.instance.height + (Camera.main.transform.position.z + 0.5f) * 1f * Mathf.Tan(cameraGame.fov / 2f * Mathf.Deg2Rad))
        {
            Camera.main.transform.localPosition = new Vector3(
                Camera.main.transform.localPosition.x,
                Mapp.instance.height + (Camera.main.transform.position.z + 0.5f) * 1f * Mathf.Tan(cameraGame.fov / 2f * Mathf.Deg2Rad),
                Camera.main.transform.localPosition.z);
        }
    }
    /// <summary>
    /// Drags the map: the camera moves by the world-space difference between the previous and
    /// current pointer positions. mousePosDown then takes the current position, so the next call
    /// applies only new movement. Example: a pointer world x going from 3 to 5 moves the camera x
    /// by -2.
    /// </summary>
    private void moveCamera()
    {

        Vector3 worldPosLast = Commons.GetWorldPos(mousePosDown);
        Vector3 worldPosNow = Commons.GetWorldPos(mousePosNow);

        Camera.main.transform.localPosition += worldPosLast;
        Camera.main.transform.localPosition -= worldPosNow;

        checkCameraInBounds();

        mousePosDown = mousePosNow;
    }
    /// <summary>
    /// Keeps local x in [-2, width - 2] and y in [-2, height - 2], using the map size from Mapp. A
    /// 20-wide map allows x from -2 to 18.
    /// </summary>
    void checkCameraInBounds()
    {
        if (Camera.main.transform.localPosition.y < -2)
        {
            Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, -2, Camera.main.transform.localPosition.z);
        }
        if (Camera.main.transform.localPosition.y > Mapp.instance.height - 2)
        {
            Camera.main.transform.localPosition = new Vector3(Camera.main.transform.localPosition.x, Mapp.instance.height - 2, Camera.main.transform.localPosition.z);
        }

        if (Camera.main.transform.localPosition.x > Mapp.instance.width - 2)
        {
            Camera.main.transform.localPosition = new Vector3(Mapp.instance.width - 2, Camera.main.transform.localPosition.y, Camera.main.transform.localPosition.z);
        }
        if (Camera.main.transform.localPosition.x < -2)
        {
            Camera.main.transform.localPosition = new Vector3(-2, Camera.main.transform.localPosition.y, Camera.main.transform.localPosition.z);
        }
    }

    /// <summary>
    /// Samples the tap and its eight neighbours, 10 pixels away in a 3x3 pattern, against layer 8
    /// (mask 256) and acts on the object hit most often, so a tap slightly off a target still finds
    /// it. If none of the nine rays hit, a single center ray against layer 12 (mask 4096) is tried.
    /// Missing that too only shows the plain touch particle.
    /// </summary>
    void rayCastNear(Vector3 mousePos)
    {
        GameObject[] all = new GameObject[9];

        for (int i = 0; i < 9; i++)
        {

            Vector3 newPos = mousePos;
            int rayOffset = 10;
            if (i == 0) { }
            else if (i == 1) { newPos += new Vector3(rayOffset, 0, 0); }
            else if (i == 2) { newPos += new Vector3(-rayOffset, 0, 0); }
            else if (i == 3) { newPos += new Vector3(0, rayOffset, 0); }
            else if (i == 4) { newPos += new Vector3(0, -rayOffset, 0); }
            else if (i == 5) { newPos += new Vector3(rayOffset, rayOffset, 0); }
            else if (i == 6) { newPos += new Vector3(-rayOffset, rayOffset, 0); }
            else if (i == 7) { newPos += new Vector3(rayOffset, -rayOffset, 0); }
            else if (i == 8) { newPos += new Vector3(-rayOffset, -rayOffset, 0); }

            int raycastMask = 1 << 8;
            all[i] = Mapp.instance.mouseClickRayCast(newPos, raycastMask);
        }

        GameObject goWithMax = getObjOfMostOccurences(all);
        if (goWithMax != null)
        {
            Mapp.instance.action(goWithMax);
            spawnParticles(mousePos, true, goWithMax);
        }

        if (goWithMax == null)
        {
            int raycastMask = 1 << 12;
            GameObject hitN = Mapp.instance.mouseClickRayCast(mousePos, raycastMask);
            if (hitN != null)
            {
                Mapp.instance.action(hitN);
            }
            else
            {
                spawnParticles(mousePos, false, null);
            }
        }


    }

    /// <summary>
    /// On a hit, an instanceTouchParticle2 copy from Spawner is placed on the target, so target
    /// must be non-null then. Otherwise instanceTouchParticle1 goes to the clicked point, or to
    /// Commons.GetWorldPos of the pointer when GetClickedPos returns exactly Vector3.zero. Both
    /// kinds are parented under objects.
    /// </summary>
    public void spawnParticles(Vector3 mousePos, bool hitObject, GameObject target)
    {
        GameObject particle;
        if (hitObject)
        {
            particle = Spawner.Instantiate(instanceTouchParticle2);
            particle.transform.parent = objects;

            particle.transform.position = target.transform.position + new Vector3(0,0,0);

        }
        else
        {
            Vector3 clickedPos = Commons.GetClickedPos(Camera.main, mousePos) + new Vector3(0, 0, 0);
            if (clickedPos == Vector3.zero)
            {
                particle = Spawner.Instantiate(instanceTouchParticle1);
                particle.transform.parent = objects;

                particle.transform.position = Commons.GetWorldPos(mousePos) + new Vector3(0, 0, 0);
                return;
            }
            particle = Spawner.Instantiate(instanceTouchParticle1);
            particle.transform.parent = objects;

            particle.transform.position = Commons.GetClickedPos(Camera.main, mousePos) + new Vector3(0, 0, 0);
        }
    }

    /// <summary>
    /// Counts each non-null entry across all nine slots and keeps the first one with the highest
    /// count, since only a strictly larger count replaces it. Example: A in slots 0, 1 and 2 and B
    /// in 3, 4 and 5 gives A. Returns null when every slot is null, and expects at least nine
    /// entries.
    /// </summary>
    private GameObject getObjOfMostOccurences(GameObject[] objs)
    {
        GameObject goMost = null;
        int maxOccurences = -1;
        for (int i = 0; i < 9; i++)
        {
            GameObject go = objs[i];
            if (go == null)
            {
                continue;
            }
            int occurences = 0;
            for (int o = 0; o < 9; o++)
            {
                if (go == objs[o])
                {
                    occurences++;
                }
            }
            if (occurences > maxOccurences)
            {
                goMost = go;
                maxOccurences = occurences;
            }
        }
        return goMost;
    }


    /// <summary>
    /// Score loaded from ManagerVars.getScore at reset, or 0 on tutorial levels; win passes it to
    /// checkNewHighScore.
    /// </summary>
    public int goalsCaugth;
    /// <summary>
    /// Pickups in this attempt, as bits: bit 0 key, bit 1 blue button, bit 2 red button, bit 3
    /// yellow button, and bit 4 upward one per goal. reset clears it.
    /// </summary>
    public int goalsDatas;

    public bool firstTimeHitSpawn;
    /// <summary>
    /// Set by passedWinDoor. While it is true, the accelerate press and release handlers return
    /// early. reset(false) keeps it.
    /// </summary>
    public bool passedWinDoorr;

    public GameObject doorEndLevelInstance;
    public GameObject doorEndLevel;
    public GameObject adsSpriteHolder;


    /// <summary>
    /// Skipped in the home player. alreadyUnlockedNextPack is read before checkPackUnlock runs, so
    /// it reflects the state before this win. checkPackUnlock returns -1 when no world was
    /// unlocked. The sector popup appears only when a world was unlocked and the level is not 23,
    /// and the cloud save runs only when fromMenu is set.
    /// </summary>
    public void win()
    {
        if (withinHomePlayer)
        {
            return;
        }
        ManagerAchievments.validateAndResetChanges();
        ManagerVars.checkNewHighScore(goalsCaugth, Mapp.instance.goals,goalsDatas);
        alreadyUnlockedNextPack = !ManagerVars.worldLocked(ManagerVars.world + 1);

        int unlockedWorld = ManagerVars.checkPackUnlock(false);
        if(unlockedWorld != -1){
            unlockedNextPack = true;
        }else{
            unlockedNextPack = false;
        }
        
        
        displayGoodJob((unlockedWorld != -1 && ManagerVars.level != 23), unlockedWorld);

        ManagerVars.noFirstUse();

        if (ManagerVars.fromMenu)
            ManagerVars.saveToCloud();
    }


        /// <summary>
        /// Adds 2^2 = 4 to goalsDatas unless ManagerVars already records bit 2 as taken. The blue,
        /// yellow and key handlers below follow the same pattern with bits 1, 3 and 0.
        /// </summary>
        public void activatedRedButton()
        {
            if (ManagerVars.goalAlreadyTook(2))
            {
                return;
            }
            goalsDatas += (int)(Mathf.Pow(2, 2));
        }
        public void activatedBlueButton()
        {
            if (ManagerVars.goalAlreadyTook(1))
            {
                return;
            }
            goalsDatas += (int)(Mathf.Pow(2, 1));
        }
        public void activatedYellowButton()
        {
            if (ManagerVars.goalAlreadyTook(3))
            {
                return;
            }
            goalsDatas += (int)(Mathf.Pow(2, 3));
        }
        public void caughtKey()
        {
            if (ManagerVars.goalAlreadyTook(0))
            {
                return;
            }
            goalsDatas += (int)(Mathf.Pow(2, 0));
        }
        /// <summary>
        /// Goal n uses bit n + 4, so goal 0 adds 16 and goal 2 adds 64. On tutorial levels the
        /// already-taken check is ignored, and the goal is always counted and shown in HUD slot
        /// numberInHud.
        /// </summary>
        public void caugthGoal(int goalNumber, int numberInHud)
        {
            if (withinHomePlayer)
            {
                return;
            }

            if (ManagerVars.goalAlreadyTook(goalNumber + 4) && !Tuto.instance.isATutoLevel())
            {
                return;
            }


            goalsDatas += (int)(Mathf.Pow(2, goalNumber + 4));

            ManagerUI.instance.tookAGoal(numberInHud);
        }


        /// <summary>
        /// Set by win. It decides whether the end-pack continue button loads the next pack or
        /// returns to the menu, and it is passed to UIEndPack.show.
        /// </summary>
        bool unlockedNextPack;
        /// <summary>
        /// True when world + 1 was already unlocked before the last win. nextLevel uses it to skip
        /// the end-pack sequence at level 23.
        /// </summary>
        bool alreadyUnlockedNextPack;
        /// <summary>
        /// packEnd turns on the gem display in Update. packEndTime is its start, packEndTimeDELAY
        /// its 10-second window, and packEndGoals the next slot to show.
        /// </summary>
        bool packEnd;
        float packEndTime;
        float packEndTimeDELAY = 10;

        int packEndGoals;

        /// <summary>
        /// Returns to a fresh-attempt state: unpauses, clears alive, the goal bits, follow flags,
        /// pack-end state and Ball's static key and button flags, reloads the score, then spawns
        /// the ball at spawnObj. The home player also calls spawnReally right after spawn. Passing
        /// false keeps passedWinDoorr, as the end-pack continue does. Level 0 of any world above 1
        /// shows the new-sector banner.
        /// </summary>
        public void reset(bool resetPassedWinDoor = true)
        {
            paused = false;


            alive = false;

            if (!withinHomePlayer)
            {
                goalsCaugth = Tuto.instance.isATutoLevel() ? 0 : ManagerVars.getScore(ManagerVars.world,ManagerVars.level);
            }
            goalsDatas = 0;
            if (!withinHomePlayer)
            {
                ManagerUI.instance.switchDisplay(ManagerUI.enumPanelToDisplayInGame.Hud);
            }
            cameraFollow = false;

            Ball.levelKeyFound = false;
            Ball.buttonRedActivated = false;
            Ball.buttonBlueActivated = false;
            Ball.buttonYellowActivated = false;
            Ball.bridgesAdded = false;

            packEnd = false;
            cameraFollowEnd = false;

            packEndGoals = 0;


            if (resetPassedWinDoor){
                passedWinDoorr = false;
            }

            ManagerAchievments.resetChanges();

            if (withinHomePlayer)
            {
                Mapp.instance.spawn(Mapp.instance.spawnObj.GetComponent<FlipObject>().type, Mapp.instance.spawnObj.transform.position, Mapp.instance.spawnObj);
                Mapp.instance.spawnReally(Mapp.instance.spawnObj.GetComponent<FlipObject>().type, Mapp.instance.spawnObj.transform.position, Mapp.instance.spawnObj);
            }
            else
            {
                Mapp.instance.spawn(Mapp.instance.spawnObj.GetComponent<FlipObject>().type, Mapp.instance.spawnObj.transform.position, Mapp.instance.spawnObj);
            }

            if(ManagerVars.level == 0 && ManagerVars.world > 1){
                StartCoroutine(ManagerUI.instance.showNewSector(5, 2, false, ManagerVars.world));
            }
        }

        /// <summary>
        /// Shows the pause panel, clears the press-held flag previousDown, and hides the tutorial
        /// overlay on tutorial levels. unPause restores the panel and the overlay.
        /// </summary>
        public void pause()
        {
            ManagerUI.instance.switchDisplay(ManagerUI.enumPanelToDisplayInGame.Pause);
            previousDown = false;
            paused = true;

            if (Tuto.instance.isATutoLevel())
            {
                ManagerUI.instance.UITuto.SetActive(false);
            }
        }

    /// <summary>
    /// Advances the level index, resets the map scale, clears Mapp, shifts Mapp.center by the
    /// transition offset and loads the map. Only then does reset spawn at Mapp's spawnObj, after
    /// which the camera jumps onto the new ball. onBtnClickEndPackContinue and
    /// lastLevelOfPackButNextWorldUnlocked repeat this sequence, but with moveAllToZero(true) and
    /// firstTimeHitSpawn false.
    /// </summary>
    public void loadNextLevel()
    {
        ManagerVars.setNextLevel();

        resetScale();
        // removeInstanceBall is true here, so clear runs and loadMap is told to remove the ball.
        bool removeInstanceBall = true;
        if (removeInstanceBall)
        {
            gameObject.GetComponent<Mapp>().clear();
        }
        Mapp.center += new Vector3(Mapp.instance.offsetTransitionX, Mapp.instance.offsetTransitionY, 0);
        gameObject.GetComponent<MapsParser>().loadMap(removeInstanceBall, false, false, false);
        reset();

        firstTimeHitSpawn = true;
        Mapp.instance.moveAllToZero(false);
        cameraGame.transform.position = new Vector3(Mapp.instance.ball.transform.position.x, Mapp.instance.ball.transform.position.y, cameraGame.transform.position.z);
        Mapp.instance.ball.GetComponent<Ball>().resetTrailRenderer();
    }
    public void loadEndLevel()
    {
    }


    /// <summary>
    /// Without a newly unlocked pack it returns to the menu. Otherwise it removes the end gems,
    /// hides the end-pack UI and loads the next level as loadNextLevel does, but with reset(false)
    /// so passedWinDoorr survives. It then sets alive and unpauses, so play resumes at once.
    /// </summary>
    void onBtnClickEndPackContinue(){

        if (!unlockedNextPack){
            ManagerUI.instance.onBtnClickMenu();
        }else{
            deleteEndGems();
            UIEndPack.instance.hide();
            ManagerUI.instance.switchDisplay(ManagerUI.enumPanelToDisplayInGame.Hud);
            ManagerVars.setNextLevel();
            resetScale();
            bool removeInstanceBall = true;
            if (removeInstanceBall)
            {
                gameObject.GetComponent<Mapp>().clear();
            }
            Mapp.center += new Vector3(Mapp.instance.offsetTransitionX, Mapp.instance.offsetTransitionY, 0);
            gameObject.GetComponent<MapsParser>().loadMap(removeInstanceBall, false, false, false);
            reset(false);

            firstTimeHitSpawn = false;
            Mapp.instance.moveAllToZero(true);

            alive = true;
            paused = false;



            ManagerUI.instance.UIGoodJob.SetActiveRecursively(true);
        }
    }

    void deleteEndGems(){
        // The gem copies from the pack-end display live under goalEnd and are cleared through
        // ManagerUI.destroyObjects.
        ManagerUI.destroyObjects(goalEnd.gameObject, null);
    }

    /// <summary>
    /// Stops the run, opens UIDoor and shows UIEndPack. Five seconds later the coroutine starts the
    /// gem display.
    /// </summary>
    public void atPackEnd(){
        alive = false;
        UIDoor.instance.Open(false,2,false,false);
        StartCoroutine(launchEndPackAnimGems(5));
        UIEndPack.instance.show(unlockedNextPack);
        
    }
    /// <summary>
    /// collectedArray must be built before packEnd turns on, because Update reads its length as
    /// soon as packEnd is true.
    /// </summary>
    IEnumerator launchEndPackAnimGems(float delay){
        yield return new WaitForSeconds(delay);

        initNextGemIsCollected();
        packEndTime = Timer.getTime();
        packEnd = true;
    }

    /// <summary>
    /// Starts the pixel transition by adding SimplePixelizer to the camera and recording the start
    /// time; Update loads the next level at the halfway point. paused is set and cleared within the
    /// call, so it ends unpaused. Both first-reposition flags are set, as in init.
    /// </summary>
    public void atTeleportEndPack(){
        waitingForCameraFirstReposition = true;
        waitingForCameraFirstRepositionDone = true;
        alive = false;
        paused = true;

        cameraGame.gameObject.AddComponent<SimplePixelizer>();
        pix = true;
        pixtimeStart = Timer.getTime();
        paused = false;
    }

    /// <summary>
    /// Loads the next level at once, then also starts the pixel transition, whose halfway step
    /// respawns the ball and resets the camera again.
    /// </summary>
    public void lastLevelOfPackButNextWorldUnlocked(){
        ManagerUI.instance.switchDisplay(ManagerUI.enumPanelToDisplayInGame.Hud);
        ManagerVars.setNextLevel();
        resetScale();
        bool removeInstanceBall = true;
        if (removeInstanceBall)
        {
            gameObject.GetComponent<Mapp>().clear();
        }
        Mapp.center += new Vector3(Mapp.instance.offsetTransitionX, Mapp.instance.offsetTransitionY, 0);
        gameObject.GetComponent<MapsParser>().loadMap(removeInstanceBall, false, false, false);
        reset();
        firstTimeHitSpawn = false;
        Mapp.instance.moveAllToZero(true);


        waitingForCameraFirstReposition = true;
        waitingForCameraFirstRepositionDone = true;
        alive = false;
        paused = true;

        cameraGame.gameObject.AddComponent<SimplePixelizer>();
        pix = true;
        pixtimeStart = Timer.getTime();
        paused = false;
    }


    /// <summary>
    /// Level 23 is the last of a pack. On the final world it returns to the menu. If the next world
    /// was already unlocked before the win, it moves straight on. Otherwise it runs the end-pack
    /// camera follow and closes UIDoor, hiding the ads when started from the menu. Any other level
    /// loads the next one and follows the ball.
    /// </summary>
    public void nextLevel(){
        if (ManagerVars.level == 23 && ManagerVars.world == ManagerVars.nbWorld){
            ManagerUI.instance.onBtnClickMenu();
            return;
        }else if (ManagerVars.level == 23 && alreadyUnlockedNextPack){
            Debug.Log("gamemanager nextLevel ManagerVars.level == 23 && unlockedNextPack");
            lastLevelOfPackButNextWorldUnlocked();
            return;
        }else if (ManagerVars.level == 23){
            Debug.Log("gamemanager nextLevel ManagerVars.level == 23 && !unlockedNextPack");
            loadEndLevel();
            cameraFollowBallEnd();

            UIDoor.instance.Close(false,2,false,false,false);

            alive = true;
            paused = false;
            

            if (ManagerVars.fromMenu){
                adsSpriteHolder.SetActive(false);
                PluginScript.Instance.hidePub(0);
                PluginScript.Instance.hidePub(1);
            }
            return;
        }
        loadNextLevel();
        cameraFollowBall();
        alive = true;
        paused = false;
    }


    /// <summary>
    /// Handle returned by playSound when accelerate is pressed; it is stopped on release and in
    /// passedWinDoor.
    /// </summary>
    int soundAccelerateLoop;

    /// <summary>
    /// Jumps the camera, without animation, to the start color's center plus the height offset. The
    /// center fields must be current, and the pixel transition calls calculateCenters before this.
    /// </summary>
    public void putCameraToStartNow()
    {
        putCameraTo(getMapCenter(), true, true);
    }
    /// <summary>
    /// Characters '1', '2' and '3' select the yellow, blue and red centers, with the column as x
    /// and the line as y. Any other startColor gives Vector3.zero.
    /// </summary>
    public Vector3 getMapCenter()
    {
        Vector3 center = Vector3.zero;
        switch (Mapp.instance.startColor)
        {
            case '1': center = new Vector3(Mapp.instance.centerYellowColumn, Mapp.instance.centerYellowLine, 0); break;
            case '2': center = new Vector3(Mapp.instance.centerBlueColumn, Mapp.instance.centerBlueLine, 0); break;
            case '3': center = new Vector3(Mapp.instance.centerRedColumn, Mapp.instance.centerRedLine, 0); break;
        }
        return center;
    }

    /// <summary>
    /// Destroys the ball through Spawner first, then reloads the current map with its last flag
    /// true and resets state. It snaps the camera to the start and spawns with firstTimeSpawn set.
    /// NoInputTillSpawn is cleared afterwards so accelerate works again. firstTimeHitSpawn always
    /// ends false.
    /// </summary>
    public void restart()
    {

        if (Tuto.instance.isATutoLevel())
        {
            ManagerUI.instance.UITuto.SetActive(true);
        }

        if (firstTimeHitSpawn)
        {
            firstTimeHitSpawn = false;
        }


        resetScale();
        if (Mapp.instance.ball != null)
        {
            Spawner.Destroy(Mapp.instance.ball);
        }
        bool removeInstanceBall = true;
        gameObject.GetComponent<MapsParser>().loadMap(removeInstanceBall, false, false, true);
        reset();
        putCameraToStartNow();

        Mapp.instance.firstTimeSpawn = true;
        Mapp.instance.spawn(Mapp.instance.spawnObj.GetComponent<FlipObject>().type, Mapp.instance.spawnObj.transform.position, Mapp.instance.spawnObj);

        NoInputTillSpawn = false;

        Tuto.instance.init();
    }

    public void unPause()
    {
        paused = false;
        ManagerUI.instance.switchDisplay(ManagerUI.enumPanelToDisplayInGame.Hud);

        if (Tuto.instance.isATutoLevel())
        {
            ManagerUI.instance.UITuto.SetActive(true);
        }
    }


    /// <summary>
    /// Pauses the game and shows the GoodJob panel. sendInfoGoodJob gets the opposite of
    /// popupUnlockedSector, and the sector popup coroutine starts only when that flag is true.
    /// </summary>
    public void displayGoodJob(bool popupUnlockedSector, int unlockedWorld)
    {
        paused = true;

        ManagerUI.instance.sendInfoGoodJob(!popupUnlockedSector);
        if (popupUnlockedSector)
        {
            StartCoroutine(ManagerUI.instance.showNewSector(5, 0, true, unlockedWorld));
        }
        ManagerUI.instance.switchDisplay(ManagerUI.enumPanelToDisplayInGame.GoodJob);
    }


    public void onBtnClickMenu()
    {
    }

    public void onBtnClickUnpause()
    {
    }

    public void onBtnClickRestart()
    {
        restart();
    }

    /// <summary>
    /// Grows Mapp.parent by 0.01 per step until the screen point of map cell (0, 0) has x at most
    /// 20 or y at most 50. Each step builds all three axes from the x component alone. resetScale
    /// sets the scale back to 1.
    /// </summary>
    public void scale()
    {
        Vector3 topLeft = Camera.main.WorldToScreenPoint(Mapp.instance.getPos(0, 0));

        while (topLeft.x > 20 && topLeft.y > 50)
        {
            float valueZoom = 0.010f;
            Mapp.instance.parent.localScale = new Vector3(Mapp.instance.parent.localScale.x + valueZoom, Mapp.instance.parent.localScale.x + valueZoom, Mapp.instance.parent.localScale.x + valueZoom);
            topLeft = Camera.main.WorldToScreenPoint(Mapp.instance.getPos(0, 0));
        }
    }
    public void resetScale()
    {
        Mapp.instance.parent.localScale = new Vector3(1, 1, 1);
    }

    /// <summary>
    /// putCameraToPosition is the target of the animated move, and putCamera marks one in progress.
    /// putCameraTime is its start and is reused as the start of both follow modes. The delays are
    /// 1.3 s for moves and follows and 4 s for the end follow.
    /// </summary>
    Vector3 putCameraToPosition;
    bool putCamera;
    float putCameraTime;
    float putCameraDelayEnd = 4f;
    float putCameraDelay = 1.3f;

    /// <summary>
    /// While putCameraBlockByUser is set, non-forced moves are dropped for 60 seconds after
    /// putCameraBlockByUserTime.
    /// </summary>
    bool putCameraBlockByUser;
    float putCameraBlockByUserTime;
    float putCameraBlockByUserDelay = 60;
    public bool lockkWaitCamera;

    /// <summary>
    /// With now, the camera jumps to the target. Otherwise the move is recorded for Update to
    /// animate from the current position. The lockkWaitCamera parameter is copied to the field only
    /// in the animated branch, and Update clears it when the move ends. Non-forced calls respect
    /// the user block.
    /// </summary>
    public void putCameraTo(Vector3 to, bool force, bool now = false, bool lockkWaitCamera = false)
    {
        if (now)
        {
            putCameraToPosition = to + new Vector3(0, CAMERATOHEIGHTDIFFDUETOANGLE, 0);
            cameraGame.transform.position = new Vector3(putCameraToPosition.x, putCameraToPosition.y, cameraGame.transform.position.z);
        }
        else
        {
            this.lockkWaitCamera = lockkWaitCamera;

            if (!force && putCameraBlockByUser && Timer.getTime() - putCameraBlockByUserTime < putCameraBlockByUserDelay)
            {
                return;
            }
            putCameraActualPosition = cameraGame.transform.position;
            putCameraToPosition = to + new Vector3(0, CAMERATOHEIGHTDIFFDUETOANGLE, 0);
            putCamera = true;
            putCameraTime = Timer.getTime();
        }
    }

    /// <summary>
    /// Coroutine overload: waits delay seconds, then starts an animated move without the lock.
    /// </summary>
    public IEnumerator putCameraTo(Vector3 to, bool force, float delay)
    {
        yield return new WaitForSeconds(delay);
        putCameraTo(to, force);
    }



    /// <summary>
    /// Accelerates the ball, stops the accelerate sound loop, blocks input until the next spawn and
    /// makes the camera follow the ball.
    /// </summary>
    public void passedWinDoor()
    {
        Mapp.instance.ball.GetComponent<Ball>().accelerateToSuperSpeed(true, false, true);
        SoundManager.instance.stopSoundLoop(soundAccelerateLoop);
        passedWinDoorr = true;
        NoInputTillSpawn = true;

        cameraFollowBall();
    }

    Vector3 putCameraActualPosition;
    Quaternion putCameraActualRotation;
    /// <summary>
    /// True from passedWinDoor until restart or the pixel transition clears it. Both accelerate
    /// handlers return early while it is set.
    /// </summary>
    public bool NoInputTillSpawn;

    public bool cameraFollowEnd = false;

    /// <summary>
    /// Records the start time and the camera's current position and rotation as the starting pose
    /// of the end follow. Only reset turns it off.
    /// </summary>
    public void cameraFollowBallEnd(){
        cameraFollowEnd = true;
        putCameraTime = Timer.getTime();
        putCameraActualPosition = cameraGame.transform.position;
        putCameraActualRotation = cameraGame.transform.rotation;
    }

    /// <summary>
    /// pixDuration is the whole transition in seconds and pixMax the peak added pixel size.
    /// pixNextLevelLoaded makes the halfway work run once.
    /// </summary>
    float pixtimeStart;
    float pixDuration = 2;
    bool pix;
    bool pixNextLevelLoaded;
    float pixMax = 300;

    public bool cameraFollow;
    /// <summary>
    /// Starts the ease toward the ball from the current camera position. It stays on until reset
    /// clears cameraFollow, and meanwhile it blocks the animated putCamera move.
    /// </summary>
    public void cameraFollowBall()
    {
        putCameraTime = Timer.getTime();
        putCameraActualPosition = cameraGame.transform.position;
        cameraFollow = true;
    }

    public void packNextFrame(){
        if (withinHomePlayer){
        }
        if (ManagerVars.LODMax != 5){
        }
    }

    bool packNextF;

    public void pack()
    {
    }

    /// <summary>
    /// Works only while the HUD panel is shown and neither input block is set, and it starts the
    /// button sound loop. With no run alive, it spawns at spawnObj when lastSpawn is null, or
    /// otherwise at lastSpawn, then turns super speed on. With a live ball, it only turns super
    /// speed on.
    /// </summary>
    public void onBtnClickAccelerate()
    {
        if (ManagerUI.instance.PanelToDisplay != ManagerUI.enumPanelToDisplayInGame.Hud)
        {
            return;
        }

        if (NoInputTillSpawn)
        {
            return;
        }

        if (passedWinDoorr)
        {
            return;
        }
        ManagerAchievments.useAccelerate();

        soundAccelerateLoop = SoundManager.instance.playSound(SoundType.SFX_BUTTON_PRESS, true);

        if (!alive)
        {
            SoundManager.instance.playSound(SoundType.SFX_ECHO,false);
            if (Mapp.instance.lastSpawn == null)
            {
                Mapp.instance.spawnReally(Mapp.instance.spawnObj.GetComponent<FlipObject>().type, Mapp.instance.spawnObj.transform.position, Mapp.instance.spawnObj);
                // The tap-spawn lock is released only outside the home player, while a tutorial is
                // running, still locked and not finished.
                if (!instance.withinHomePlayer &&
                    Tuto.instance.running &&
                    Tuto.instance.lock_tapSpawn &&
                    !Tuto.instance.noMoreTuto
                    )
                {
                    Tuto.instance.lock_tapSpawn = false;
                }
                Mapp.instance.ball.GetComponent<Ball>().activateSuperSpeed(true, true);
            }else{
                // Respawns at lastSpawn using the direction saved in Ball.savedDirection, and
                // re-centers the camera for that spawn.
                Mapp.instance.spawnReally(Ball.savedDirection, Mapp.instance.lastSpawn.transform.position, Mapp.instance.lastSpawn);
                Mapp.instance.ball.GetComponent<Ball>().centerCameraToNextSceneByDoor(Mapp.instance.lastSpawn, Ball.savedDirection);
                Mapp.instance.ball.GetComponent<Ball>().activateSuperSpeed(true, true);
            }
        }else if (Mapp.instance.ball != null){
            Mapp.instance.ball.GetComponent<Ball>().activateSuperSpeed(true, false);
        }
        else
        {
            
        }
    }
    /// <summary>
    /// The sound loop is stopped before the input-block checks, so it stops even after the win
    /// door. On tutorials 3 and 8 the release clears the accelerate-button lock. Super speed is
    /// turned off only when a ball exists.
    /// </summary>
    public void onBtnClickReleaseAccelerate()
    {
        if (ManagerUI.instance.PanelToDisplay != ManagerUI.enumPanelToDisplayInGame.Hud)
        {
            return;
        }
        
        if (Tuto.instance.ISATUTO == 3 || Tuto.instance.ISATUTO == 8)
        {
            if (Tuto.instance.lock_tapButtonAccelerate){
                Tuto.instance.lock_tapButtonAccelerate = false; 
            }
        }
        SoundManager.instance.stopSoundLoop(soundAccelerateLoop);

        if (passedWinDoorr)
        {
            return;
        }

        if (NoInputTillSpawn)
        {
            return;
        }

        if (Mapp.instance.ball != null)
        {
            Mapp.instance.ball.GetComponent<Ball>().activateSuperSpeed(false, false);
        }
    }

    /// <summary>
    /// Unity calls this with true when the application is paused. Going to the background during
    /// HUD play outside the home player opens the pause panel; resuming does nothing.
    /// </summary>
    void OnApplicationPause(bool toPause)
    {
        if (toPause && !withinHomePlayer)
        {
            if (ManagerUI.instance.PanelToDisplay == ManagerUI.enumPanelToDisplayInGame.Hud)
            {
                pause();
            }
        }
        else
        {
        }
    }

}
