/*
 * Fades go1 and go2 out. fadeOut records go1's colour and a start time. Update then lowers alpha
 * linearly from 1 to 0 over durationFade, using Timer.getTime, and applies that colour to both
 * objects.
 */
using UnityEngine;

public class FadeMaterialColor : MonoBehaviour
{
	public GameObject go1;
	public GameObject go2;

	public float durationFade;
	private bool fading;
	private float timeFade;
	Color col;


	// Use this for initialization
	void Start ()
	{	
	
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (fading) {
			if (Timer.getTime () - timeFade > durationFade) {
				fading = false;
				// The final frame forces alpha to exactly 0 so the fade ends fully transparent.
				col.a = 0f;
				go1.GetComponent<Renderer>().material.color = col;
				go2.GetComponent<Renderer>().material.color = col;
			} else {
				col.a = 1f - (Timer.getTime() - timeFade) / durationFade;
				go1.GetComponent<Renderer>().material.color = col;
				go2.GetComponent<Renderer>().material.color = col;
			}
		}
	}
	
	public void fadeOut ()
	{
		col = go1.GetComponent<Renderer>().material.color;
		timeFade = Timer.getTime();
		fading = true;
	}
}
