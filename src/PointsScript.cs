/*
 * Animates a score label that pops up at a screen point. setP must run first: it resizes the font,
 * records the start scale and takes ManagerUI.instance.positionScore as the target. It also places
 * the label at the HUD camera's world point for startPos, at z 0, and stamps the start time. The
 * helpers then work from that target and from Timer.getTime() minus the stamp.
 */
using UnityEngine;

public class PointsScript : MonoBehaviour 
{
	float												DIST_NEARING = 1;
	
	float												speedAttract = 15;
	
	float												timeStartIncrease = 0.01f;
	float												sizeRatioMaxForIncrease = 2;
	
	float												timeStartDecrease = 0.5f;

	float												timeZero = 2;
	
	float												timeAlphaNull = 1f;
	
	Vector3												to;
	
	float												timeStart = 0;
	
	public bool											isAwesome = false;
	public bool											isCombo = false;
	
	Vector3												sizeStart;
	
	public PointsScript()
	{
		
	}
	// Use this for initialization
	void Start () 
	{
			
	}
	
	public void setP(Vector3 startPos)
	{
		gameObject.GetComponent<ResizeFontTranslation>().resize();
		sizeStart = transform.localScale;
		to = ManagerUI.instance.positionScore;
		transform.position = new Vector3(ManagerUI.instance.cameraHUD.ScreenToWorldPoint(startPos).x, 
			ManagerUI.instance.cameraHUD.ScreenToWorldPoint(startPos).y, 0);
		
		timeStart = Timer.getTime();
	}
	
	/// <summary>
	/// Moves a fixed share, speedAttract * deltaTime, of the remaining x-y gap each frame, so the
	/// label slows as it nears the target; z is kept. At 60 fps the share is 0.25, so a gap of 8
	/// closes by 2. Frame times over 1/15 s push the share above 1, and the label overshoots.
	/// </summary>
	void updateAttractForce()
	{
		float diffX = to.x - transform.localPosition.x;
		float diffY = to.y - transform.localPosition.y;
		
		float dist = Mathf.Sqrt(diffX * diffX + diffY * diffY);
		
		Vector2 dir= new Vector2(diffX, diffY);
		dir.Normalize();
		
		Vector3 currentPos = transform.localPosition;
		
		float mul = speedAttract*Time.deltaTime;
		
		transform.localPosition = new Vector3(currentPos.x + dir.x * mul * dist, currentPos.y + dir.y * mul * dist, currentPos.z);
	}
	
	/// <summary>
	/// True once the x-y distance to the target is under DIST_NEARING, which is 1 unit.
	/// </summary>
	bool nearing()
	{
		float diffX = to.x - transform.localPosition.x;
		float diffY = to.y - transform.localPosition.y;
		
		float dist = Mathf.Sqrt(diffX * diffX + diffY * diffY);
		
		if (dist < DIST_NEARING)
		{
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Alpha falls linearly from 1 to 0 over timeAlphaNull (1 s) and then stays at 0.
	/// </summary>
	void updateAlpha()
	{
		float fadeProgress = (Timer.getTime() - timeStart) / timeAlphaNull;
		
		if (fadeProgress > 1)
		{
			gameObject.GetComponent<UILabel>().alpha = 0;
		}
		else
		{
			gameObject.GetComponent<UILabel>().alpha = 1 - fadeProgress;
		}
		
	}
	
	/// <summary>
	/// Scale runs in phases after setP. It holds the start size for the first 0.01 s, ramps from 0
	/// to twice the start size until 0.5 s, then falls back to 0 at 2 s and stays 0 on every axis.
	/// During the ramps z keeps its start value. Example: at 0.255 s the ratio is 0.245 / 0.49 =
	/// 0.5, which gives r = 1, the start size.
	/// </summary>
	void updateScale()
	{
		if (Timer.getTime() - timeStart  < timeStartIncrease)
		{
			transform.localScale = new Vector3(sizeStart.x, sizeStart.y, sizeStart.z);
		}
		else if (Timer.getTime() - timeStart  < timeStartDecrease)
		{
			float ratio = (Timer.getTime() - (timeStart + timeStartIncrease)) / (timeStartDecrease - timeStartIncrease);
			float r = sizeRatioMaxForIncrease * ratio;
			transform.localScale = new Vector3(sizeStart.x * r, sizeStart.y * r, sizeStart.z);
		}
		else if (Timer.getTime() - timeStart  < timeZero)
		{
			float ratio = 1 - (Timer.getTime() - (timeStart + timeStartDecrease)) / (timeZero - timeStartDecrease);
			float r = sizeRatioMaxForIncrease * ratio;
			transform.localScale = new Vector3(sizeStart.x * r, sizeStart.y * r, sizeStart.z);
		}
		else
		{
			transform.localScale = new Vector3(0, 0, 0);
		}
		
	}
	// Update is called once per frame
	void Update () 
	{
	}
}
