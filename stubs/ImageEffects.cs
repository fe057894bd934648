// Stands in for the standard image effects on the cameras: NoiseEffect (film grain, switched by `enabled`) and
// SimplePixelizer (`pixelize`: the size of a block in screen pixels). The renderer's work is not redone: they
// hold their state.
using UnityEngine;

public class NoiseEffect : MonoBehaviour { }

public class SimplePixelizer : MonoBehaviour
{
    public int pixelize = 1;
}
