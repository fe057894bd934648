using UnityEngine;

// Sits on a camera beside its NoiseEffect and switches it; the menu and the game turn the noise off
// while a panel covers the view, and on again only at the full detail level.
public class NoiseEffectRandom : MonoBehaviour
{
    public void init()
    {
        GetComponent<NoiseEffect>().enabled = true;
    }

    public void disable()
    {
        GetComponent<NoiseEffect>().enabled = false;
    }
}
