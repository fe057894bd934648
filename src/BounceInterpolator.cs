/*
 * Maps an input onto a damped cosine around 1, reaching exactly 1 when input is 1.
 */
using UnityEngine;

public class            BounceInterpolator : MonoBehaviour 
{
    // Use this for initialization
	void Start ()
    {
	}

    public float amplitude; 
    public float mass; 
    public float stiffness; 
    public float phase;
    public bool bounce;
    public void init()
    {
        bounce = false;
        stiffness = 1.0f;
        amplitude = 1.0f;
        mass = 0.05f;
        phase = 0.0f;
    }

    // Update is called once per frame
    void Update ()
    {
	}

    public float getInterpolation(float input)
    {
        // -cos(x + π) equals cos(x); with the init values, input 0 gives res 1, so the output is
        // 0.
        float res = -Mathf.Cos(Mathf.Sqrt(stiffness / mass) * input + phase + Mathf.PI) * (1 - input) * amplitude;
        // Abs keeps the result at or below 1.
        if (bounce)
            return (1f - Mathf.Abs(res));
        return (1f - res);
    }
}
