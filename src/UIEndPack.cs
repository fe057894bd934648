/*
 * Shows the end-of-pack panel: show hides the good-job UI and its goal HUD, writes either the
 * pack-unlocked or the not-enough-gems message for the next world, and reveals the texts with
 * their tween five seconds later. The instance is the first one to run Start, and the panel starts
 * hidden.
 */
using UnityEngine;
using System.Collections;

public class UIEndPack : MonoBehaviour {
    public GameObject UI;

    public GameObject packUnlock;
    public GameObject packUnlockCongrat;
    public GameObject allTexts;

    static UIEndPack _instance;
    public static UIEndPack instance { get { return _instance; } set { _instance = value; } }

    // Use this for initialization
    void Start () {
        //Init single
        if (_instance == null)
        {
            _instance = this;
        }

        if (UI != null)
        {
            UI.SetActiveRecursively(false);
        }
    }

	// Update is called once per frame
	void Update () {
	
	}

    //show the whole thing
    public void show(bool enoughGems)
    {
        //show panel
        UI.SetActiveRecursively(true);
        ManagerUI.instance.UIGoodJob.SetActiveRecursively(false);

        //remove old hud
        ManagerUI.instance.removeHudGoodJobGoals();

        if(enoughGems == true)
        {
            string message = TextManager.translate["pack_unlock"];
            // A translation with the %1s marker gets the value of Commons.NumberToRomain for world
            // + 1 at that place; otherwise that value is appended after a space, e.g. world 2 uses
            // 3.
            if (message.Contains("%1s"))
            {
                message = message.Replace("%1s", " " + Commons.NumberToRomain(ManagerVars.world + 1));
            }
            else
            {
                message = TextManager.translate["pack_unlock"] + " " + Commons.NumberToRomain(ManagerVars.world + 1);
            }

            packUnlock.GetComponent<UILabel>().text = message;
            packUnlockCongrat.GetComponent<UILabel>().text = TextManager.translate["Congratulations"];
        }
        else
        {
            string message = TextManager.translate["notenoughgems"];
            if (message.Contains("%1s"))
            {
                message = message.Replace("%1s", " " + Commons.NumberToRomain(ManagerVars.world + 1));
            }
            else
            {
                message = TextManager.translate["notenoughgems"] + " " + Commons.NumberToRomain(ManagerVars.world + 1);
            }

            packUnlock.GetComponent<UILabel>().text = message;
            packUnlockCongrat.GetComponent<UILabel>().text = TextManager.translate["Sorry"];
        }

        // Texts are hidden here and shown by showText after the delay, so they appear after the
        // panel.
        allTexts.SetActiveRecursively(false);
        StartCoroutine(showText(5));
    }


    //hide the whole thing
    public void hide()
    {
        //hide panel
        UI.SetActiveRecursively(false);
    }

    public IEnumerator showText(float delay)
    {
        yield return new WaitForSeconds(delay);

        allTexts.SetActiveRecursively(true);
        // Plays the position tween forward as the texts appear.
        allTexts.GetComponent<TweenPosition>().Play(true);
    }

}
