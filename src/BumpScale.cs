/*
 * Pulses the scale in repeating delayBump cycles; init must run first to set the base scale and
 * the cycle start.
 */
using UnityEngine;

public class BumpScale : MonoBehaviour
{
    private Vector3 baseScale;
	// Use this for initialization
	void Start() {
	}

    public float lastTimeBump;
    public float delayBump;
    public float forceBump;
    public void init                (Vector3 baseScale)
    {
        this.transform.localScale   = baseScale;
        this.baseScale              = baseScale;
        lastTimeBump                = Timer.getTime();
    }

    // Update is called once per frame
    void Update()
    {
        // Restarts the cycle once delayBump has passed, keeping time between 0 and 1.
        if (Timer.getTime() - lastTimeBump > delayBump)
        {
            lastTimeBump = Timer.getTime();
        }

        float time = (Timer.getTime() - lastTimeBump) / delayBump;
        if (time > 1f || time < 0f)
            return;
        
        // Folds time into a 0 to 0.5 triangle; time 0.75 adds forceBump*0.25 to X and Z and
        // forceBump*0.75 to Y.
        this.transform.localScale = new Vector3(baseScale.x + forceBump * (time > 0.5f ? 1f - time : time),
                                                baseScale.y + forceBump * (1.0f - (time > 0.5f ? 1f - time : time)),
                                                baseScale.z + forceBump * (time > 0.5f ? 1f - time : time));
    }
}
