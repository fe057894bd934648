using UnityEngine;
using System;

using System.Text.RegularExpressions;

using Ionic.Zip;

using System.Collections.Generic;

public class MapsParser : MonoBehaviour 
{
	public Transform parent;

	private static MapsParser _instance;
	public static MapsParser instance
	{
		get
		{
			return _instance;
		}
		set
		{
			_instance = value;
		}
	}

	private string packContent;
	
	void Start () 
	{
		// The first instance to start keeps the static slot; later ones still load a map.
		if(_instance == null)
		{
			_instance = this;
		}

		// Destroys the previous children without keeping walls and grounds.
		loadMap(true, false, false, false);
	}

	public static bool firstMapFromMenu = true;
	public static bool reload = false;
    public bool firstTime = true;
    /// <summary>
    /// Only Ground and FlipObject children whose end-pack flag equals 1 are removed.
    /// </summary>
    public void removeEndPackObjects()
    {
        List<GameObject> toKill = new List<GameObject>();
        foreach (Transform child in parent)
        {
            GameObject go = child.gameObject;
            if (go.GetComponent<Ground>() != null)
            {
                if (go.GetComponent<Ground>().dontDestroyEndPack == 1)
                {
                    toKill.Add(go);
                }
            }
            if (go.GetComponent<FlipObject>() != null)
            {
                if (go.GetComponent<FlipObject>().dontDestroyEndpack == 1)
                {
                    toKill.Add(go);
                }
            }
        }
        foreach (GameObject go in toKill)
        {
            Destroy(go);
        }
    }

    public void loadMap(bool destroyPrevious, bool toHome, bool destroyAll, bool restartSoLeaveWallsAndGrounds)
	{
        // firstMapFromMenu is true only on this component's first load, which also recentres the
        // map.
        if (firstTime)
        {
            firstMapFromMenu = true;
            firstTime = false;
        }
        else
        {
            firstMapFromMenu = false;
        }

		List<GameObject> destroyImediately = new List<GameObject>();
		List<GameObject> destroySpooled = new List<GameObject>();

		if(destroyPrevious)
		{

			foreach(Transform child in parent)
			{
				GameObject go = child.gameObject;

				if(go.GetComponent<Ground>() != null)
				{
					if (restartSoLeaveWallsAndGrounds || (go.GetComponent<Ground>().dontDestroy == 1 && !destroyAll))
                    {
                        continue;
					}

				}

				if(go.GetComponent<FlipObject>() != null)
				{
				    // On restart, all grounds, walls and quarters stay in place.
				    if (restartSoLeaveWallsAndGrounds)
				    {
					    if(go.GetComponent<FlipObject>().isWall() || go.GetComponent<FlipObject>().isQuarter())
					    {
						    continue;
					    }
				    }
					if(go.GetComponent<FlipObject>().dontDestroy == 1 && !destroyAll)
					{
						continue;
					}

					// FlipObjects that are neither walls nor flips bypass Spawner and are
					// destroyed directly.
					if(!go.GetComponent<FlipObject>().isWall() && !go.GetComponent<FlipObject>().isFlip())
					{
						destroyImediately.Add(child.gameObject);
						continue;
					}
				}

				if(go.GetComponent<Ball>() != null && !destroyAll)
				{
				    continue;
				}

				destroySpooled.Add(child.gameObject);
			}
		} 

		if(Mapp.instance.flipEndLevelOld != null)
		{
			Spawner.Destroy(Mapp.instance.flipEndLevelOld);
		}

		if(Mapp.instance.boxCameraNextLevelOld != null)
		{
			Spawner.Destroy(Mapp.instance.boxCameraNextLevelOld);
		}

		foreach(GameObject go in destroySpooled)
		{
			Spawner.Destroy(go);
		}
		foreach(GameObject go in destroyImediately)
		{
			Destroy(go);
		}

		DestroyImmediate(parent.GetComponent<MeshRenderer>());
		DestroyImmediate(parent.GetComponent<MeshFilter>());
		
		
		// Grounds flagged 1 are bumped to 2, so they survive this load but fail the == 1 check
		// next time.
		if(!restartSoLeaveWallsAndGrounds)
		{
			foreach(Transform child in parent)
			{
				GameObject go = child.gameObject;
				if(go.GetComponent<Ground>() != null)
				{
					if(go.GetComponent<Ground>().dontDestroy == 1)
					{
						go.GetComponent<Ground>().dontDestroy++;
					}
				}
			}
		}
        

		string text = string.Empty;
		string text2 = string.Empty;
		string text3 = string.Empty;
		string text4 = string.Empty;

		int t = 0;
		int num = 0;

		if(GameManager.instance.withinHomePlayer)
		{
			t = 1;
            System.Random rnd = new System.Random();
            int exceptLevel = 0;
            // rnd.Next(0, 23) yields 0 to 22, so 0 and world-1 tutorial levels are redrawn and 23
            // is never picked.
            while(exceptLevel == 0 || Tuto.isATutoLevel(1, exceptLevel))
            {
                exceptLevel = rnd.Next(0, 23);
            }
			num = exceptLevel;
		}
		else
		{
			t = ManagerVars.world;
			num = ManagerVars.level;
		}

		string[] level = getLevel(t, num);
		text = level[1];
		text2 = level[0];
		
		// A null text3 signals that no next level exists; text4 then stays empty.
		if(num + 1 <= 23)
		{
			string[] nextLevel = getLevel(t, num + 1);
			text3 = nextLevel[1];
			text4 = nextLevel[0];
		}
		else
		{
			text3 = null;
		}

		// Replaces only the current level; the next level's text is kept.
		if(toHome)
		{
			string text5 = (Resources.Load("home") as TextAsset).text;
			// The home asset is split on CRLF, unlike pack files, which split on LF.
			Regex regex = new Regex("\r\n--------\r\n");
			string[] array = regex.Split(text5);
			text = array[0];
			text2 = array[1];
		}

		Mapp.instance.MapFromFile(text, text2, text3, text4, false, restartSoLeaveWallsAndGrounds);
		if(firstMapFromMenu)
		{
			Mapp.center = new Vector3(0, 0, 0); 
		}
		Mapp.instance.createMap(false, firstMapFromMenu, restartSoLeaveWallsAndGrounds);
		GameManager.instance.packNextFrame();
		GameManager.instance.init();
	}

	void Update () 
	{
	
	}

	public string[] getLevel(int pack, int level)
	{
		string text;
		// Pads to four digits: pack 3 loads "pack0003", pack 12 loads "pack0012".
		if(pack < 10)
		{
			text = (Resources.Load("pack000" + pack) as TextAsset).text;
		}
		else
		{
			text = (Resources.Load("pack00" + pack) as TextAsset).text;
		}
		Regex regex = new Regex("\n@@@@@@@@\n");
		string[] array = regex.Split(text);
		// Level numbers index the segments directly, so level 0 is the file's first segment.
		string text2 = array[level];
		Regex regex2 = new Regex("\n--------\n");
		return regex2.Split(text2);
	}
}
