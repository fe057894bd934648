using UnityEngine;

// The descent of a ground tile. Grounds lie at z = 1, one unit behind the pieces (Mapp.createMap),
// and the game camera looks along +z from z < 0, so the tile sinks along +z.
public class Move : MonoBehaviour
{
    float timeStart = 0;
    float duration = 1;
    float offset = 1;
    bool move = false;
    Vector3 positionStart;

    void Update()
    {
        if (move)
        {
            float procCur = (Timer.getTime() - timeStart) / duration;
            if (procCur >= 1)
            {
                // The last step snaps exactly to the end, one unit deeper than the start.
                transform.localPosition = positionStart + new Vector3(0, 0, offset);
                move = false;
            }
            else
            {
                transform.localPosition = positionStart + new Vector3(0, 0, offset * procCur);
            }
        }
    }

    public void init()
    {
        timeStart = Timer.getTime();
        positionStart = transform.localPosition;
        move = true;
    }
}
