/*
 * Builds and drives a level-selection screen of ten worlds. On its first call, init reads each
 * world's layout from a text resource and parses it into a 6-row by 4-column grid of level
 * numbers, then flips the rows. Under one spawned root node per world it places level markers,
 * number labels and ground pieces that link each level to the next. The Next and Previous handlers
 * change ManagerVars.world, tell every root to step up or down and refresh the title and arrow
 * fades. Update turns a released click on a done or doable level into a Game scene load, and
 * PackGeneratorFile cuts one level resource into per-level records.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text.RegularExpressions;

using System.Linq;
using System.IO.Compression;
using Ionic.Zip;

public class PackSelectorCamera : MonoBehaviour
{
	public UILabel 							numberOfGemsTotal;
	public GameObject 						instance_levelTODO;
	public GameObject 						instance_levelDOABLE;
	public GameObject 						instance_levelDONE;
	public GameObject 						parent;
	public GameObject 						instancePS_parent;
	
	public GameObject 						instanceGroundYellowTODO;
	public GameObject 						instanceGroundYellowDOABLE;
	public GameObject 						instanceGroundYellowDONE;
	
	public GameObject 						instance_descrDone;
	public GameObject 						instance_descrToDo;
	public GameObject 						instance_descrDoable;
	
	public GameObject 						instance_arrow;
	
	public GameObject 						instance_Gem_Gold;
	public GameObject	 					instance_Gem_Silver;
	public GameObject	 					instance_Gem_Bronze;
	
	public GameObject 						locker;
	public UILabel							lockerNumberOfGems;
		
	/// <summary>
	/// Grids are indexed [row, column], with 4 columns and 6 rows, so each world has 24 cells.
	/// </summary>
	int 									ps_levelsArray_WIDTH = 4;
	int 									ps_levelsArray_HEIGHT = 6;
	
	/// <summary>
	/// Spacing between neighbouring cells, so a cell at column i and row j sits at local (10 * i,
	/// 10 * j).
	/// </summary>
	int 									ps_levels_DISTANCEX = 10;
	int 									ps_levels_DISTANCEY = 10;
	
	/// <summary>
	/// One parsed, row-flipped grid per world, stored at index world - 1.
	/// </summary>
	List< int[,] > 							worldGrids;
	
	static int[,] 							ps_connexionArray;
	
	public GameObject 						itemDone;
	public GameObject 						itemActual;
	public GameObject 						itemLocked;
	public GameObject 						grid;
	
	public GameObject 						menuManager;
	
	public UILabel							labelWorld;
	public UILabel							labelStats;
	public UISprite							bg;
	public bool								isLoaded;
	public UISprite 						previousPack;
	public UISprite							nextPack;
	public UISprite							previousPack2;
	public UISprite							nextPack2;

	/// <summary>
	/// Handle returned by SoundManager.playSound for the looping move sound and later passed to
	/// stopSoundLoop; it stays -1 until the first animated move.
	/// </summary>
	public int			 					worldMoveSoundLoopNumber = -1;

	/// <summary>
	/// Singleton accessor: Start fills it with the first instance that runs, and the setter can
	/// replace it.
	/// </summary>
	public static PackSelectorCamera instance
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
	
	private static PackSelectorCamera		_instance = null;
	
	public Transform downRightANdroid;
	public Transform downRightIOS;
	
	public UITable							table;
	public UIDraggableCamera				cameraDrag;
    public Camera viewCamera;
    public bool alreadyInitialized;
	/// <summary>
	/// Root node of each world, added by init in world order 1 to 10; worldMove, oneMoving and
	/// init's deactivation pass all walk this list.
	/// </summary>
	List< GameObject> parentsNode;
	
	GameObject 		doableOne;
	
    void Start()
    {
        if (_instance == null)
            _instance = this;
    }

    /// <summary>
    /// Returns a code for where level sits relative to level - 1, using the row (x) and column (y)
    /// differences of prev minus level. The codes are 1 for one column left, 2 for one column
    /// right, 3 for one row down and 6 for one row up. The diagonals give 4, 5, 7 and 8, and any
    /// other case gives -1, including when neither level is in the grid. Example: prev at row 2,
    /// column 1 and level at row 2, column 2 give diffX 0 and diffY -1, so the result is 2.
    /// </summary>
    public int getConnexionFromPrevious(int level, int[,] array)
    {
        int prev = level - 1;
        IntVector2 posPrev = getPos(prev, array);
        IntVector2 posNext = getPos(level, array);
        int diffX = posPrev.x - posNext.x;
        int diffY = posPrev.y - posNext.y;
        if (diffX == 0 && diffY == 1)
        {
            return 1;
        }
        if (diffX == 0 && diffY == -1)
        {
            return 2;
        }
        if (diffX == 1 && diffY == 0)
        {
            return 3;
        }
        if (diffX == -1 && diffY == 0)
        {
            return 6;
        }

        if (diffX == 1 && diffY == -1)
        {
            return 4;
        }
        if (diffX == 1 && diffY == 1)
        {
            return 5;
        }
        if (diffX == -1 && diffY == -1)
        {
            return 7;
        }
        if (diffX == -1 && diffY == 1)
        {
            return 8;
        }

        return -1;
    }
	
	/// <summary>
	/// Scans column by column for the first cell equal to level and returns it as (row, column), or
	/// (-1, -1) when no cell matches.
	/// </summary>
	IntVector2 getPos(int level, int[,] array)
	{
		for ( int i = 0 ; i < ps_levelsArray_WIDTH; i++)
		{
			for ( int j = 0 ; j < ps_levelsArray_HEIGHT; j++)
			{
				if (level == array[j, i])
				{
					return new IntVector2(j, i);
				}
			}
		}
		return new IntVector2(-1, -1);
		
	}
	
	/// <summary>
	/// Gets the code for the step from level to level + 1 by treating level + 1 as the current
	/// level.
	/// </summary>
	public int getConnexionToNext(int level, GameObject parent, int[,] array)
	{
		return getConnexionFromPrevious(level + 1, array);
	}
	
	/// <summary>
	/// Fills one world root cell by cell: a marker and a number label chosen by state, then the
	/// connecting ground via makeTransitions. Markers sit at (10 * column, 10 * row). Labels sit at
	/// z -4.5, or at -6 for levels that are doable but not done.
	/// </summary>
	public void makePSGrid(GameObject parent, int[,] array, int world)
	{
		int nbOfStars = 0;
		int levelScale = 6;
		int nbOfClearedLevels = 0;
		for ( int i = 0 ; i < ps_levelsArray_WIDTH; i++)
		{
			for ( int j = 0 ; j < ps_levelsArray_HEIGHT; j++)
			{
				int 								levelNumber = array[j, i];
				
				bool 								done = ManagerVars.isDone(levelNumber, world);
				bool 								doable = ManagerVars.isDoable(levelNumber, world);
				
				int 								score = -1;
				int 								maxScore = -1;
				
				GameObject							thing;
				
				// Done is checked before doable, so a level that is both gets the done prefab.
				if (done)
					thing = Spawner.Instantiate(instance_levelDONE);
				else if (doable)
					 thing = Spawner.Instantiate(instance_levelDOABLE);
				else thing = Spawner.Instantiate(instance_levelTODO);
					
						
				thing.transform.parent = parent.transform;
				// Scale depends on doable alone, so a level that is both done and doable gets the
				// done marker at scale 7.
				if (doable)
				{
					thing.transform.localScale = new Vector3(7, 7, 7);
				}
				else
				{
					thing.transform.localScale = new Vector3(levelScale, levelScale, levelScale);
				}
				thing.transform.localPosition = new Vector3(ps_levels_DISTANCEX * i, ps_levels_DISTANCEY * j, 0);
				thing.GetComponent<PS_level>().levelNumber = levelNumber;
				thing.GetComponent<PS_level>().worldNumber = world;

				GameObject								txt;
				
				if (done)
					txt = Spawner.Instantiate(instance_descrDone);
				else if (doable)
					 txt = Spawner.Instantiate(instance_descrDoable);
				else txt = Spawner.Instantiate(instance_descrToDo);
					
				txt.transform.parent = parent.transform;
				txt.transform.localPosition = new Vector3(ps_levels_DISTANCEX * i, ps_levels_DISTANCEY * j, -4.5f);
				
				string									number;
				
				// The label shows levelNumber + 1 as at least two digits: level 0 shows "01",
				// level 8 shows "09" and level 9 shows "10".
				if (levelNumber + 1 <= 9)
					number = "0" + (levelNumber + 1);
				else number = "" +   (levelNumber + 1);
				
				// Done levels pass their score and max score to the label; all other levels pass
				// only the number.
				if (done)
				{
					score = ManagerVars.getScore(world, levelNumber);
					maxScore = ManagerVars.getMaxScore(world, levelNumber);
					nbOfStars += score;
					txt.GetComponent<PS_Desc>().init(0, number, score, maxScore);
					nbOfClearedLevels++;
				}
				else
				{
					txt.GetComponent<PS_Desc>().init(0, number);
					if (doable)
					{
						txt.transform.localPosition = new Vector3(txt.transform.localPosition.x,
									txt.transform.localPosition.y, -6);
						
					}
						
				}
				
			}
		}
		
		makeTransitions(parent, array, world);
	}
	
	void makeTransitions(GameObject parent, int[,] array, int world)
	{
		for ( int i = 0 ; i < ps_levelsArray_WIDTH; i++)
		{
			for ( int j = 0 ; j < ps_levelsArray_HEIGHT; j++)
			{
				int 								level = array[j, i];
			
				// Level 23 is skipped, so it gets no piece toward a level 24.
				if (level == 23)
				{
					continue;
				}

                // Diagonal codes and -1 pass through createTransitionToNext without drawing
                // anything.
                int transitionType = getConnexionToNext(level, parent, array);
                createTransitionToNext(level, i, j, transitionType, ManagerVars.isDoable(level, world), ManagerVars.isDone(level, world), parent, array);
			}
		}
	}
	
	/// <summary>
	/// Registers every prefab this screen instantiates with Spawner, each with a count; init calls
	/// it before building any world.
	/// </summary>
	void makeSpawner()
	{
		Spawner.InitPrefab(instance_levelTODO, 5);
			Spawner.InitPrefab(instance_levelDOABLE, 5);
		Spawner.InitPrefab(instance_levelDONE, 5);
		
		Spawner.InitPrefab(instanceGroundYellowDOABLE, 5);
		Spawner.InitPrefab(instanceGroundYellowDONE, 5);
		Spawner.InitPrefab(instanceGroundYellowTODO, 5);
		
		Spawner.InitPrefab(instance_descrDoable, 5);
		Spawner.InitPrefab(instance_descrDone, 5);
		Spawner.InitPrefab(instance_descrToDo, 5);
		
		Spawner.InitPrefab(instance_arrow, 1);
		
		Spawner.InitPrefab(instancePS_parent, 10);
	}
	void createArrayOfGround(int fromLine, int fromColumn, int number, char direction, bool doable, bool done, GameObject parent)
	{
		Vector3 						addOffset = new Vector3(0, 0, 0);
		GameObject 						thing = null;
		if (done)
			thing = Spawner.Instantiate(instanceGroundYellowDONE);
		else if (doable)
			thing = Spawner.Instantiate(instanceGroundYellowDOABLE);
		else thing = Spawner.Instantiate(instanceGroundYellowTODO);
		
		thing.transform.parent = parent.transform;
		thing.GetComponent<Ground>().dontDestroy = 1;
		thing.isStatic = false;
		thing.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
		
		float pieceLength = 4; 
		float cellSpacing = 10;
		float pieceThickness = 2;
		
		// A direction outside these four cases leaves the position and scale as Spawner returned
		// them.
		switch (direction)
		{
			case '>' :
				thing.transform.localPosition = new Vector3(fromColumn + cellSpacing * 0.5f, fromLine, 0.5f) + addOffset;
				thing.transform.localScale = new Vector3(pieceLength, pieceThickness, pieceThickness);
				break;
			case '<' :
				thing.transform.localPosition = new Vector3(fromColumn - cellSpacing * 0.5f, fromLine, 0.5f) + addOffset;
				thing.transform.localScale = new Vector3(pieceLength, pieceThickness, pieceThickness);
				break;
			case 'v' :
				thing.transform.localPosition = new Vector3(fromColumn, fromLine - cellSpacing * 0.5f, 0.5f) + addOffset;
				thing.transform.localScale = new Vector3(pieceLength, pieceThickness, pieceThickness);
				thing.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 90));
				break;
			case '^' :
				thing.transform.localPosition = new Vector3(fromColumn, fromLine + cellSpacing * 0.5f, 0.5f) + addOffset;
				thing.transform.localScale = new Vector3(pieceLength, pieceThickness, pieceThickness);
				thing.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 90));
				break;
		}
	}
	
	void createTransitionToNext(int level, int i, int j, int transitionType, bool doable, bool done, GameObject parent, int[,] array)
	{
		// Here i is the column and j the row; the offsets are passed to createArrayOfGround as
		// line and column, which puts rows on y and columns on x as in makePSGrid.
		int 							lineOffset = ps_levels_DISTANCEX * j;
		int 							columnOffset = ps_levels_DISTANCEY * i;
		
		int 							dist = ps_levels_DISTANCEX;
		
		// Code 1 (next level one column left) draws '<', 2 draws '>', 3 (next level one row down)
		// draws 'v' and 6 draws '^'; every other code draws nothing.
		if (transitionType == 1)
		{
			createArrayOfGround(lineOffset, columnOffset, dist, '<', doable, done, parent);
		}
		
		else if (transitionType == 2)
		{
			createArrayOfGround(lineOffset, columnOffset, dist, '>', doable, done, parent);
		}
		else if (transitionType == 3)
		{
			createArrayOfGround(lineOffset, columnOffset, dist, 'v', doable, done, parent);
		}
		else if (transitionType == 6)
		{
				createArrayOfGround(lineOffset, columnOffset, dist, '^', doable, done, parent);
		}
	}
	/// <summary>
	/// Reads the grid from the text before the first "\n-----\n" separator. Each line is a row, and
	/// numbers within a line are split on two spaces; text that does not parse as an integer is
	/// skipped and takes no column. Cells never written stay 0. Every line, even an empty one,
	/// advances the row, so the section may hold at most 6 lines of at most 4 numbers each, or the
	/// write goes out of range. Example: "3  4  11  12" fills one row with 3, 4, 11 and 12.
	/// </summary>
	int[,] addPS(string datas, int pack)
	{
		int[,] grid = new int[ps_levelsArray_HEIGHT, ps_levelsArray_WIDTH];

        Regex r = new Regex("\n-----\n");
        string[] sections = r.Split(datas);

        r = new Regex("\n");
        string[] lines = r.Split(sections[0]);
		
        int row = 0;
        foreach (string line in lines)
		{
            Regex reg = new Regex("  ");
            string[] cells = reg.Split(line);
            int column = 0;
            foreach (string cell in cells)
			{
				int 					value;
				
				bool 					ok = Int32.TryParse(cell, out value);
				if (!ok)
					continue;
				grid[row, column] = value;
				column++;
			}
			row++;
		}
		
		return grid;
	}
	
	/// <summary>
	/// Returns a copy with the rows in reverse order, where row i takes source row 5 - i. The
	/// file's first line becomes row 5, which makePSGrid places at the highest y.
	/// </summary>
	int[,] reverse(int [,]grid)
	{
		int[,]res = new int[ps_levelsArray_HEIGHT, ps_levelsArray_WIDTH];
		for (int i = 0; i < ps_levelsArray_HEIGHT; i++)
			for (int j = 0; j < ps_levelsArray_WIDTH; j++)
			{
				res[i, j] = grid[ps_levelsArray_HEIGHT - 1 - i, j];
			}
				
		return res;
	}
	
	/// <summary>
	/// Every call shows the locker when the current world is locked and reactivates the screen
	/// root; the building below runs only on the first call.
	/// </summary>
	public void init()
	{
		instance.locker.SetActiveRecursively(ManagerVars.worldLocked(ManagerVars.world));
		
		parent.SetActiveRecursively(true);
		
		if (alreadyInitialized)
			return;
		
		alreadyInitialized = true;
		
		parentsNode = new List<GameObject>();
		makeSpawner();
        worldGrids = new List<int[,]>();

        // Worlds 1 to 9 load "ps0001" to "ps0009" and world 10 loads "ps0010"; if a resource is
        // missing, the as-cast gives null and reading .text throws.
        for (int i = 1; i < 11; i++)
        {
			
			string 					result;
			
			if (i < 10)
				result = (Resources.Load("ps000" + (i)) as TextAsset).text;
			else result = (Resources.Load("ps00" + (i)) as TextAsset).text;
			
            int[,] grid = addPS(result, i);
            int[,] gridReverseLine = reverse(grid);
                worldGrids.Add(gridReverseLine);
        }
		
        for (int i = 1; i < 11; i++)
        {
			GameObject							thing;
			
			thing = Spawner.Instantiate(instancePS_parent);
			thing.transform.parent = parent.transform;

			// Each root gets a start position, a rotation and its world number i, and makePSGrid
			// then fills it from worldGrids[i - 1].
			thing.GetComponent<PS_nextWorld>().init(new Vector3(-3.8f, 17, -39), new Vector3(0, 120, 0), i);

			makePSGrid(thing, worldGrids[i - 1], i);
			parentsNode.Add(thing);
		}
		
		
		// Steps instantly (now = true) world - 1 times so the roots start at the saved world; an
		// instant step plays no move sound.
		for (int i = 1; i < ManagerVars.world; i++)
		{
			worldMove(false, true);
		}
		updateBoutonWorld();
		
		// Only roots whose PS_nextWorld.world + 1 equals the current world stay active.
		foreach ( GameObject node in parentsNode)
		{
			if (node.GetComponent<PS_nextWorld>().world + 1 != ManagerVars.world)
				node.SetActiveRecursively(false);
		}

		ScoreLoader.instance.updateChallengeScores();

		numberOfGemsTotal.text = "" + ManagerVars.getOverAllGems() + "";
	}

	public void repoItems()
	{
		grid.GetComponent<UIGrid>().repositionNow = true;
	}
	
	/// <summary>
	/// The move is bounded by nbWorld, and the world number changes before worldMove and
	/// updateBoutonWorld read it.
	/// </summary>
	public void onClickBtnNext()
	{
		if (ManagerVars.world < ManagerVars.nbWorld)
		{
			ManagerVars.world++;
			worldMove(false, false);
			updateBoutonWorld();
        }
    }

    /// <summary>
    /// The move is bounded below by 1; passing previous = true lets updateBoutonWorld restore the
    /// Next arrows when leaving the last world.
    /// </summary>
    public void onClickBtnPrevious()
    {
        if (ManagerVars.world > 1)
        {
            ManagerVars.world--;
			updateBoutonWorld(true);
            worldMove(true, false);
        }
    }


    /// <summary>
    /// True if any active world root reports move; null entries and a list not yet built count as
    /// not moving.
    /// </summary>
    public bool oneMoving()
    {
        if (parentsNode != null)
        {
            foreach (GameObject item in parentsNode)
            {
                if (item != null && item.active && item.GetComponent<PS_nextWorld>().move)
                {
                    return true;
                }
            }
        }

        return false;
    }

    /// <summary>
    /// Runs every frame from Update and stops the move loop once no root is moving.
    /// </summary>
    public void checkIfOneMoving()
    {
        if (!oneMoving() && instance != null)
        {
            SoundManager.instance.stopSoundLoop(instance.worldMoveSoundLoopNumber);
        }
    }
     
	/// <summary>
	/// The looping move sound starts only when no world is already moving, so repeated clicks do
	/// not stack loops; checkIfOneMoving stops it once all have stopped. Instant steps (now) move
	/// nothing, so they start no loop.
	/// </summary>
	void worldMove(bool up, bool now)
	{
		// The locker is hidden on every move, animated or instant.
		instance.locker.SetActiveRecursively(false);

        if (!now && !oneMoving())
        {
			worldMoveSoundLoopNumber = SoundManager.instance.playSound(SoundType.SFX_BUTTON_PRESS, true);
        }

		// All roots get the same call in one pass, so the worlds shift together.
		foreach ( GameObject node in parentsNode)
		{
			if (up)
				node.GetComponent<PS_nextWorld>().goUp(now);
			else node.GetComponent<PS_nextWorld>().goDown(now);
		}
		
		
	}
	
	/// <summary>
	/// Sets the title to the translated "World" plus Commons.NumberToRomain of the world and shows
	/// gems earned over gems in the pack. The arrow pairs fade only at the edges: at world 1,
	/// previousPack fades from 1 to 0.3 and previousPack2 from 0.3 to 1, and arriving at world 2
	/// going forward reverses that. The Next pair does the same at nbWorld and, when going back, at
	/// nbWorld - 1. Example with 10 worlds: moving back from 10 to 9 fades nextPack up from 0.3 to
	/// 1.
	/// </summary>
	void updateBoutonWorld(bool previous = false)
	{
		labelWorld.text = TextManager.translate["World"] + " " + Commons.NumberToRomain(ManagerVars.world);
		if (ManagerVars.world == 1)
		{
			previousPack.GetComponent<TweenAlpha>().from = 1;
			previousPack.GetComponent<TweenAlpha>().to = 0.3f;
			
			previousPack.GetComponent<TweenAlpha>().Reset();
			previousPack.GetComponent<TweenAlpha>().Play(true);
			
			previousPack2.GetComponent<TweenAlpha>().from = 0.3f;
			previousPack2.GetComponent<TweenAlpha>().to = 1;
			
			previousPack2.GetComponent<TweenAlpha>().Reset();
			previousPack2.GetComponent<TweenAlpha>().Play(true);
		}
		if (ManagerVars.world == 2 && !previous)
		{
			previousPack.GetComponent<TweenAlpha>().from = 0.3f;
			previousPack.GetComponent<TweenAlpha>().to = 1;
			
			previousPack.GetComponent<TweenAlpha>().Reset();
			previousPack.GetComponent<TweenAlpha>().Play(true);
			
			previousPack2.GetComponent<TweenAlpha>().from = 1;
			previousPack2.GetComponent<TweenAlpha>().to = 0.3f;
			
			previousPack2.GetComponent<TweenAlpha>().Reset();
			previousPack2.GetComponent<TweenAlpha>().Play(true);
		}
		
		if (ManagerVars.world == ManagerVars.nbWorld)
		{
			nextPack.GetComponent<TweenAlpha>().from = 1;
			nextPack.GetComponent<TweenAlpha>().to = 0.3f;
			
			nextPack.GetComponent<TweenAlpha>().Reset();
			nextPack.GetComponent<TweenAlpha>().Play(true);
			
			nextPack2.GetComponent<TweenAlpha>().from = 0.3f;
			nextPack2.GetComponent<TweenAlpha>().to = 1;
			
			nextPack2.GetComponent<TweenAlpha>().Reset();
			nextPack2.GetComponent<TweenAlpha>().Play(true);
		}
		
		if (ManagerVars.world == ManagerVars.nbWorld - 1 && previous)
		{
			nextPack.GetComponent<TweenAlpha>().from = 0.3f;
			nextPack.GetComponent<TweenAlpha>().to = 1;
			
			nextPack.GetComponent<TweenAlpha>().Reset();
			nextPack.GetComponent<TweenAlpha>().Play(true);
			
			nextPack2.GetComponent<TweenAlpha>().from = 1;
			nextPack2.GetComponent<TweenAlpha>().to = 0.3f;
			
			nextPack2.GetComponent<TweenAlpha>().Reset();
			nextPack2.GetComponent<TweenAlpha>().Play(true);
		}
		labelStats.GetComponent<UILabel>().text = ManagerVars.getGems(ManagerVars.world) + "/" +  ManagerVars.getGemsInPack(ManagerVars.world);
		
	}
	
	/// <summary>
	/// Picks the clicked object through Camera.main. A click on a level marker launches the level
	/// only when it is done or doable, the world is not locked and PS_nextWorld.moving is false.
	/// Any other click on a marker plays the back sound, and clicks elsewhere do nothing.
	/// </summary>
	void rayCastNear (Vector3 mousePos)
	{
		GameObject							itemClicked = Commons.GetClickedItem(Camera.main);
		
		if (itemClicked != null && itemClicked.GetComponent<PS_level>() != null)
		{
			if (itemClicked.GetComponent<PS_level>().doable || itemClicked.GetComponent<PS_level>().done)
			{
				if (!ManagerVars.worldLocked(ManagerVars.world) && !PS_nextWorld.moving)
				{
					int					levelNumber = itemClicked.GetComponent<PS_level>().levelNumber;
					
					SoundManager.instance.playSound(SoundType.SFX_BUTTON, false);
					
					ManagerVars.sceneToLoad = "Game";
					ManagerVars.level = levelNumber;
					
					// The alreadyDone part of the tracked path is true when the level's stored max
					// score is not 0.
					ManagerVars.track("menu/launchGame/" + ManagerVars.world + "/" + ManagerVars.level + "/alreadyDone =" + (ManagerVars.getMaxScore(ManagerVars.world, ManagerVars.level) != 0));
					ManagerMenu.instance.adsSpriteHolder.SetActive(false);
					
					PluginScript.Instance.hidePub(0);
					PluginScript.Instance.hidePub(1);
					
					ManagerVars.loadNextScene();
					// Returning here skips the back sound that refused clicks get.
					return ;
				}
			}

			SoundManager.instance.playSound(SoundType.SFX_Back, false);
		}
    }
	
	// Update is called once per frame
	void Update ()
	{
        // Acts when the button is released, not when it is pressed.
        if (Input.GetButtonUp("Fire1"))
        {
			rayCastNear(Input.mousePosition);
        }
		
        checkIfOneMoving();

		// While the locker shows, the total gem count takes the locker label's colour; otherwise
		// it is white.
		if (locker.active)
			numberOfGemsTotal.color = lockerNumberOfGems.color;
		else numberOfGemsTotal.color = Color.white;
	}

	public void onClickBtnProgression()
	{
		ManagerMenu.instance.switchDisplay(ManagerMenu.enumPanelToDisplay.Scores, true);
	}
}

public class PackGeneratorFile {

	public bool used = false;
	public float diff = 0;
	public char start;
	public char finish;
	public string location;

	/// <summary>
	/// Splits the location on '_'. The first part is parsed as diff, and the first two characters
	/// of the second part become start and finish, so "3_ab" gives diff 3, start 'a' and finish
	/// 'b'. A location with no '_', with fewer than two characters after it, or with a non-integer
	/// first part throws.
	/// </summary>
	public PackGeneratorLevel[] init(string location) {
		this.location = location;
		Regex r = new Regex("_");
		string[] res = r.Split(location);
		diff = Int32.Parse(res[0]);
		start = res[1][0];
		finish = res[1][1];
		string file =  (Resources.Load("build/levels/" + location) as TextAsset).text;
		r = new Regex("\n@@@@@@@@\n");
		string[] fileSplit = r.Split(file);
		int len = fileSplit.Length;

		// A file that ends with the separator splits into a trailing empty string, which is
		// dropped.
		if (fileSplit[len - 1].Equals("")) {
			len--;
		}
		PackGeneratorLevel[] pack = new PackGeneratorLevel[len];
		
		for (int i = 0; i < len ; i++) {
			pack[i] = new PackGeneratorLevel();
			pack[i].diff = diff;
			pack[i].start = start;
			pack[i].finish = finish;
			pack[i].location = location + "-" + i;
			// The separator is appended back, so each record's datas ends with "\n@@@@@@@@\n" as
			// in the file; its location gets "-" and the index, for example "3_ab-0".
			pack[i].datas = fileSplit[i] + "\n@@@@@@@@\n";
		}

		return pack;
	}
}
