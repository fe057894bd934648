/*
 * Moves a pack-selector element up or down in whole steps of the vector up from a base position,
 * either instantly or by linear interpolation over DELAY seconds in Update. When a move ends, the
 * element hides itself unless its world is ManagerVars.world. For that world it instead shows or
 * hides the shared locker on PackSelectorCamera and fills in the number of gems needed.
 */
using UnityEngine;

public class PS_nextWorld : MonoBehaviour {
    /// <summary>
    /// World number exactly as passed to init; the public world field holds that value minus one,
    /// so world + 1 in the ManagerVars calls names this same world.
    /// </summary>
    int realWorld;

    Vector3 start;
    Vector3 up;

    public int world;
    public int pos;

    Vector3 moveTo;
    Vector3 moveFrom;
    int level;
    float timeStart;
    public bool move = false;
    /// <summary>
    /// Static, so every instance shares it; it is set when an animated move starts and cleared by
    /// whichever move ends.
    /// </summary>
    public static bool moving = false;

    public float DELAY = 2.0f;
    // Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (move)
        {
            float lerp = (Timer.getTime() - timeStart) / DELAY;
            if (lerp > 1.0f)
            {
                transform.localPosition = moveTo;
                move = false;
                moving = false;
                if (realWorld != ManagerVars.world)
                {
                    gameObject.SetActiveRecursively(false);
                }
                else
                {
                    PackSelectorCamera.instance.locker.SetActiveRecursively(ManagerVars.worldLocked(world + 1));
                    if (world >= 1)
                    {
                        PackSelectorCamera.instance.lockerNumberOfGems.text = "" + (ManagerVars.neededGemsToUnlockPack(world + 1));
                    }

                }


            }
            else
            {
                transform.localPosition = Vector3.Lerp(moveFrom, moveTo, lerp);
            }
        }

	}


    /// <summary>
    /// For example, world 3 gives realWorld 3, world 2, pos 2 and a starting position of start +
    /// up, while world 1 gives pos 0 at start.
    /// </summary>
    public void init(Vector3 start, Vector3 up, int world)
    {
        realWorld = world;
        this.start = start;
        this.up = up;
        pos = world - 1;
        transform.localPosition = start + up * (world > 1 ? 1 : 0);
        this.world = world - 1;
    }

    /// <summary>
    /// Raises pos by one, with the target always at start + pos * up; pos 3 gives start + 3 * up.
    /// With now set, the element snaps and runs the end-of-move handling immediately; otherwise
    /// Update animates it from its current position.
    /// </summary>
    public void goUp(bool now)
    {

        if (now)
        {
            pos++;
            moveTo = start + pos * up;
            transform.localPosition = moveTo;
            move = false;
            moving = false;
            if (realWorld != ManagerVars.world)
            {
                gameObject.SetActiveRecursively(false);
            }
            else
            {
                PackSelectorCamera.instance.locker.SetActiveRecursively(ManagerVars.worldLocked(world + 1));
                if (world >= 1)
                {
                    PackSelectorCamera.instance.lockerNumberOfGems.text = "" + (ManagerVars.neededGemsToUnlockPack(world + 1));
                }

            }
            return;

        }
        else
        {
            move = true;
            // Activating before the move keeps the current world's element visible while it
            // slides.
            if (realWorld == ManagerVars.world)
            {
                gameObject.SetActiveRecursively(true);
            }
            moveFrom = transform.localPosition;
            pos++;
            moveTo = start + pos * up;
            timeStart = Timer.getTime();
            moving = true;
        }
    }


    /// <summary>
    /// Mirror of goUp that lowers pos by one.
    /// </summary>
    public void goDown(bool now)
    {
        if (now)
        {
            pos--;
            moveTo = start + pos * up;
            transform.localPosition = moveTo;
            move = false;
            moving = false;
            if (realWorld != ManagerVars.world)
            {
                gameObject.SetActiveRecursively(false);
            }
            else
            {
                PackSelectorCamera.instance.locker.SetActiveRecursively(ManagerVars.worldLocked(world + 1));
                if (world >= 1)
                {
                    PackSelectorCamera.instance.lockerNumberOfGems.text = "" + (ManagerVars.neededGemsToUnlockPack(world + 1));
                }

            }
            return;

        }
        else
        {
            if (realWorld == ManagerVars.world)
            {
                gameObject.SetActiveRecursively(true);
            }
           
            move = true;
            moving = true;
            moveFrom = transform.localPosition;
            pos--;
            moveTo = start + pos * up;
            timeStart = Timer.getTime();
        }
    }
}
