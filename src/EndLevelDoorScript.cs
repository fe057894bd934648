/*
 * Opens and closes a two-part door by moving top to height YOpened and bottom to its negative,
 * linearly over DELAY (2) seconds of Timer time, and back to YClosed on close. Start reads YClosed
 * from top's local y, so top must be placed closed. open and close only set a flag and the start
 * time; Update does the motion each frame.
 */
using UnityEngine;

public class EndLevelDoorScript : MonoBehaviour {
    public GameObject top;
    public GameObject bottom;
    public float YClosed;
    public float YOpened = 2;
    float timeStart;
    bool opening;
    bool closing;
    float DELAY = 2;

	// Use this for initialization
	void Start () {
        YClosed = top.transform.localPosition.y;
	}


    public void open()
    {
        opening = true;
        closing = false;
        timeStart = Timer.getTime();
    }

    public void close()
    {
        closing = true;
        opening = false;
        timeStart = Timer.getTime();
    }


    // Update is called once per frame
    void Update () {
	    if(opening)
        {
            // Fraction of DELAY elapsed; 1 s of 2 gives 0.5.
            float proc = (Timer.getTime() - timeStart)/DELAY;

            // Once past the end, the final height is set and the flag cleared, so the door never
            // goes beyond YOpened.
            if (proc > 1)
            {
                top.transform.localPosition = new Vector3(top.transform.localPosition.x, YOpened, top.transform.localPosition.z);
                // bottom takes top's x and z and the negated height, so the halves stay mirrored
                // about y 0.
                bottom.transform.localPosition = new Vector3(top.transform.localPosition.x, -YOpened, top.transform.localPosition.z);

                opening = false;
            }
            else
            {
                // Height goes from YClosed to YOpened; e.g. YClosed 0.5, proc 0.5 gives 1.25.
                float amount = YClosed + (YOpened - YClosed) * proc;
                top.transform.localPosition = new Vector3(top.transform.localPosition.x, amount, top.transform.localPosition.z);
                bottom.transform.localPosition = new Vector3(top.transform.localPosition.x, -amount, top.transform.localPosition.z);
            }
        }

        // open and close share timeStart; each clears the other's flag, so the last call wins.
        if (closing)
        {
            float proc = (Timer.getTime() - timeStart) / DELAY;

            if (proc > 1)
            {
                top.transform.localPosition = new Vector3(top.transform.localPosition.x, YClosed, top.transform.localPosition.z);
                bottom.transform.localPosition = new Vector3(top.transform.localPosition.x, -YClosed, top.transform.localPosition.z);
                closing = false;
            }
            else
            {
                // Reverse interpolation; e.g. YOpened 2, YClosed 0.5, proc 0.25 gives 1.625.
                float amount = YOpened + (YClosed - YOpened) * proc;
                top.transform.localPosition = new Vector3(top.transform.localPosition.x, amount, top.transform.localPosition.z);
                bottom.transform.localPosition = new Vector3(top.transform.localPosition.x, -amount, top.transform.localPosition.z);
            }
        }
    }
}
