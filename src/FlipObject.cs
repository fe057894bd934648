/*
 * Drives one placed map piece: each instance holds its tile kind, its grid position and several
 * animations that Update advances each frame from start times read from Timer. Callers start an
 * animation through switchState, caugthGoal, caughtKey or buttonUse, each of which records a start
 * time and raises a flag. Update then interpolates until progress passes 1, snaps to the end state
 * and clears the flag. Goal and key pickups share one shrink-and-fly sequence that ends by
 * destroying the object and, for goals, reporting to GameManager or ManagerUI. The is… predicates
 * classify typeEnum for other code.
 */
using System.Linq;
using UnityEngine;
using static LevelEditor;

public class FlipObject : MonoBehaviour
{
    /// <summary>
    /// Kind of piece that Start and every is… predicate branch on; switchState reads and rewrites
    /// the char type field instead and leaves typeEnum unchanged.
    /// </summary>
    public MapChar typeEnum;
    public char type;

    public bool changeLevel = false;
    public bool changePack = false;
    public bool teleportEndPack = false;
    public int line;
    public int column;

    public GameObject otherTeleport;

    /// <summary>
    /// Set on the first pickup by caugthGoal or caughtKey; both return at once when it is already
    /// true, so a second trigger cannot restart the destroy sequence.
    /// </summary>
    public bool alreadyCaught = false;

    public GameObject child;
    public GameObject child1;
    public GameObject child2;

    public int dontDestroy;
    public int dontDestroyEndpack;


    public bool autoFlip = false;

    public int flipNumber;
    /// <summary>
    /// Latches true on the first '/' or '\\' toggle, so Mapp.instance.flipChanged is called at most
    /// once per piece while later toggles still count toward the achievement.
    /// </summary>
    public bool flipChanged = false;

    public int goalNumber;


    public float distanceToCenter;
    public float distanceToCenterDoorClosed = 0.5f;





    // DESTROY
    float switchFlipStartTime;
    Quaternion switchFlipRotationStart;
    Quaternion switchFlipRotationEnd;
    bool switchFlip = false;
    /// <summary>
    /// Length in seconds of the flip rotation that Update plays on child1.
    /// </summary>
    float switchFlipDELAY = 0.2f;
    Vector3 baseLocation;

    bool flipTwoPosSwitched = false;

    bool toDestroy = false;
    float timeStartDestroy;
    /// <summary>
    /// The destroy sequence lasts this many seconds, and progress is elapsed time divided by
    /// TIME_DESTROY; 0.25 s in gives 0.25 and a scale of 75% of scaleBeforeDestroy.
    /// </summary>
    float TIME_DESTROY = 1f;

    Vector3 scaleBeforeDestroy;
    Vector3 goalToHudTo;
    Vector3 goalToHudFrom;
    Vector3 goalToHudCenter;
    /// <summary>
    /// Sampled flight-path points built by caugthGoal or caughtKey and indexed by destroy progress
    /// in Update.
    /// </summary>
    Vector3[] catmull;

    /// <summary>
    /// Given by caugthGoal; when true the goal plays no sound, is not reported to GameManager at
    /// the end, and sits at goalToHudTo while shrinking instead of following the path.
    /// </summary>
    bool alreadyCaughtInAnotherSession;
    int numberInHud;






    // BUTTON
    float timeStartButton;
    Vector3 buttonStartPos;
    float delayButton = 0.5f;
    bool button = false;
    float zAddButton = 1;

