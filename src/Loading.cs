using UnityEngine;

// The Loading scene's script: the scene only shows while the next one is built.
public class Loading : MonoBehaviour
{
    void Start()
    {
        // sceneToLoad ("Game" or "Menu") was set before the door closed.
        Application.LoadLevel(ManagerVars.sceneToLoad);
    }
}
