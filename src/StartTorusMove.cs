/*
 * Loops a rise, grow and fade cycle on this object every DELAY (1.5 s). Start records
 * positionStart YMin below the placed position and calls init, which resets position, scale and
 * alpha and restamps the time. Update derives percent from the elapsed time, eases height and
 * alpha with ExpEase and grows the scale linearly from 0.1 to 0.3.
 */
using UnityEngine;

public class StartTorusMove : MonoBehaviour {

	Vector3											positionStart;
	
	float											YMax	= 1;
	float											YMin	= -0.3f;
	
	float											scaleMax	= 0.3f;
	float											scaleMin	= 0.1f;
	
	float											alphaMin = 0.2f;
	float											alphaMax = 1;
	
	float 											DELAY = 1.5f;
	
	float											timeStart;
	
	public StartTorusMove()
	{
		
	}
	void Start () {
		// With YMin at -0.3, the cycle starts 0.3 below where the object was placed.
		positionStart = new Vector3(transform.localPosition.x, transform.localPosition.y + YMin, transform.localPosition.z);
		init();
	}
	
	public void init()
	{
		transform.localPosition = positionStart;
		transform.localScale = new Vector3(scaleMin, scaleMin, scaleMin);
		GetComponent<Renderer>().material.SetColor("_Color",
			new Color(GetComponent<Renderer>().material.GetColor("_Color").r,
			GetComponent<Renderer>().material.GetColor("_Color").g,
			GetComponent<Renderer>().material.GetColor("_Color").b,
			alphaMin));
		timeStart = Timer.getTime();
	}
	
	void Update () {
	
		float							percent = (Timer.getTime() - timeStart) / DELAY;
		
		// Once DELAY has passed, init restarts the cycle, so that frame shows the reset state.
		if (percent > 1)
		{
			init();
		}
		else
		{
			float					newY = YMin + percent*(YMax - YMin);
			newY = ExpEase.getDecelerateInterpolation(YMin, YMax - YMin, percent, 0.5f);
			
			// Subtracting YMin turns the eased height into an offset from positionStart, which
			// already includes YMin.
			transform.localPosition = positionStart + new Vector3(0, newY - YMin, 0);
			
			float					scaleNew = scaleMin + (scaleMax - scaleMin)* percent;
			transform.localScale = new Vector3(scaleNew, scaleNew,scaleNew);
			
			float					alphaNew = alphaMin + (alphaMax - alphaMin)* (1 - percent);
			// Alpha is eased on 1 - percent, so it runs opposite to the height and scale.
			alphaNew = ExpEase.getDecelerateInterpolation(alphaMin, alphaMax - alphaMin, 1 - percent, 0.5f);
			
			GetComponent<Renderer>().material.SetColor("_Color",
				new Color(GetComponent<Renderer>().material.GetColor("_Color").r,
				GetComponent<Renderer>().material.GetColor("_Color").g,
				GetComponent<Renderer>().material.GetColor("_Color").b,
				alphaNew));
		}
	}
}