    /// <summary>
    /// Kinds not listed here, and FINISH, keep whatever distanceToCenter already holds.
    /// </summary>
    void Start()
    {
        switch (typeEnum)
        {
            case MapChar.FLIPTWOPOSUP: distanceToCenter = 0.01f; break;
            case MapChar.FLIPTWOPOSDOWN: distanceToCenter = 0.01f; break;
            case MapChar.FLIPTWOPOSLEFT: distanceToCenter = 0.01f; break;
            case MapChar.FLIPTWOPOSRIGHT: distanceToCenter = 0.01f; break;

            case MapChar.QUARTERWALLDOWNLEFT: distanceToCenter = 0.5f; break;
            case MapChar.QUARTERWALLDOWNRIGHT: distanceToCenter = 0.5f; break;
            case MapChar.QUARTERWALLUPLEFT: distanceToCenter = 0.5f; break;
            case MapChar.QUARTERWALLUPRIGHT: distanceToCenter = 0.5f; break;

            case MapChar.FLIPLEFT: distanceToCenter = 0.5f; break;
            case MapChar.FLIPRIGHT: distanceToCenter = 0.5f; break;
            case MapChar.NEW_AUTOMOVEFLIP_LEFT: distanceToCenter = 0.5f; break;
            case MapChar.NEW_AUTOMOVEFLIP_RIGHT: distanceToCenter = 0.5f; break;

            case MapChar.NEW_DIRECTIONAL_LEFT: distanceToCenter = 0.2f; break;
            case MapChar.NEW_DIRECTIONAL_RIGHT: distanceToCenter = 0.2f; break;
            case MapChar.NEW_DIRECTIONAL_DOWN: distanceToCenter = 0.2f; break;
            case MapChar.NEW_DIRECTIONAL_UP: distanceToCenter = 0.2f; break;

            case MapChar.STARTUP: distanceToCenter = 0.2f; break;
            case MapChar.STARTDOWN: distanceToCenter = 0.2f; break;
            case MapChar.STARTLEFT: distanceToCenter = 0.2f; break;
            case MapChar.STARTRIGHT: distanceToCenter = 0.2f; break;
            case MapChar.DOORBLUE: distanceToCenter = 0.2f; break;
            case MapChar.DOORRED: distanceToCenter = 0.2f; break;

            case MapChar.DOORYELLOW: distanceToCenter = 0.2f; break;
            case MapChar.WALL: distanceToCenter = 0.5f; break;
          
            case MapChar.FINISH: break;
        }
    }



    public bool isWall()
    {
        return (typeEnum == MapChar.WALL || typeEnum == MapChar.CORNERUPRIGHT || typeEnum == MapChar.CORNERUPLEFT || typeEnum == MapChar.CORNERDOWNRIGHT || typeEnum == MapChar.CORNERDOWNLEFT);
    }
    public bool isOneDirection()
    {
        return (typeEnum == MapChar.NEW_DIRECTIONAL_DOWN || typeEnum == MapChar.NEW_DIRECTIONAL_UP || typeEnum == MapChar.NEW_DIRECTIONAL_LEFT || typeEnum == MapChar.NEW_DIRECTIONAL_RIGHT);
    }
    public bool isButton()
    {
        return (typeEnum == MapChar.BUTTONBLUE || typeEnum == MapChar.BUTTONHOLE || typeEnum == MapChar.BUTTONYELLOW || typeEnum == MapChar.BUTTONRED);
    }
    public bool isFlip()
    {
        return (typeEnum == MapChar.FLIPRIGHT || typeEnum == MapChar.FLIPLEFT || typeEnum == MapChar.NEW_AUTOMOVEFLIP_LEFT || typeEnum == MapChar.NEW_AUTOMOVEFLIP_RIGHT);
    }
    public bool isCorner()
    {
        return (typeEnum == MapChar.CORNERUPRIGHT || typeEnum == MapChar.CORNERUPLEFT || typeEnum == MapChar.CORNERDOWNRIGHT || typeEnum == MapChar.CORNERDOWNLEFT);
    }
    public bool isQuarter()
    {
        return (typeEnum == MapChar.QUARTERWALLUPLEFT || typeEnum == MapChar.QUARTERWALLUPRIGHT || typeEnum == MapChar.QUARTERWALLDOWNLEFT || typeEnum == MapChar.QUARTERWALLDOWNRIGHT);
    }
    public bool isPipe()
    {
        return (typeEnum == MapChar.PIPEUPDOWN || typeEnum == MapChar.PIPELEFTRIGHT);
    }
    public bool isDoor()
    {
        return (typeEnum == MapChar.DOORRED || typeEnum == MapChar.DOORBLUE || typeEnum == MapChar.DOORYELLOW);
    }
    public bool isSpawn()
    {
        return (typeEnum == MapChar.STARTUP || typeEnum == MapChar.STARTDOWN || typeEnum == MapChar.STARTRIGHT || typeEnum == MapChar.STARTLEFT);
    }



    private void init(char type, int line, int column)
    {
        this.type = type;
        this.line = line;
        this.column = column;
    }

