/*
 * Grows the uniform scale linearly from scaleBase to finalScale over delay seconds of Timer time,
 * counted from Start or the last restart, then holds finalScale.
 */
using UnityEngine;

public class ScaleGrow : MonoBehaviour {

    public float scaleBase;
    public float finalScale;
    public float delay;
    float timeStart;

	// Use this for initialization
	void Start () {
        timeStart = Timer.getTime();
	}
	
	// Update is called once per frame
	void Update () {
        if (Timer.getTime() - timeStart < delay)
        {
            // e.g. 1 s into a 2 s delay with base 0 and final 4 gives scale 2.
            float procAvance = (Timer.getTime() - timeStart) /delay;

            float scale = scaleBase + (finalScale - scaleBase) * procAvance;

            transform.localScale = new Vector3(scale,scale,scale);
        }
        else
        {
            transform.localScale = new Vector3(finalScale,finalScale,finalScale);
        }
	}

    public void restart()
    {
        timeStart = Timer.getTime();
    }
}
