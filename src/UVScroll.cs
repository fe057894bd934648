using UnityEngine;

public class UVScroll : MonoBehaviour {
    float lastTrailUVCoord;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        // Scrolls one full texture width to the left every 4.66 seconds.
        lastTrailUVCoord-=Time.deltaTime/4.66f;           
        GetComponent<UnityEngine.LineRenderer>().GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(lastTrailUVCoord, 0));
    }
}
