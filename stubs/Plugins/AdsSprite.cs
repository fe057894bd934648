// Stands in for the ads plug-in's AdsSprite: the sprite that shows PluginScript's ad slot indexPubPluginScript,
// as the panel's background when useForBG. Drawing is the renderer's part; it holds which slot it shows.
using UnityEngine;

public class AdsSprite : MonoBehaviour
{
    public int indexPubPluginScript;
    public bool useForBG;
}
