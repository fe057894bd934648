using UnityEngine;

public class RotateLight : MonoBehaviour
{

    public Vector3 axe;
    public bool rotate;
    public float speedRotateUp = Mathf.PI;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (rotate)
        {
            // Turns by speedRotateUp times frame time, so the speed is per second, not per frame.
            transform.RotateAround(axe, speedRotateUp * Time.deltaTime);
        }
    }
}
