/*
 * Game clock in seconds since the last reset with paused spans removed: getTime subtracts the
 * start and the total paused time from Unity's Time.time.
 */
using UnityEngine;

//This script calculate the time in sec
public class Timer
{

    static float timeStart = 0;
    static float timeInPause = 0;
    static float timeStartPause = 0;
    static bool paused = false;


    void Start()
    {
        //init
        reset();
    }

    public static void reset()
    {
        timeStart = Time.time;
        timeInPause = 0;
        paused = false;
    }
    void Update()
    {
     
    }


    //for pause menu
    static public float getTime()
    {
        return Time.time - timeInPause - timeStart;
    }

    static public void pause()
    {
        if (paused == true)
        {
            return;
        }

        paused = true;


        timeStartPause = Time.time;
    }
    static public void unpause()
    {
        paused = false;

        // e.g. paused at 10 s and unpaused at 13 s adds 3 s, which getTime then leaves out.
        timeInPause += Time.time - timeStartPause;
    }
}
