using UnityEngine;

// Fills the scores (progression) panel of the menu.
public class ScoreLoader : MonoBehaviour
{
    private static ScoreLoader _instance;

    public static ScoreLoader instance
    {
        get { return _instance; }
    }

    // One label a world: labelsGems[0] is world 1. The panel may be hidden when they are written.
    public UILabel[] labelsGems;

    void Awake()
    {
        // The pack selector asks for the scores when it opens, maybe before any Start has run.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    /// <summary>
    /// Each world's gems got of the gems its pack holds, as the pack selector shows them ("20/77").
    /// </summary>
    public void updateChallengeScores()
    {
        for (int i = 0; i < labelsGems.Length; i++)
        {
            labelsGems[i].text = ManagerVars.getGems(i + 1) + "/" + ManagerVars.getGemsInPack(i + 1);
        }
    }
}
