/*
 * Runs the same scale pulse as BumpScale, but Start takes the current local scale as the base, so
 * no init call is needed.
 */
using UnityEngine;

public class BumpScaleAuto : MonoBehaviour
{
    private Vector3 baseScale;
    // Use this for initialization
    void Start()
    {
        baseScale       = this.transform.localScale;
        lastTimeBump    = Timer.getTime();
    }

    public float lastTimeBump;
    public float delayBump;
    public float forceBump;
    // Update is called once per frame
    void Update ()
    {
        if (Timer.getTime() - lastTimeBump > delayBump)
        {
            lastTimeBump = Timer.getTime();
        }

        // Cycle fraction: with delayBump 2 and 0.5 elapsed, time is 0.25.
        float time = (Timer.getTime() - lastTimeBump) / delayBump;
        if (time < 0f || time > 1f)
            return;
        
        // Y gains the full forceBump at cycle start and end; X and Z gain their most, half of it,
        // at mid-cycle.
        this.transform.localScale = new Vector3(baseScale.x + forceBump * (time > 0.5f ?      1f - time : time),                                                
                                                baseScale.y + forceBump * (1.0f - (time > 0.5f ? 1f - time : time)),
                                                baseScale.z + forceBump * (time > 0.5f ? 1f - time : time));
    }
}
