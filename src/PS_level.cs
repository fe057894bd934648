using UnityEngine;

/// <summary>
/// Holds a level's numbers and state flags for the pack selector.
/// </summary>
public class PS_level : MonoBehaviour
{
    public int levelNumber;
    public int worldNumber;
    public bool doable;
    public bool done;



    // Use this for initialization
    void Start()
    {
        if (done)
        {

        }
        else if (doable)
        {

        }
    }

    // Update is called once per frame
    void Update()
    {
    }

    public void enterLevel()
    {
    }
}