    private void Update()
    {

        if (toDestroy)
        {
            float destroyProgress = (Timer.getTime() - timeStartDestroy) / TIME_DESTROY;
            // Past the end, the pickup is reported at most once and then the object is destroyed.
            if (destroyProgress > 1.0f)
            {
                // Only a goal caught for the first time is reported to GameManager with its goal
                // and HUD numbers; keys and already-owned goals are not.
                if ((typeEnum == MapChar.GOAL) && !alreadyCaughtInAnotherSession)
                {
                    GameManager.instance.caugthGoal(goalNumber, numberInHud);
                }




                // Outside the home scene, a goal taken in an earlier session only updates its HUD
                // slot through ManagerUI.
                if (!GameManager.instance.withinHomePlayer)
                {
                    if (typeEnum == MapChar.GOAL && alreadyCaughtInAnotherSession)
                        ManagerUI.instance.tookAGoal(numberInHud);
                }


                Destroy(gameObject);
            }
            else
            {
                if (!GameManager.instance.withinHomePlayer && !alreadyCaughtInAnotherSession)
                {
                    // Progress from 0 to 1 maps to path index 0 to 100; for example, 0.37 picks
                    // catmull[37].
                    transform.position = catmull[(int)(destroyProgress * 100)];
                }
                else if (!GameManager.instance.withinHomePlayer && alreadyCaughtInAnotherSession)
                {
                    transform.position = goalToHudTo;
                }

                // The shrink is linear toward zero in every scene, including the home scene, where
                // the position is left unchanged.
                transform.localScale = scaleBeforeDestroy * (1.0f - destroyProgress);
            }
        }
        if (switchFlip)
        {
            // Rotation progress over switchFlipDELAY; for example, 0.1 s in gives 0.5 before
            // easing.
            float switchLerp = (Timer.getTime() - switchFlipStartTime) / switchFlipDELAY;
            if (switchLerp > 1.0f)
            {
                switchFlip = false;
                child1.transform.localRotation = switchFlipRotationEnd;
            }
            else
            {
                // Eased progress drives a Slerp from the rotation captured in switchState to the
                // target chosen there.
                float easedLerp = Interpolate.ElasticEaseOut(switchLerp, 0, 1, 1);

                child1.transform.localRotation = Quaternion.Slerp(switchFlipRotationStart, switchFlipRotationEnd, easedLerp);
            }

        }

        // The button sinks zAddButton along local z over delayButton seconds, e.g. halfway after
        // 0.25 s it is 0.5 lower, and ends at the full depth.
        if (button)
        {
            float timeButton = (Timer.getTime() - timeStartButton)/delayButton;
            if (timeButton > 1.0f)
            {
                button = false;
                transform.localPosition = buttonStartPos + new Vector3(0,0,zAddButton);
            }
            else
            {
                transform.localPosition = buttonStartPos + new Vector3(0,0,timeButton * zAddButton );
            }
        }

    }


    /// <summary>
    /// Toggles a flip piece between two orientations. The start rotation is read from child1 now,
    /// so a toggle made before the previous rotation finishes continues from the current angle.
    /// </summary>
    public void switchState()
    {
        switchFlipStartTime = Timer.getTime();
        switchFlipRotationStart = child1.transform.localRotation;
        switchFlip = true;

        switch (type)
        {
            // '/' and '\\' are the counted toggles: each adds an achievement flip change and
            // notifies Mapp only on this piece's first change.
            case '/':
                type = '\\';
                switchFlipRotationEnd = Quaternion.Euler(new Vector3(90, 90, 0));
                ManagerAchievments.addAFlipChange();
                if (!flipChanged)
                {
                    flipChanged = true;
                    Mapp.instance.flipChanged();
                }

                break;
            case '\\':
                switchFlipRotationEnd = Quaternion.Euler(new Vector3(0, 90, 0));
                ManagerAchievments.addAFlipChange();
                if (!flipChanged)
                {
                    flipChanged = true;
                    Mapp.instance.flipChanged();
                }
                type = '/';
                break;
            // 'e' and 'b' rotate to the same two angles but count nothing.
            case 'e':
                switchFlipRotationEnd = Quaternion.Euler(new Vector3(90, 90, 0));
                type = 'b';
                break;
            case 'b':
                switchFlipRotationEnd = Quaternion.Euler(new Vector3(0, 90, 0));
                type = 'e';
                break;
        }

    }




