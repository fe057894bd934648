/*
 * Makes the material color drift: one random channel steps by delta at a random interval, swinging
 * back and forth within about deltaMax of its start.
 */
using UnityEngine;

public class    ColorInterpolator : MonoBehaviour 
{
    /// <summary>
    /// Seconds per step; Start replaces it with a random value from 0.05 to 0.15, so objects step
    /// at different rates.
    /// </summary>
    private float       DELAY_CHANGE = 0.01f;
    private float       deltaMax = 0.13f;
    private float       timeLastChange;
    private float       delta = 0.01f;
    private Color       baseColor;
    /// <summary>
    /// up is the step direction, +1 or -1, starting downward; rgb selects red, green or blue as 0,
    /// 1 or 2.
    /// </summary>
    private int         up = -1, rgb;
    // Use this for initialization
    void Start ()
    {
        baseColor   = GetComponent<Renderer>().material.color;
        DELAY_CHANGE     = 0.05f + Random.value * 0.1f;
        float c     = Random.value;
        if (c < 0.33f)
            rgb = 0;
        else if (c < 0.66f)
            rgb = 1;
        else
            rgb = 2;
    }
        
    // Update is called once per frame
    void Update ()
    {
        // timeLastChange starts at 0, so the first step waits until Time.time exceeds
        // DELAY_CHANGE.
        if (Time.time - timeLastChange > DELAY_CHANGE)
        {
            timeLastChange = Time.time;
            Color col = GetComponent<Renderer>().material.color;
            switch (rgb)
            {
                case 0:
                    col = new Color(col.r + delta * up, col.g, col.b);
                    break;
                case 1:
                    col = new Color(col.r, col.g + delta * up, col.b);
                    break;
                case 2:
                    col = new Color(col.r, col.g, col.b + delta * up);
                    break;
            }

            // Stored before the checks below, which read it back.
            GetComponent<Renderer>().material.color = col;

            // Direction flips only once the channel passes base ± deltaMax; from base, red falls
            // about 14 steps to base - 0.14, then climbs about 28.
            switch (rgb)
            {
                case 0:
                    if (up == 1 && GetComponent<Renderer>().material.color.r > baseColor.r + deltaMax)
                        up *= -1;
                    if (up == -1 && GetComponent<Renderer>().material.color.r < baseColor.r - deltaMax)
                        up *= -1;
                    break;
                case 1:
                    if (up == 1 && GetComponent<Renderer>().material.color.g > baseColor.g + deltaMax)
                        up *= -1;
                    if (up == -1 && GetComponent<Renderer>().material.color.g < baseColor.g - deltaMax)
                        up *= -1;
                    break;
                case 2:
                    if (up == 1 && GetComponent<Renderer>().material.color.b > baseColor.b + deltaMax)
                        up *= -1;
                    if (up == -1 && GetComponent<Renderer>().material.color.b < baseColor.b - deltaMax)
                        up *= -1;
                    break;
            }
        }
	}
}
