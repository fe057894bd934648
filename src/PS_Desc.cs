/*
 * Fills a pack description entry with its label text and, when scores are given, a gem sprite
 * graded by score against the maximum.
 */
using UnityEngine;


public class PS_Desc : MonoBehaviour
{
    public  UILabel number;
    public GameObject gem;


    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }




    /// <summary>
    /// A -1 in either score counts as 0. The gem is gold when score equals maxScore or maxScore is
    /// 0, silver above half and bronze otherwise; for example, 6 of 10 is silver and exactly 5 of
    /// 10 is bronze.
    /// </summary>
    public void init(int stars,string numberStr, int score, int maxScore)
    {
        if (score == -1)
        {
            score = 0;
        }
        if (maxScore == -1)
        {
            maxScore = 0;
        }
        number.text = numberStr;
        gem.SetActiveRecursively(true);
        number.enabled = true;
        if (score == maxScore || maxScore == 0)
        {
            gem.GetComponent<UISprite>().spriteName = "Gem_Or";

        }
        else
        {

                float percentage = (float)score / (float)maxScore;

                if (percentage > 0.5f)
                {
                    gem.GetComponent<UISprite>().spriteName = "Gem_Argent";

                }
                else
                {
                    gem.GetComponent<UISprite>().spriteName = "Gem_Bronze";
                }
        }
    }

    /// <summary>
    /// Without scores the gem object is destroyed at once, so the entry shows only its number.
    /// </summary>
    public void init(int stars, string numberStr)
    {
        number.text = numberStr;
        DestroyImmediate(gem);
    }



}
