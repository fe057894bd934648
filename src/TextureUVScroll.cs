/*
 * Scrolls the main texture of this object's material by SPEED per second along x, y or both, per
 * changeX and changeY; with neither set the offset still grows but is not applied.
 */
using UnityEngine;

public class TextureUVScroll : MonoBehaviour {
    float lastTrailUVCoord;
    public bool changeX;
    public bool changeY;
    public float SPEED;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        lastTrailUVCoord += SPEED * Time.deltaTime;

         if(changeX && changeY)
        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(lastTrailUVCoord, lastTrailUVCoord));
         else         if (changeX)
                        GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(lastTrailUVCoord, 0));
         else         if (changeY)
GetComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0, lastTrailUVCoord));
    }
}
