/*
 * Slides the up and borders objects from up's local position by offset (10) units along direction
 * over duration (5) seconds of Timer time once GoUp is called, setting both to the same position
 * each frame; GoDown instead moves both one unit back along local z at once, and Update overwrites
 * that while a move is running.
 */
using UnityEngine;

public class DoorGoUp : MonoBehaviour {


    public GameObject up;
    public GameObject borders;
    public Vector3 direction;

    float timeStart = 0;
    float duration = 5;
    float offset = 10;
    bool move = false;
    Vector3 positionStart;


    // Use this for initialization
    void Start()
    {


    }

    // Update is called once per frame
    void Update()
    {
        if (move)
        {
            //open
            if (Timer.getTime() - timeStart > duration)
            {
                // Past the duration the exact end position is set and the move stops, so the last
                // frame's step cannot overshoot.
                up.transform.localPosition = positionStart + direction * offset;
                borders.transform.localPosition = positionStart + direction * offset;
                move = false;
            }
            else
            {
                // Fraction of the move done; e.g. 2.5 s into 5 s gives 0.5, so the objects sit 5
                // units along direction.
                float procCur = (Timer.getTime() - timeStart) / duration;

                up.transform.localPosition = positionStart + direction * offset * procCur;
                borders.transform.localPosition = positionStart + direction * offset * procCur;
            }
        }

    }

    public void GoUp()
    {
        timeStart = Timer.getTime();
        move = true;
        positionStart = up.transform.localPosition;

    }

    public void GoDown()
    {

        up.transform.localPosition = up.transform.localPosition - new Vector3(0, 0, 1);
        borders.transform.localPosition = borders.transform.localPosition - new Vector3(0, 0, 1);
    }
}
