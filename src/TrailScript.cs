using UnityEngine;

public class TrailScript : MonoBehaviour
{
	public GameObject quad;
	public Transform parent;
	private float lastUpdate;
	
	private float UPDATE_RATE = .001f;

    public TrailScript() { }

	// Use this for initialization
	void Start ()
	{
		
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Checked once per frame, so at most one copy is placed per frame.
		if(Timer.getTime() - lastUpdate > UPDATE_RATE)
		{
			lastUpdate = Timer.getTime();
			GameObject g = (GameObject) Instantiate(quad, this.transform.position, Quaternion.identity);
			// A null parent leaves the copies at the scene root.
			g.transform.parent = parent;
		}
	}
}
