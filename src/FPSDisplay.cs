/*
 * Measures the frame rate once the level has run for 1.5 seconds, averaging over windows of
 * updateInterval seconds and formatting the result as text. Windows under 20 FPS are counted, and
 * passing thresholds lowers quality once per step.
 */
using UnityEngine;

public class FPSDisplay : MonoBehaviour
{
	public GameObject ps;
	
	public GameObject skybox;

	private float accum;
	private int frames;
	private float timeleft;
	public GUIStyle textStyle;
	public 	float timeStart;
	public bool drawFPSWidget;
	public bool changeQuality;
	private bool started;
	private int framesUnder;
	private bool changedAntialiasing;
	private bool changedAntialiasingTwo;
	private bool changedAntialiasingThree;
	private string format;
	public float updateInterval = 0.5F;

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!started) {
			if (Time.timeSinceLevelLoad > 1.5f) {
				timeStart = Time.time;
				timeleft = updateInterval;
				started = true;
			} else {
				return;
			}
		}
		timeleft -= Time.deltaTime;
		// Adds the instantaneous rate scaled by timeScale: at timeScale 1, a 0.02 s frame adds 50.
		accum += Time.timeScale / Time.deltaTime;
		++frames;

		if (timeleft <= 0.0) {
			// The mean of the per-frame rates, e.g. 25 frames summing to 1250 give 50 FPS.
			float fps = accum / frames;

			format = System.String.Format ("{0:F2} FPS", fps);

			// framesUnder counts slow windows, not frames, and is never reset.
			if (fps < 20) {
				framesUnder++;
			}
			timeleft = updateInterval;
			accum = 0.0F;
			frames = 0;
			// Each step's flag makes it fire at most once.
			if (framesUnder > 20 && !changedAntialiasing && changeQuality) {
				changedAntialiasing = true;
				ManagerVars.decreaseLOD ();
			}
			if (framesUnder > 50 && !changedAntialiasingTwo && changeQuality) {
				changedAntialiasingTwo = true;
				QualitySettings.DecreaseLevel(false);
			}
			if (framesUnder > 70 && !changedAntialiasingThree && changeQuality) {
				changedAntialiasingThree = true;
			}
			
		}
	}

}
