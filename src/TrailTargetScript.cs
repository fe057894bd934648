using UnityEngine;

/// <summary>
/// Empty placeholder component; its Start and Update do nothing.
/// </summary>
public class TrailTargetScript : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }
	
    // Update is called once per frame
    void Update()
    {
    }
}
