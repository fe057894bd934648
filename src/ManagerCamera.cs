/*
 * Singleton that shakes the main camera through iTween for a few frames after Shake, then puts it
 * back at the position recorded in Start.
 */
using UnityEngine;

public class ManagerCamera : MonoBehaviour {
	
	private bool shaking = false;
	private float factor = 0;
	
	private static ManagerCamera instance;
	public static ManagerCamera Instance
	{
		get 
		{
			return instance;	
		}
	}

	private Vector3 originPosition;
	private void Start () 
	{
		originPosition = Camera.main.transform.position;
	}
	private void Awake()
	{
		
		instance = this;
	}
	void Update () 
	{
		if(shaking)
		{
			// factor climbs 0, 0.25, 0.5, 0.75, 1, so five frames start a shake before the frame
			// that restores the position.
			if(factor <= 1)
			{
				factor+=0.25f;
				iTween.ShakePosition(Camera.main.gameObject, new Vector3(0.4f,0.4f,0f), 1);
			}
			else
			{
				 Camera.main.transform.position = originPosition;
				 shaking = false;
			}
		}
	}
	
	public void Shake()
	{
		factor = 0;
		shaking = true;	
	}
	public void stopShake()
	{
		shaking = false;
	}
}
