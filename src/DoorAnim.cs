using UnityEngine;

/// <summary>
/// Empty behaviour; it only acts as a component that can be attached.
/// </summary>
public class DoorAnim : MonoBehaviour {

	// Use this for initialization
	void Start () {
        
       
    }

    // Update is called once per frame
    void Update () {
       
    }
}
