/*
 * Starts fading go1 and go2 as soon as Start runs, toward alpha 1 when boolFadeIn is set and
 * toward 0 otherwise. The alpha is linear over durationFade by Timer.getTime. go1's colour is
 * applied to both objects.
 */
using UnityEngine;

public class FadeMaterialColorAuto : MonoBehaviour
{
	public GameObject go1;
	public GameObject go2;

	public bool boolFadeIn;

	public float durationFade;
	private bool fading;
	private float timeFade;
	Color col;

	
	// Update is called once per frame
	void Update ()
	{
		if (fading) {
			if (Timer.getTime () - timeFade > durationFade) {
				fading = false;
				// Snaps to the end value so overshooting durationFade never leaves a partial
				// alpha.
				if (boolFadeIn) {
					col.a = 1f;
				} else {
					col.a = 0f;
				}
				go1.GetComponent<Renderer>().material.color = col;
				go2.GetComponent<Renderer>().material.color = col;
			} else {
				if (boolFadeIn){				
					col.a = (Timer.getTime() - timeFade) / durationFade;
				} else {
					col.a = 1f - (Timer.getTime() - timeFade) / durationFade;
				}
				go1.GetComponent<Renderer>().material.color = col;
				go2.GetComponent<Renderer>().material.color = col;
			}
		}
	}
	
	public void Start ()
	{
		Debug.Log (this.gameObject.name);
		col = go1.GetComponent<Renderer>().material.color;
		timeFade = Timer.getTime();
		fading = true;
	}
}
