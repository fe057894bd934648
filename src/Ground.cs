using UnityEngine;

public class Ground : MonoBehaviour
{
    public int line;
    public int column;

    public int dontDestroy;
    public int dontDestroyEndPack;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Hands the tile's descent over to its Move component.
    /// </summary>
    public void goDown()
    {
        GetComponent<Move>().init();
    }
}
