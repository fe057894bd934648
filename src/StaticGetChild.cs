using UnityEngine;

public class StaticGetChild : MonoBehaviour {

    /// <summary>
    /// Holds a reference set in the Inspector; this class does nothing with it.
    /// </summary>
    public GameObject t = null;
    

	// Use this for initialization
	void Start () {
    }
	
	// Update is called once per frame
	void Update () {
	
	}
}