    /// <summary>
    /// Starts the goal pickup, where the HUD slot index chooses both the sound and the flight
    /// target. In the home scene only the shrink runs, with no path and no change to goalsCaugth.
    /// </summary>
    public void caugthGoal(bool alreadyCaughtInAnotherSession, int numberInHud)
    {
        if (alreadyCaught)
        {
            return;
        }
        this.numberInHud = numberInHud;
        this.alreadyCaughtInAnotherSession = alreadyCaughtInAnotherSession;
        if (!GameManager.instance.withinHomePlayer && !alreadyCaughtInAnotherSession)
        {
            // The sound is the SoundType value at position numberInHud in the enum's declared
            // order; for example, 2 picks the third declared value.
            SoundManager.instance.playSound((SoundType)System.Enum.GetValues(typeof(SoundType)).GetValue(numberInHud), false);
        }

        toDestroy = true;
        scaleBeforeDestroy = transform.localScale;
        alreadyCaught = true;

        timeStartDestroy = Timer.getTime();
        if(GameManager.instance.withinHomePlayer)
        {
            return;
        }
        goalToHudFrom = transform.position;
        goalToHudCenter = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 5));

        // The HUD slot is drawn by the HUD camera, so its position is projected to screen with
        // that camera and back into the main camera's world at depth 15, giving a target that the
        // main camera shows at the same screen point.
        Vector3 hudGoalScreenPos = ManagerUI.instance.cameraHUD.WorldToScreenPoint(ManagerUI.instance.hudGoalsTransforms[numberInHud].position);

        goalToHudTo = Camera.main.ScreenToWorldPoint(new Vector3(hudGoalScreenPos.x, hudGoalScreenPos.y, 15));


        // The middle control point starts at the goal and drops 5 units per 11 units of local
        // height; for example, local y 5.5 lowers it by 2.5, with z fixed at -3.6.
        goalToHudCenter = goalToHudFrom;
        goalToHudCenter.y -= 5.0f * (transform.localPosition.y / 11);
        goalToHudCenter.z = -3.6f + transform.localPosition.y / 11 * 3;
        goalToHudCenter.z = -3.6f;


        catmull = Interpolate.NewCatmullRom(new[] { goalToHudFrom, goalToHudCenter, goalToHudTo }, 50, false).ToArray();

        if (GameManager.instance.withinHomePlayer)
        {
            return;
        }
        // A goal that ManagerVars already reports as taken does not raise goalsCaugth again.
        if (ManagerVars.goalAlreadyTook(goalNumber + 4))
        {
            return;
        }

        GameManager.instance.goalsCaugth++;


    }

    /// <summary>
    /// Key pickup uses the same shrink as a goal, but its path runs only from the key to the
    /// lowered middle point. GameManager is told at once rather than when the shrink ends, and
    /// there is no sound or HUD target.
    /// </summary>
    public void caughtKey()
    {
        if (alreadyCaught)
        {
            return;
        }
        goalToHudFrom = transform.position;
        goalToHudCenter = Camera.main.ScreenToWorldPoint(new Vector3(Screen.width / 2f, Screen.height / 2f, 5));


        goalToHudCenter = goalToHudFrom;
        goalToHudCenter.y -= 5.0f * (transform.localPosition.y / 11);
        goalToHudCenter.z = -3.6f + transform.localPosition.y / 11 * 3;
        goalToHudCenter.z = -3.6f;




        GameManager.instance.caughtKey();

        catmull = Interpolate.NewCatmullRom(new[] { goalToHudFrom, goalToHudCenter}, 100, false).ToArray();

        timeStartDestroy = Timer.getTime();
        toDestroy = true;
        scaleBeforeDestroy = transform.localScale;
        alreadyCaught = true;
    }


    /// <summary>
    /// Calling again mid-press takes the current, partly sunk position as the new start, so
    /// repeated presses sink further than zAddButton.
    /// </summary>
    public void buttonUse()
    {
        button = true;
        timeStartButton = Timer.getTime();
        buttonStartPos = transform.localPosition;
    }


    /// <summary>
    /// Shows the finish visuals under child and starts the SpawnTorus component, which must be on
    /// this object.
    /// </summary>
    public void activateFinish()
    {
        child.SetActiveRecursively(true);
        GetComponent<SpawnTorus>().init();
    }


    public void activateDoor()
    {
        child.SetActiveRecursively(true);
    }
}
