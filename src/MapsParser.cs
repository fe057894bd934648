/*
 * Loads levels into the scene from text resources. loadMap first clears the children of parent
 * according to its flags. It then picks a pack and a level: a random non-tutorial level from pack
 * 1 when GameManager reports withinHomePlayer, otherwise the world and level in ManagerVars. It
 * reads that level and the next one through getLevel, and can swap the current level for the
 * "home" resource. Mapp parses and builds the texts, and GameManager is then initialised.
 */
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
	
	/// <summary>
	/// Only the first instance registers as the shared instance, but every instance loads a map
	/// here, destroying previous children.
	/// </summary>
	void Start () 
	{
		if(_instance == null)
		{
			_instance = this;
		}

		loadMap(true, false, false, false);
	}

	public static bool firstMapFromMenu = true;
	public static bool reload = false;
    public bool firstTime = true;
    /// <summary>
    /// Children are collected first and destroyed afterwards, so parent is not changed while it is
    /// being iterated.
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
        // firstMapFromMenu is static but firstTime is per instance, so only this instance's first
        // call counts as coming from the menu.
        if (firstTime)
        {
            firstMapFromMenu = true;
            firstTime = false;
        }
        else
        {
            firstMapFromMenu = false;
        }

		List<GameObject> destroyImmediately = new List<GameObject>();
		List<GameObject> destroySpooled = new List<GameObject>();

		if(destroyPrevious)
		{

			foreach(Transform child in parent)
			{
				GameObject go = child.gameObject;

				// Grounds survive a restart, or when dontDestroy is exactly 1 and destroyAll is
				// off.
				if(go.GetComponent<Ground>() != null)
				{
					if (restartSoLeaveWallsAndGrounds || (go.GetComponent<Ground>().dontDestroy == 1 && !destroyAll))
                    {
                        continue;
					}

				}

				if(go.GetComponent<FlipObject>() != null)
				{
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
					// destroyed with Destroy. Walls and flips fall through to the spooled list.
					if(!go.GetComponent<FlipObject>().isWall() && !go.GetComponent<FlipObject>().isFlip())
					{
						destroyImmediately.Add(child.gameObject);
						continue;
					}
				}

				// Balls survive unless destroyAll is set.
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
		foreach(GameObject go in destroyImmediately)
		{
			Destroy(go);
		}

		// DestroyImmediate removes these components now rather than at frame end, before the map
		// is rebuilt in this same call.
		DestroyImmediate(parent.GetComponent<MeshRenderer>());
		DestroyImmediate(parent.GetComponent<MeshFilter>());
		
		
		// Surviving grounds with dontDestroy 1 are raised to 2. The next loadMap then no longer
		// spares them by that rule, only on a restart.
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
        

		string levelText = string.Empty;
		string groundsText = string.Empty;
		string nextLevelText = string.Empty;
		string nextGroundsText = string.Empty;

		int pack = 0;
		int levelNumber = 0;

		if(GameManager.instance.withinHomePlayer)
		{
			pack = 1;
            System.Random rnd = new System.Random();
            int randomLevel = 0;
            // rnd.Next(0, 23) yields 0 to 22. Zero and tutorial levels are rejected, so the result
            // lies in 1 to 22.
            while(randomLevel == 0 || Tuto.isATutoLevel(1, randomLevel))
            {
                randomLevel = rnd.Next(0, 23);
            }
			levelNumber = randomLevel;
		}
		else
		{
			pack = ManagerVars.world;
			levelNumber = ManagerVars.level;
		}

		string[] level = getLevel(pack, levelNumber);
		levelText = level[1];
		groundsText = level[0];
		
		// A null nextLevelText signals that no next level exists; nextGroundsText then stays empty.
		if(levelNumber + 1 <= 23)
		{
			// Level 22 reads index 23 here. Level 23 has no next level.
			string[] nextLevel = getLevel(pack, levelNumber + 1);
			nextLevelText = nextLevel[1];
			nextGroundsText = nextLevel[0];
		}
		else
		{
			nextLevelText = null;
		}

		if(toHome)
		{
			// The home text is split on CRLF separators, and its first part is the level, the
			// reverse of the pack order. The next-level texts stay from the pack.
			string homeText = (Resources.Load("home") as TextAsset).text;
			Regex regex = new Regex("\r\n--------\r\n");
			string[] homeParts = regex.Split(homeText);
			levelText = homeParts[0];
			groundsText = homeParts[1];
		}

		Mapp.instance.MapFromFile(levelText, groundsText, nextLevelText, nextGroundsText, false, restartSoLeaveWallsAndGrounds);
		if(firstMapFromMenu)
		{
			// The map centre is reset only for the first map.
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
		string packText;
		// The name is padded to four digits: pack 3 gives "pack0003", pack 12 gives "pack0012".
		if(pack < 10)
		{
			packText = (Resources.Load("pack000" + pack) as TextAsset).text;
		}
		else
		{
			packText = (Resources.Load("pack00" + pack) as TextAsset).text;
		}
		Regex regex = new Regex("\n@@@@@@@@\n");
		// Levels are split on LF-only separator lines and indexed directly, so level 0 is the
		// first block. In each block, section 0 holds grounds and section 1 the level.
		string[] levels = regex.Split(packText);
		string levelText = levels[level];
		Regex regex2 = new Regex("\n--------\n");
		return regex2.Split(levelText);
	}
}
