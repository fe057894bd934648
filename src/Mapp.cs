/*
 * Loads a grid puzzle level from text, builds it as Unity objects, and runs the ball's movement
 * and collisions against it. MapFromFile turns the level text and the ground-colour text into the
 * mapType and mapType3 grids, reversing rows so the last text line is row 0, and reads where the
 * next level starts. createMap then spawns ground tiles, walls and every cell object under parent,
 * stores them in map, and lays corridors toward the next level or an end-of-pack area. Update cuts
 * each frame into small steps, moves the ball and calls checkCollision, while action and
 * mouseClick turn taps into spawning, flipping, door exits and ball turns. The grids, width,
 * height, center and the static instance are shared by all of these, so MapFromFile's results must
 * be in place before createMap runs, and spawn must create the ball before spawnReally launches
 * it.
 */
using UnityEngine;
using System;
using System.Collections;
using Ionic.Zip;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine.UI;

public class Mapp : MonoBehaviour
{
    /// <summary>
    /// Cell characters stored in mapType; MapFromFile copies the level text into mapType character
    /// by character, and createMap switches on these characters to pick which object to spawn.
    /// </summary>
    public const char W = '$';
    public const char QWUPRIGHT = 'u';     	
    public const char QWUPLEFT = 'i';    
    public const char QWDOWNRIGHT = 'o';   	
    public const char QWDOWNLEFT = 'p';  	
    /// <summary>
    /// L and R equal the '\\' and '/' flip characters that createMap matches literally, so
    /// mouseClick's test against R and L finds those flips.
    /// </summary>
    public const char L = '\\';   
    public const char R = '/';
    public const char G = 'G';
    public const char SR = '>';
    public const char SL = '<';
    public const char SU = '^';
    public const char SD = 'v';
    public const char E = 'E';
    public const char T = 'T';
    public const char FUP = 'F';
    public const char FDOWN = 'f';
    public const char EMPTY = '.';
    /// <summary>
    /// WRL is the direction every corridor helper in this class receives; placeBoxCamera only
    /// rotates for L or R, so with WRL the box keeps its prefab rotation.
    /// </summary>
    public const char WUD = '|';
    public const char WRL = '-';
    /// <summary>
    /// These corner codes share their characters with the ground colours below: CUR equals CY, CDR
    /// equals CB and CUL equals CR, so which one is meant depends on whether the char comes from
    /// mapType or mapType3.
    /// </summary>
    public const char CUR = '1';
    public const char CDR = '2';
    public const char CUL = '3';
    public const char CDL = '4';
    public const char BUTTONRED = 'x';
    public const char BUTTONBLUE = 'y';
    public const char BUTTONHOLE = 'z';
    public const char BUTTONYELLOW = 'w';

    public const char HOLE = 'H';
    public const char LEVELKEY = 'K';
    /// <summary>
    /// action and checkCollision compare FlipObject.type with the literals 'W', 'X' and 'Y', which
    /// are DOORYELLOW, DOORRED and DOORBLUE.
    /// </summary>
    public const char DOORBLUE = 'Y';
    public const char DOORRED = 'X';
    public const char DOORYELLOW = 'W';
    public const char PIPEUPDOWN = 'a';
    public const char PIPELEFTRIGHT = 'A';
    public const char CHANGELEVEL = 'C';
    public const char BOXMOVECAMERATOCENTER = 'M';

    public const char NEW_AUTOMOVEFLIP_RIGHT = 'e';
    public const char NEW_AUTOMOVEFLIP_LEFT = 'b';
    public const char NEW_DIRECTIONAL_UP = 'U';
    public const char NEW_DIRECTIONAL_DOWN = 'D';
    public const char NEW_DIRECTIONAL_LEFT = 'L';
    public const char NEW_DIRECTIONAL_RIGHT = 'R';

    /// <summary>
    /// Ground colour codes stored in mapType3. getColorAround returns them as ints, and its extra
    /// results 100, 200 and 57 never equal any of them.
    /// </summary>
    public const char CY = '1';
    public const char CR = '3';
    public const char CB = '2';

    /// <summary>
    /// Backing field for instance; Start and Update fill it with this component when it is still
    /// null.
    /// </summary>
    private static Mapp _instance;

    public GameObject[,] map;
    public GameObject[,] map2;
    public GameObject ball;
    public Transform parent;
    public int goals;
    ArrayList barriers;
    public char[,] mapType; //content of their little cube
    public char[,] mapType2;
    public char[,] mapType3; //color of their grid

    public int width;
    public int height;
    /// <summary>
    /// (-1, -1) means no such door was found. createMap stores a found door as (line, column), so x
    /// holds the line and y the column; with several doors of one colour, the last one scanned is
    /// kept.
    /// </summary>
    public Vector2 doorBluePos = new Vector2(-1, -1);
    public Vector2 doorRedPos = new Vector2(-1, -1);
    public Vector2 doorYellowPos = new Vector2(-1, -1);

    /// <summary>
    /// Same convention as the door positions: (-1, -1) until createMap stores (line, column) in x
    /// and y.
    /// </summary>
    public Vector2 buttonBluePos = new Vector2(-1, -1);
    public Vector2 buttonRedPos = new Vector2(-1, -1);
    public Vector2 buttonYellowPos = new Vector2(-1, -1);

    /// <summary>
    /// Offset added to every local position that createMap and the corridor helpers assign;
    /// moveAllToZero subtracts it from the children of parent and resets it to zero.
    /// </summary>
    public static Vector3 center;

    public static float HEIGHT_WALL = 0.5f;

    public static float BALL_SCALE = 0.35f;
    /// <summary>
    /// Computed once when the type is initialised: BALL_SCALE + 1 = 1.35. Changing BALL_SCALE later
    /// does not update it.
    /// </summary>
    public static float DIST_WALL = BALL_SCALE + 1;
    /// <summary>
    /// Spacing between neighbouring cells; createMap places a cell at x = column * DIST, y = line *
    /// DIST.
    /// </summary>
    public static float DIST = 1;

    /// <summary>
    /// Ground tiles made by createMap. Because the list is static, every Mapp shares it, and it
    /// survives a restart that keeps walls and grounds, since createMap only replaces it when not
    /// restarting.
    /// </summary>
    public static List<GameObject> grounds;

    /// <summary>
    /// The spawn object created last by createMap; createLevelTransition reads its direction and
    /// cell from it.
    /// </summary>
    public GameObject spawnObj;

    /// <summary>
    /// Midpoints of each colour's extent in lines and columns, filled by calculateCenters from
    /// getColorAround votes rather than from each cell's own colour.
    /// </summary>
    public float centerYellowLine;
    public float centerYellowColumn;

    public float centerRedLine;
    public float centerRedColumn;

    public float centerBlueLine;
    public float centerBlueColumn;

    /// <summary>
    /// Ground colour under the spawn cell, taken from mapType3 when the spawn is built.
    /// </summary>
    public char startColor;

    /// <summary>
    /// Set by createMap from saved progress and copied onto Ball's static flags by spawnReally;
    /// createMap clears them first so values from an earlier map don't carry over.
    /// </summary>
    public bool keyCaughtFromAPreviousSession = false;

    public bool buttonRedActivatedFromAPreviousSession = false;
    public bool buttonBlueActivatedFromAPreviousSession = false;
    public bool buttonYellowActivatedFromAPreviousSession = false;

    /// <summary>
    /// spawn creates the ball only while this is true and then clears it, so spawn does nothing
    /// once it is false.
    /// </summary>
    public bool firstTimeSpawn = true;

    /// <summary>
    /// numberOfFlips counts the '/' and '\\' flips built by createMap; numberOfFlipsChanged counts
    /// calls to flipChanged. createMap resets both to zero.
    /// </summary>
    public int numberOfFlips = 0;

    public int numberOfFlipsChanged = 0;

    /// <summary>
    /// When true, checkCollision also tests the ball against flipEndPack. createEndPack sets it,
    /// and createLevelTransition clears it when a next level exists.
    /// </summary>
    public bool goToEndPack;

    private GameObject teleportEndPack;

    //make the level transition from this,to next , and from previous, to this

    int levelTransitionNextWidth;
    int levelTransitionNextHeight;

    /// <summary>
    /// Direction and cell of the next level's spawn, found by MapFromFile; createTransitionToNext
    /// only builds a corridor when this direction matches the current finish's direction.
    /// </summary>
    public char levelTransitionPositionNextStart;
    public int levelTransitionPositionNextStartLine;
    public int levelTransitionPositionNextStartColumn;


    /// <summary>
    /// Exit direction and cell of the current finish, set by createLevelTransition from the
    /// finish's position on the border.
    /// </summary>
    public char levelTransitionPositionActualFinish;
    public int levelTransitionPositionActualFinishLine;
    public int levelTransitionPositionActualFinishColumn;

    /// <summary>
    /// Direction and cell of the current spawn, copied by createLevelTransition and used by
    /// createLevelTransitionFromPrevious to lay tiles behind it.
    /// </summary>
    public char levelTransitionPositionActualSpawn;
    public int levelTransitionPositionActualSpawnLine;
    public int levelTransitionPositionActualSpawnColumn;

    /// <summary>
    /// Last F or f object built by createMap. createLevelTransition dereferences it, so a map that
    /// reaches that method must contain a finish.
    /// </summary>
    GameObject levelTransitionFinishObject;

    /// <summary>
    /// Size of the next level's grid, read from its text by MapFromFile.
    /// </summary>
    int levelTransitionNextLevelWidth;
    int levelTransitionNextLevelHeight;

    /// <summary>
    /// The current end-of-level flip and the one it replaced; placeFlipEndLevel moves the current
    /// one into the old slot before spawning a new one.
    /// </summary>
    public GameObject flipEndLevel;
    public GameObject flipEndLevelOld;

    /// <summary>
    /// createLevelTransition moves the current box into the old slot before a new one is placed,
    /// and checkCollision tests only the old box.
    /// </summary>
    public GameObject boxCameraNextLevelOld;
    public GameObject boxCameraNextLevel;

    public GameObject flipEndPack;

    /// <summary>
    /// Where the next level's start cell lands relative to this grid, in cells: the corridor end
    /// minus the next start cell, as computed by createTransitionToNext.
    /// </summary>
    public int offsetTransitionX = 0;
    public int offsetTransitionY = 0;

    public LayerMask interactMask;

    public GameObject lastSpawn;

    /// <summary>
    /// Largest time step, in seconds, that Update feeds to the ball and to the collision check.
    /// </summary>
    private float stepDT = 0.01f;

    /// <summary>
    /// True when MapFromFile was given the next level's text; it decides between a corridor to that
    /// level and the end-of-pack area.
    /// </summary>
    bool nextLevelExists = false;
    /// <summary>
    /// Update resets this to false each frame, and runs checkCollision for a step only while it is
    /// still false.
    /// </summary>
    public bool collisionFound = false;
    private GameObject groundActual;

    /// <summary>
    /// Static access point to the active Mapp; openDoor reads the map through it rather than
    /// through this.
    /// </summary>
    public static Mapp instance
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

    public GameObject[,] getMap()
    {
        return map;
    }

    /// <summary>
    /// Indexed [line, column]; values outside 0..height-1 or 0..width-1 throw
    /// IndexOutOfRangeException.
    /// </summary>
    public GameObject getMap(int line, int column)
    {
        return map[line, column];
    }

    public char[,] getMapType()
    {
        return mapType;
    }

    public void setMapType(char[,] mapType)
    {
        this.mapType = mapType;
    }

    public char getObjType(int line, int column)
    {
        return mapType[line, column];
    }

    public int getWidth()
    {
        return width;
    }

    public int getHeight()
    {
        return height;
    }

    /// <summary>
    /// Forgets every cell object in map without destroying it, then destroys every ground tile
    /// through Spawner. map must be at least height by width, and grounds must not be null, or the
    /// foreach throws.
    /// </summary>
    public void clear()
    {

        for (int l = 0; l < height; l++)
        {
            for (int c = 0; c < width; c++)
            {
                GameObject g = map[l, c];
                if (g == null) continue;
                map[l, c] = null;
            }
        }
        foreach (GameObject g in grounds)
        {
            Spawner.Destroy(g);
        }
    }


    //shift the game element with the center of x,y 
    public void moveAllToZero(bool cameraTo = false)
    {
        foreach (Transform t in parent)
        {
            GameObject child = t.gameObject;
            if (child != null)
            {
                child.transform.localPosition = child.transform.localPosition - center;
            }
        }
        if (cameraTo)
        {
            GameManager.instance.cameraGame.transform.localPosition = GameManager.instance.cameraGame.transform.localPosition - center;
        }
        center = Vector3.zero;
    }

    #region pushWalls
    /// <summary>
    /// True when the column has a wall at or below the line and another at or above it.
    /// </summary>
    private bool isInside(int line, int column)
    {
        // Both scans run over the whole column without stopping early, and the start line counts
        // for both, so a wall at (line, column) by itself makes the result true.
        bool wallBelow = false;
        for (int i = line; i >= 0; i--)
        {
            if (mapType[i, column] == W)
                wallBelow = true;
        }
        bool wallAbove = false;
        for (int i = line; i < height; i++)
        {
            if (mapType[i, column] == W)
                wallAbove = true;
        }
        return wallBelow && wallAbove;
    }
    #endregion pushWalls
    /// <summary>
    /// Takes x from the line and y from the column, then adds center: with center at zero, (2, 5)
    /// returns (2, 5, 0).
    /// </summary>
    public Vector3 getPos(int l, int c)
    {
        return new Vector3(l * DIST, c * DIST, 0) + center;
    }


    #region flips
    //Pour une case dont l'on souhaite déterminer la couleur, certains rendent cette chose facile, car les cases
    //autour serait toute de la même couleur, comme cela tombe sous le sens de dire que celle-ci prendra cette
    //couleur également. D'autres cas se compliquent : il est des cas où les cases pour décider de la couleur
    //sont en contact avec au moins deux, voire trois couleurs différentes. Nous établirons dans ces cas-là 
    //une méthode de vote, en attribuant à chacune voisine une couleur, puis nous comptons les votes. La
    //couleur étant celle la plus votée, si toutes les couleurs ont soit un vote, soit trois, la case en question
    //prend la couleur noire, détaillée en cas par cas. L'algorithme consiste en une première observation des
    //5 cas sur lesquels un problème peut se poser au niveau du bord ; un passage sur les murs situés entre
    //deux sols de couleur différente, et les autres cas (cases non bords, et murs surplombant d’une seule 
    //couleur).  
    public int getColorAround(int l, int c)
    {
        int y = 0;
        int r = 0;
        int b = 0;
        //------------------------------------------------------PASSAGE#01----------------------------------------------------


        //Premier cas, si on se trouve dans un mur rectangulaire (coin sup gauche exclu), nous nous retrouvons dans
        //un cas où la case est en contact avec deux couleurs, une à gauche et une à droite. Nous obtenons cette
        //couleur pour pouvoir appliquer la gestion ultérieurement.
        if (c > 0 && c < width - 1 && l > 0 && l < height - 1)
        {
            // Only yellow and blue pairs are split, and only for cells off the border: yellow on
            // the left and blue on the right gives 100, blue on the left and yellow on the right
            // gives 200. Red pairs fall through to the vote.
            if (mapType3[l, c - 1] == CY && mapType3[l, c + 1] == CB)
            {
                return 100;
            }
            if (mapType3[l, c - 1] == CB && mapType3[l, c + 1] == CY)
                return 200;
        }

        //-----------------------------------------------------FIN PASSAGE#01--------------------------------------------------

        if (l > 0)
        {
            // Dans le second cas, nous retournons si possible la couleur centrale de la ligne supérieure. 
            if (mapType3[l - 1, c] == CY) { y++; }
            if (mapType3[l - 1, c] == CR) { r++; }
            if (mapType3[l - 1, c] == CB) { b++; }

            // Troisièmement, celui des coins supérieurs. Une couleur centrale dominante est retournée, dans le cas
            // où il y'aurait une racerie. 
            if (c > 0)
            {
                if (mapType3[l - 1, c - 1] == CY) { y++; }
                if (mapType3[l - 1, c - 1] == CR) { r++; }
                if (mapType3[l - 1, c - 1] == CB) { b++; }
            }
            if (c < width - 1)
            {
                if (mapType3[l - 1, c + 1] == CY) { y++; }
                if (mapType3[l - 1, c + 1] == CR) { r++; }
                if (mapType3[l - 1, c + 1] == CB) { b++; }
            }
        }

        // Rows and columns outside the grid are skipped, so a border cell votes with fewer
        // neighbours; a corner has at most three.
        if (l < height - 1)
        {
            //Quatrièmement, les cases du bas, intacts au niveau du retours des couleurs.   
            if (mapType3[l + 1, c] == CY) { y++; }
            if (mapType3[l + 1, c] == CR) { r++; }
            if (mapType3[l + 1, c] == CB) { b++; }

            // Cinquièmement, les coins inférieurs ; le système reste inchangé. 
            if (c > 0)
            {
                if (mapType3[l + 1, c - 1] == CY) { y++; }
                if (mapType3[l + 1, c - 1] == CR) { r++; }
                if (mapType3[l + 1, c - 1] == CB) { b++; }
            }
            if (c < width - 1)
            {
                if (mapType3[l + 1, c + 1] == CY) { y++; }
                if (mapType3[l + 1, c + 1] == CR) { r++; }
                if (mapType3[l + 1, c + 1] == CB) { b++; }
            }
        }

        // Each of the up to eight neighbours adds one vote for its colour; ground codes other than
        // CY, CR and CB add nothing.
        if (c < width - 1)
        {
            //Sixièmement, la case sur la droite.  
            if (mapType3[l, c + 1] == CY) { y++; }
            else if (mapType3[l, c + 1] == CR) { r++; }
            else if (mapType3[l, c + 1] == CB) { b++; }
        }

        if (c > 0)
        {
            //Septièmement, la case sur la gauche.  
            if (mapType3[l, c - 1] == CY) { y++; }
            else if (mapType3[l, c - 1] == CR) { r++; }
            else if (mapType3[l, c - 1] == CB) { b++; }
        }
        //traitement de votes 
        if (y == r && y == b)
        { return 57; }
        else if ((y > b) && (y > r))
        { return CY; }
        else if ((b > y) && (b > r))
        { return CB; }
        else if ((r > y) && (r > b))
        { return CR; }
        else
        {
            // Tie-breaks when two colours share the top count: yellow beats red and blue, and red
            // beats blue. Example: 3 yellow, 3 blue and 2 red reach the b == y branch and return
            // CY; 0 yellow, 2 red and 2 blue reach b == r and return CR.
            if (r == y)
            {
                if (b > r)
                    return CB;
                else
                    return CY;
            }
            else if (b == y)
            {

                // Three equal counts, including a cell with no coloured neighbour at all (0, 0,
                // 0), already returned 57 before this branch.
                if (r > b)
                    return CR;
                else
                    return CY;
            }
            else if (b == r)
            {

                if (y > b)
                    return CY;
                else
                    return CR;
            }
            else
                return 57;
        }
    }

    /// <summary>
    /// Runs six full scans of the grid, each calling getColorAround on every cell, so the cost
    /// grows as 6 × width × height neighbour votes.
    /// </summary>
    public void calculateCenters()
    {
        centerYellowLine = calculateCenter(CY, false);
        centerYellowColumn = calculateCenter(CY, true);
        centerRedLine = calculateCenter(CR, false);
        centerRedColumn = calculateCenter(CR, true);
        centerBlueLine = calculateCenter(CB, false);
        centerBlueColumn = calculateCenter(CB, true);
    }

    /// <summary>
    /// Takes the smallest and largest column (widthOrHeight true) or line (false) whose neighbour
    /// vote equals color, and returns their midpoint. With CY, CR or CB, cells voting 57, 100 or
    /// 200 never match. Example: yellow votes in columns 2 to 7 give 4.5; when nothing matches, the
    /// sentinels give (1000 + -1000) / 2 = 0.
    /// </summary>
    public float calculateCenter(char color, bool widthOrHeight) //width or first
    {
        int min = 1000;
        int max = -1000;
        for (int l = 0; l < height; l++)
        {
            for (int c = 0; c < width; c++)
            {
                if (getColorAround(l, c) == color)
                {
                    if (widthOrHeight)
                    {
                        if ((c) < min)
                        {
                            // Cell (0, 0) may still raise max, but it never lowers the column
                            // minimum.
                            if (l == 0 && c == 0)
                            {
                            }
                            else
                                min = (c);
                        }
                        if ((c) > max)
                        {
                            max = (c);
                        }
                    }
                    else
                    {
                        if ((l) < min)
                            min = (l);
                        if ((l) > max)
                            max = (l);
                    }
                }
            }
        }
        return (min + max) / 2f;
    }


    #endregion flips

    /// <summary>
    /// Called when a flip changes. The achievement is granted only on the call where the count
    /// equals numberOfFlips, and only outside the home screen and tutorial levels; auto flips are
    /// not part of numberOfFlips.
    /// </summary>
    public void flipChanged()
    {
        numberOfFlipsChanged++;
        if (!GameManager.instance.withinHomePlayer && numberOfFlipsChanged == numberOfFlips && !Tuto.instance.isATutoLevel())
        {
            ManagerAchievments.addAtapOnAllFlipsOfALevel();
        }
    }

    /// <summary>
    /// Builds the level from mapType and mapType3 in two scans, ground tiles first and cell objects
    /// second, then opens doors from saved progress and lays the transition pieces. With
    /// restartSoLeaveWallsAndGrounds true, the existing map array and grounds list are kept, and
    /// walls and quarter walls are not rebuilt; their old entries stay in map because those cells
    /// leave inst null and skip the store at the bottom.
    /// </summary>
    public void createMap(bool fromEditor, bool firstMapFromMenu, bool restartSoLeaveWallsAndGrounds)
    {
        if (!restartSoLeaveWallsAndGrounds)
        {
            map = new GameObject[height, width];
        }
        map2 = new GameObject[height + 1, width + 1];
        GameObject firstTeleport = null;

        // Cleared here and set again during the scan from saved progress, so a map without that
        // key or button ends with false.
        keyCaughtFromAPreviousSession = false;
        buttonRedActivatedFromAPreviousSession = false;
        buttonBlueActivatedFromAPreviousSession = false;
        buttonYellowActivatedFromAPreviousSession = false;


        if (!restartSoLeaveWallsAndGrounds)
            grounds = new List<GameObject>();

        // makeSpawner runs before any object below is instantiated.
        GameManager.instance.makeSpawner();
        calculateCenters();

        if (!restartSoLeaveWallsAndGrounds)
            for (int l = 0; l < height; l++)
            {
                for (int c = 0; c < width; c++)
                {
                    GameObject inst = null;
                    // The ground colour picks the prefab family, and G is accepted as a yellow
                    // ground code; any other code gets no tile. Walls get no ground, while buttons
                    // and teleports get their own ground prefabs.
                    switch (mapType3[l, c])
                    {
                        case CY:
                        case G:
                            switch (mapType[l, c])
                            {
                                case W:
                                    break;
                                case BUTTONYELLOW:
                                case BUTTONRED:
                                case BUTTONBLUE:
                                case BUTTONHOLE:
                                    inst = Spawner.Instantiate(GameManager.instance.instanceGroundYellowButton);
                                    break;
                                case T:
                                    inst = Spawner.Instantiate(GameManager.instance.instanceGroundYellowTeleport);
                                    break;
                                default:
                                    // Empty cells get a random look: r below 0.5 gives variant 1
                                    // (50%), 0.5 up to 0.7 gives variant 2 (20%), and the rest
                                    // give variant 3 (30%). Cells with content always get variant
                                    // 1.
                                    float r = UnityEngine.Random.value;
                                    if (mapType[l, c] == EMPTY)
                                    {
                                        if (r < 0.5f)
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundYellow1);
                                        }
                                        else if (r < 0.7f)
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundYellow2);
                                        }
                                        else
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundYellow3);
                                        }
                                    }
                                    else
                                    {
                                        inst = Spawner.Instantiate(GameManager.instance.instanceGroundYellow1);
                                    }
                                    break;
                            }
                            break;
                        case CR:
                            switch (mapType[l, c])
                            {
                                case W:
                                    break;
                                case BUTTONYELLOW:
                                case BUTTONRED:
                                case BUTTONBLUE:
                                case BUTTONHOLE:
                                    inst = Spawner.Instantiate(GameManager.instance.instanceGroundRedButton);
                                    break;
                                case T:
                                    inst = Spawner.Instantiate(GameManager.instance.instanceGroundRedTeleport);
                                    break;
                                default:
                                    float r = UnityEngine.Random.value;
                                    if (mapType[l, c] == EMPTY)
                                    {
                                        if (r < 0.5f)
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundRed1);
                                        }
                                        else if (r < 0.7f)
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundRed2);
                                        }
                                        else
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundRed3);
                                        }
                                    }
                                    else
                                    {
                                        inst = Spawner.Instantiate(GameManager.instance.instanceGroundRed1);
                                    }
                                    break;
                            }
                            break;
                        case CB:
                            switch (mapType[l, c])
                            {
                                case W:
                                    break;
                                case BUTTONYELLOW:
                                case BUTTONRED:
                                case BUTTONBLUE:
                                case BUTTONHOLE:
                                    inst = Spawner.Instantiate(GameManager.instance.instanceGroundBlueButton);
                                    break;
                                case T:

                                    inst = Spawner.Instantiate(GameManager.instance.instanceGroundBlueTeleport);
                                    break;
                                default:
                                    float r = UnityEngine.Random.value;
                                    if (mapType[l, c] == EMPTY)
                                    {
                                        if (r < 0.5f)
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundBlue1);
                                        }
                                        else if (r < 0.7f)
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundBlue2);
                                        }
                                        else
                                        {
                                            inst = Spawner.Instantiate(GameManager.instance.instanceGroundBlue3);
                                        }
                                    }
                                    else
                                    {
                                        inst = Spawner.Instantiate(GameManager.instance.instanceGroundBlue1);
                                    }
                                    break;
                            }
                            break;
                    }
                    if (inst != null)
                    {
                        // Ground tiles sit at z = 1, one unit behind the cell objects at z = 0,
                        // turned 180 degrees around Y. They record their cell so that
                        // tryToRemoveOldGround can find them.
                        inst.transform.parent = parent;
                        inst.GetComponent<Ground>().line = l;
                        inst.GetComponent<Ground>().column = c;
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180, 0f));
                        inst.transform.localPosition = new Vector3(c * DIST, l * DIST, 1) + center;
                        grounds.Add(inst);
                    }
                }

            }
        // The flip counters restart here because the second scan numbers the flips from zero.
        numberOfFlips = 0;
        numberOfFlipsChanged = 0;

        // goalIndex numbers the goals in scan order, bottom row first and left to right. Saved goal
        // progress is looked up at index goalIndex + 4, because indices 0 to 3 are used by the key
        // and the blue, red and yellow buttons.
        int goalIndex = 0;
        // Counts goals already taken in earlier sessions and is passed to caugthGoal as the number
        // of such goals met before this one.
        int caughtGoalCount = 0;

        for (int l = 0; l < height; l++)
        {
            for (int c = 0; c < width; c++)
            {
                GameObject inst = null;
                switch (mapType[l, c])
                {
                    case W:
                        // On restart, the existing wall object stays in map, since inst stays null
                        // and the store at the bottom is skipped.
                        if (restartSoLeaveWallsAndGrounds)
                        {
                            break;
                        }
                        if (!nearingAGround(l, c))
                        {
                            continue;
                        }
                        // 75% of single-colour walls use the first prefab and the rest use the
                        // second.
                        var wallVariantRoll = UnityEngine.Random.value;
                        switch (getColorAround(l, c))
                        {
                            case CY:
                                if (wallVariantRoll < 0.75f)
                                {
                                    inst = Spawner.Instantiate(GameManager.instance.instanceCubeWallYellow);
                                }
                                else
                                {
                                    inst = Spawner.Instantiate(GameManager.instance.instanceCubeWallYellow2);
                                }
                                break;
                            case CB:
                                if (wallVariantRoll < 0.75f)
                                {

                                    inst = Spawner.Instantiate(GameManager.instance.instanceCubeWallBlue);
                                }
                                else
                                {
                                    inst = Spawner.Instantiate(GameManager.instance.instanceCubeWallBlue2);

                                }
                                break;
                            case CR:
                                if (wallVariantRoll < 0.75f)
                                {
                                    inst = Spawner.Instantiate(GameManager.instance.instanceCubeWallRed);
                                }
                                else
                                {
                                    inst = Spawner.Instantiate(GameManager.instance.instanceCubeWallRed2);
                                }
                                break;
                            // Cells between yellow and blue use one two-colour prefab, and 200
                            // turns it 180 degrees around Z so its colours swap sides. A vote of
                            // 57 matches no case, so inst stays null and continue skips the cell.
                            case 100:
                                inst = Spawner.Instantiate(GameManager.instance.instanceWallYellowBlue);
                                inst.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0f));

                                break;
                            case 200:
                                inst = Spawner.Instantiate(GameManager.instance.instanceWallYellowBlue);
                                inst.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));

                                break;
                        }
                        if (inst == null) continue;
                        inst.transform.parent = parent;
                        break;
                    case SL:
                    case SR:
                    case SU:
                    case SD:
                        if (c == 0)
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceSpawn);
                            inst.transform.parent = parent;
                            spawnObj = inst;
                            inst.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
                            startColor = mapType3[l, c];
                            inst.GetComponent<FlipObject>().type = SR;
                        }
                        else if (c == width - 1)
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceSpawn);
                            inst.transform.parent = parent;
                            spawnObj = inst;
                            inst.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
                            startColor = mapType3[l, c];
                            inst.GetComponent<FlipObject>().type = SL;
                        }
                        else if (l == 0)
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceSpawn);
                            inst.transform.parent = parent;
                            spawnObj = inst;
                            inst.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
                            startColor = mapType3[l, c];
                            inst.GetComponent<FlipObject>().type = SU;
                        }
                        else
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceSpawn);
                            inst.transform.parent = parent;
                            spawnObj = inst;
                            inst.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
                            startColor = mapType3[l, c];
                            inst.GetComponent<FlipObject>().type = SD;
                        }
                        break;
                    case NEW_DIRECTIONAL_LEFT:
                        {
                            // One-direction arrows share one prefab; the world rotation of child1
                            // points it left, right, down or up.
                            inst = Spawner.Instantiate(GameManager.instance.instanceOneDirection);
                            inst.transform.parent = parent;
                            inst.GetComponent<FlipObject>().child1.transform.rotation = Quaternion.Euler(new Vector3(0, 270, 0));
                            break;
                        }
                    case NEW_DIRECTIONAL_RIGHT:
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceOneDirection);
                            inst.transform.parent = parent;
                            inst.GetComponent<FlipObject>().child1.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
                            break;
                        }
                    case NEW_DIRECTIONAL_DOWN:
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceOneDirection);
                            inst.transform.parent = parent;
                            inst.GetComponent<FlipObject>().child1.transform.rotation = Quaternion.Euler(new Vector3(90, 90, 0));
                            break;
                        }
                    case NEW_DIRECTIONAL_UP:
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceOneDirection);
                            inst.transform.parent = parent;
                            inst.GetComponent<FlipObject>().child1.transform.rotation = Quaternion.Euler(new Vector3(270, 90, 0));
                            break;
                        }
                    case '\\':
                        {
                            // Each hand flip gets the next flipNumber in scan order and adds to
                            // numberOfFlips, which flipChanged compares against.
                            inst = Spawner.Instantiate(GameManager.instance.instanceFlip);
                            inst.transform.parent = parent;
                            inst.GetComponent<FlipObject>().changeLevel = false;
                            inst.GetComponent<FlipObject>().changePack = false;
                            inst.GetComponent<FlipObject>().child1.transform.rotation = Quaternion.Euler(new Vector3(90, 90, 0));
                            inst.GetComponent<FlipObject>().flipNumber = numberOfFlips;
                            inst.GetComponent<FlipObject>().flipChanged = false;
                            numberOfFlips++;
                        }
                        break;
                    case '/':
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceFlip);
                            inst.GetComponent<FlipObject>().changeLevel = false;
                            inst.GetComponent<FlipObject>().changePack = false;
                            inst.GetComponent<FlipObject>().child1.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
                            inst.transform.parent = parent;
                            inst.GetComponent<FlipObject>().flipNumber = numberOfFlips;
                            inst.GetComponent<FlipObject>().flipChanged = false;
                            numberOfFlips++;
                            break;
                        }
                    case NEW_AUTOMOVEFLIP_RIGHT:
                        {
                            // Auto flips are marked autoFlip and are not counted in numberOfFlips.
                            inst = Spawner.Instantiate(GameManager.instance.instanceFlipAuto);
                            inst.GetComponent<FlipObject>().autoFlip = true;
                            inst.GetComponent<FlipObject>().child1.transform.rotation = Quaternion.Euler(new Vector3(0, 90, 0));
                            inst.transform.parent = parent;
                            break;
                        }
                    case NEW_AUTOMOVEFLIP_LEFT:
                        {
                            inst = Spawner.Instantiate(GameManager.instance.instanceFlipAuto);
                            inst.GetComponent<FlipObject>().autoFlip = true;
                            inst.GetComponent<FlipObject>().child1.transform.rotation = Quaternion.Euler(new Vector3(90, 90, 0));
                            inst.transform.parent = parent;
                            break;
                        }
                    case G:
                        {
                            bool caught = false;
                            // Saved progress is ignored on the home screen and in tutorial levels,
                            // so goals there always start uncaught.
                            if (!GameManager.instance.withinHomePlayer && ManagerVars.goalAlreadyTook(goalIndex + 4) && !Tuto.instance.isATutoLevel())
                            {
                                caught = true;
                            }

                            inst = Spawner.Instantiate(GameManager.instance.instanceGoal);

                            inst.GetComponent<FlipObject>().goalNumber = goalIndex;
                            inst.transform.parent = parent;

                            if (caught)
                            {
                                inst.GetComponent<FlipObject>().caugthGoal(true, caughtGoalCount);
                                caughtGoalCount++;
                            }


                            goalIndex++;
                        }
                        break;
                    case E:
                        inst = Spawner.Instantiate(GameManager.instance.instanceEnnemy);
                        inst.transform.parent = parent;
                        break;
                    case FUP:
                        // Finish objects start with their child hidden; if there are several, the
                        // one met last in the scan becomes levelTransitionFinishObject.
                        inst = Spawner.Instantiate(GameManager.instance.instanceFinish);
                        inst.GetComponent<FlipObject>().child.SetActiveRecursively(false);
                        inst.transform.parent = parent;
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));

                        levelTransitionFinishObject = inst;
                        break;
                    case FDOWN:
                        inst = Spawner.Instantiate(GameManager.instance.instanceFinish);
                        inst.GetComponent<FlipObject>().child.SetActiveRecursively(false);
                        inst.transform.parent = parent;
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));

                        levelTransitionFinishObject = inst;
                        break;
                    case T:

                        // Teleports pair with the first teleport found. With three teleports A, B
                        // and C in scan order, B points to A, then C points to A and A is
                        // repointed to C, while B still points to A.
                        inst = Spawner.Instantiate(GameManager.instance.instanceTeleport);
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
                        inst.transform.parent = parent;
                        if (firstTeleport != null)
                        {
                            inst.GetComponent<FlipObject>().otherTeleport = firstTeleport;
                            firstTeleport.GetComponent<FlipObject>().otherTeleport = inst;
                        }
                        else
                        {
                            firstTeleport = inst;
                        }
                        break;
                    case EMPTY:
                        break;
                    // Quarter walls test the restart flag after nearingAGround; on restart they
                    // are left as they are in map.
                    case QWUPRIGHT:
                        if (!nearingAGround(l, c))
                        {
                            continue;
                        }
                        if (restartSoLeaveWallsAndGrounds)
                        {
                            break;
                        }
                        // A split cell (100 or 200) takes the colour on its left. Code 57 gets no object,
                        // as for walls.
                        switch (getColorAround(l, c))
                        {
                            case CY:
                            case 100:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallYellow);
                                break;
                            case CB:
                            case 200:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallBlue);
                                break;
                            case CR:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallRed);
                                break;
                        }
                        if (inst == null) continue;
                        // Every corner variant uses the same prefab turned around Z: 0 for
                        // up-right, 90 for up-left, 270 for down-right and 180 for down-left.
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 0));

                        inst.transform.parent = parent;
                        break;
                    case QWUPLEFT:
                        if (!nearingAGround(l, c))
                        {
                            continue;
                        }
                        if (restartSoLeaveWallsAndGrounds)
                        {
                            break;
                        }
                        switch (getColorAround(l, c))
                        {
                            case CY:
                            case 100:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallYellow);
                                break;
                            case CB:
                            case 200:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallBlue);
                                break;
                            case CR:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallRed);
                                break;
                        }
                        if (inst == null) continue;
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 90));

                        inst.transform.parent = parent;
                        break;
                    case QWDOWNRIGHT:
                        if (!nearingAGround(l, c))
                        {
                            continue;
                        }
                        if (restartSoLeaveWallsAndGrounds)
                        {
                            break;
                        }
                        switch (getColorAround(l, c))
                        {
                            case CY:
                            case 100:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallYellow);
                                break;
                            case CB:
                            case 200:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallBlue);
                                break;
                            case CR:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallRed);
                                break;
                        }
                        if (inst == null) continue;
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 270));

                        inst.transform.parent = parent;
                        break;
                    case QWDOWNLEFT:
                        if (!nearingAGround(l, c))
                        {
                            continue;
                        }
                        if (restartSoLeaveWallsAndGrounds)
                        {
                            break;
                        }
                        switch (getColorAround(l, c))
                        {
                            case CY:
                            case 100:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallYellow);
                                break;
                            case CB:
                            case 200:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallBlue);
                                break;
                            case CR:
                                inst = Spawner.Instantiate(GameManager.instance.instanceQuarterWallRed);
                                break;
                        }
                        if (inst == null) continue;
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(0f, 0f, 180));
                        inst.transform.parent = parent;
                        break;
                    // Saved progress slots: 0 is the key, 1 the blue button, 2 the red button and
                    // 3 the yellow button; goals start at slot 4.
                    case BUTTONBLUE:
                        inst = Spawner.Instantiate(GameManager.instance.instanceButtonBlue);
                        buttonBluePos = new Vector2(l, c);
                        // This rotation is set again by the isButton step at the bottom of the
                        // loop.
                        inst.transform.localRotation = Quaternion.Euler(180, 0, 0);
                        inst.transform.parent = parent;
                        if (!GameManager.instance.withinHomePlayer && ManagerVars.goalAlreadyTook(1) && !Tuto.instance.isATutoLevel())
                        {
                            buttonBlueActivatedFromAPreviousSession = true;
                        }

                        break;
                    case BUTTONRED:
                        buttonRedPos = new Vector2(l, c);
                        inst = Spawner.Instantiate(GameManager.instance.instanceButtonRed);
                        inst.transform.parent = parent;
                        if (!GameManager.instance.withinHomePlayer && ManagerVars.goalAlreadyTook(2) && !Tuto.instance.isATutoLevel())
                        {
                            buttonRedActivatedFromAPreviousSession = true;
                        }
                        break;
                    case BUTTONYELLOW:
                        buttonYellowPos = new Vector2(l, c);
                        inst = Spawner.Instantiate(GameManager.instance.instanceButtonYellow);
                        inst.transform.parent = parent;
                        if (!GameManager.instance.withinHomePlayer && ManagerVars.goalAlreadyTook(3) && !Tuto.instance.isATutoLevel())
                        {
                            buttonYellowActivatedFromAPreviousSession = true;
                        }
                        break;
                    case BUTTONHOLE:
                        inst = Spawner.Instantiate(GameManager.instance.instanceButtonHole);
                        inst.transform.parent = parent;
                        break;
                    case DOORRED:
                        inst = Spawner.Instantiate(GameManager.instance.instanceDoorRed);
                        inst.GetComponent<FlipObject>().child.SetActiveRecursively(false);
                        doorRedPos = new Vector2(l, c);
                        inst.transform.parent = parent;
                        break;
                    case DOORBLUE:
                        doorBluePos = new Vector2(l, c);
                        inst = Spawner.Instantiate(GameManager.instance.instanceDoorBlue);
                        inst.GetComponent<FlipObject>().child.SetActiveRecursively(false);
                        inst.transform.parent = parent;
                        break;
                    case DOORYELLOW:
                        doorYellowPos = new Vector2(l, c);
                        inst = Spawner.Instantiate(GameManager.instance.instanceDoorYellow);
                        inst.GetComponent<FlipObject>().child.SetActiveRecursively(false);
                        inst.transform.parent = parent;
                        break;
                    case HOLE:
                        inst = Spawner.Instantiate(GameManager.instance.instanceHole);
                        inst.transform.parent = parent;
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(0, 180, 0));
                        break;
                    case LEVELKEY:
                        // A key taken in an earlier session is not rebuilt: continue leaves the
                        // cell null in map, and the finish is opened after the scan instead.
                        if (!GameManager.instance.withinHomePlayer && ManagerVars.goalAlreadyTook(0) && !Tuto.instance.isATutoLevel())
                        {
                            keyCaughtFromAPreviousSession = true;
                            continue;
                        }
                        inst = Spawner.Instantiate(GameManager.instance.instanceKey);
                        inst.transform.parent = parent;
                        break;
                    case PIPELEFTRIGHT:
                        inst = Spawner.Instantiate(GameManager.instance.instancePipe);
                        inst.transform.parent = parent;
                        break;
                    case PIPEUPDOWN:
                        inst = Spawner.Instantiate(GameManager.instance.instancePipe);
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(0, 0, 90));
                        inst.transform.parent = parent;
                        break;

                    default:
                        break;
                }
                // Shared setup for every object built above: store it in map, copy the cell
                // character into FlipObject.type except for spawns, derive typeEnum and place the
                // object at x = column, y = line. Holes sit at z = 1.25, keys move 0.3 toward
                // negative z, and buttons move 0.25 toward positive z with a 180 degree turn
                // around X.
                if (inst != null)
                {
                    map[l, c] = inst;
                    if (mapType[l, c] != SD && mapType[l, c] != SU && mapType[l, c] != SR && mapType[l, c] != SL)
                    {
                        inst.GetComponent<FlipObject>().type = mapType[l, c];
                    }
                    inst.GetComponent<FlipObject>().typeEnum = LevelEditor.convertToEnum(inst.GetComponent<FlipObject>().type);
                    inst.GetComponent<FlipObject>().line = l;
                    inst.GetComponent<FlipObject>().column = c;
                    inst.transform.localPosition = new Vector3(c * DIST, l * DIST, 0) + center;
                    if (mapType[l, c] == HOLE)
                    {
                        inst.transform.localPosition = new Vector3(c * DIST, l * DIST, 1.25f) + center;
                    }
                    if (mapType[l, c] == LEVELKEY)
                    {
                        inst.transform.localPosition = inst.transform.localPosition + new Vector3(0, 0, -0.3f);
                    }
                    if (inst.GetComponent<FlipObject>().isButton())
                    {
                        inst.transform.localPosition = inst.transform.localPosition + new Vector3(0, 0, 0.25f);
                        inst.transform.localRotation = Quaternion.Euler(new Vector3(180, 0, 0));
                    }
                }
            }
        }

        // Progress restored from the save slots now opens doors. openDoor uses 0 for blue, 1 for
        // red, 2 for yellow and 3 for the finish, which is a different order from the save slots.
        if (!GameManager.instance.withinHomePlayer && !Tuto.instance.isATutoLevel())
        {
            if (keyCaughtFromAPreviousSession)
            {
                openDoor(3);
            }
            if (buttonYellowActivatedFromAPreviousSession)
            {
                openDoor(2);
            }
            if (buttonRedActivatedFromAPreviousSession)
            {
                openDoor(1);
            }
            if (buttonBlueActivatedFromAPreviousSession)
            {
                openDoor(0);
            }
        }

        // A corridor to the next level is built only outside the editor and the home screen, and
        // with no next level the end-of-pack area is always built. When a next level exists but
        // the editor or home screen is active, no transition is made.
        if (!fromEditor && nextLevelExists && !GameManager.instance.withinHomePlayer)
        {
            createLevelTransition();
        }
        // createLevelTransitionFromPrevious reads the spawn cell that createLevelTransition
        // recorded above; when that call was skipped, it uses whatever an earlier map left there.
        if (firstMapFromMenu && !GameManager.instance.withinHomePlayer)
        {
            createLevelTransitionFromPrevious();
        }
        if (!nextLevelExists)
        {
            createLevelTransition();
        }
    }

    /// <summary>
    /// Opens every object of the given colour code: 0 blue doors, 1 red doors, 2 yellow doors, 3
    /// finishes. It scans the map of the static instance and expects those objects to carry
    /// DoorGoUp, FlipObject and FadeMaterialColor. Opening a door counts toward an achievement;
    /// opening a finish does not.
    /// </summary>
    public void openDoor(int color)
    {
        if (!GameManager.instance.withinHomePlayer)
        {
            SoundManager.instance.playSound(SoundType.SFX_Key, false);
        }
        for (int l = 0; l < instance.height; l++)
        {
            for (int c = 0; c < instance.width; c++)
            {
                GameObject g = instance.map[l, c];
                if (g == null) continue;
                // Cells are matched by their character in mapType; cells whose object was never
                // built are already skipped by the null check.
                switch (instance.mapType[l, c])
                {
                    case DOORRED:
                        if (color == 1)
                        {
                            ManagerAchievments.addAOpenADoor();
                            g.GetComponent<DoorGoUp>().GoUp();
                            g.GetComponent<FlipObject>().activateDoor();
                            g.GetComponent<FadeMaterialColor>().fadeOut();
                        }

                        break;
                    case DOORYELLOW:
                        if (color == 2)
                        {
                            ManagerAchievments.addAOpenADoor();
                            g.GetComponent<DoorGoUp>().GoUp();
                            g.GetComponent<FlipObject>().activateDoor();
                            g.GetComponent<FadeMaterialColor>().fadeOut();
                        }
                        break;
                    case DOORBLUE:
                        if (color == 0)
                        {
                            ManagerAchievments.addAOpenADoor();
                            g.GetComponent<DoorGoUp>().GoUp();
                            g.GetComponent<FlipObject>().activateDoor();
                            g.GetComponent<FadeMaterialColor>().fadeOut();
                        }
                        break;
                    case FUP:
                    case FDOWN:
                        if (color == 3)
                        {
                            g.GetComponent<DoorGoUp>().GoUp();
                            g.GetComponent<FlipObject>().activateFinish();
                            g.GetComponent<FadeMaterialColor>().fadeOut();
                        }
                        break;
                }
            }
        }
    }

    private bool nearingAGround(int l, int c)
    {
        int y = 0;
        int r = 0;
        int b = 0;
        if (l > 0)
        {
            if (mapType3[l - 1, c] == CY) { y++; }
            if (mapType3[l - 1, c] == CR) { r++; }
            if (mapType3[l - 1, c] == CB) { b++; }

            if (c > 0)
            {
                if (mapType3[l - 1, c - 1] == CY) { y++; }
                if (mapType3[l - 1, c - 1] == CR) { r++; }
                if (mapType3[l - 1, c - 1] == CB) { b++; }
            }
            if (c < width - 1)
            {
                if (mapType3[l - 1, c + 1] == CY) { y++; }
                if (mapType3[l - 1, c + 1] == CR) { r++; }
                if (mapType3[l - 1, c + 1] == CB) { b++; }
            }
        }

        if (l < height - 1)
        {
            if (mapType3[l + 1, c] == CY) { y++; }
            if (mapType3[l + 1, c] == CR) { r++; }
            if (mapType3[l + 1, c] == CB) { b++; }
            if (c > 0)
            {
                if (mapType3[l + 1, c - 1] == CY) { y++; }
                if (mapType3[l + 1, c - 1] == CR) { r++; }
                if (mapType3[l + 1, c - 1] == CB) { b++; }
            }
            if (c < width - 1)
            {
                if (mapType3[l + 1, c + 1] == CY) { y++; }
                if (mapType3[l + 1, c + 1] == CR) { r++; }
                if (mapType3[l + 1, c + 1] == CB) { b++; }
            }
        }

        if (c < width - 1)
        {
            if (mapType3[l, c + 1] == CY) { y++; }
            else if (mapType3[l, c + 1] == CR) { r++; }
            else if (mapType3[l, c + 1] == CB) { b++; }
        }

        if (c > 0)
        {
            if (mapType3[l, c - 1] == CY) { y++; }
            else if (mapType3[l, c - 1] == CR) { r++; }
            else if (mapType3[l, c - 1] == CB) { b++; }
        }
        return true;
    }

    private void createEndPack()
    {
        Debug.Log("create end pack");
        putArrow(levelTransitionPositionActualFinish);
        int groundTileCount = 150;
        int flipPlaceDist = 80;

        const float teleEndPackSubtract = 10;

        if (levelTransitionPositionActualFinish == SD)
        {
            createArrayOfGround(levelTransitionPositionActualFinishLine + 1, levelTransitionPositionActualFinishColumn, groundTileCount, SD, true, true);
            placeFlipEndLevel(levelTransitionPositionActualFinishLine + 1 - flipPlaceDist / 2, levelTransitionPositionActualFinishColumn, WRL, true);
            // flipPlaceDist * 3 / 4 is integer maths: 80 * 3 / 4 = 60.
            placeFlipEndPack(levelTransitionPositionActualFinishLine + 1 - flipPlaceDist * 3 / 4, levelTransitionPositionActualFinishColumn, WRL);
            placeTeleportEndPack(levelTransitionPositionActualFinishLine + 1 - flipPlaceDist * 3 / 4 - teleEndPackSubtract, levelTransitionPositionActualFinishColumn, WRL);
        }
        if (levelTransitionPositionActualFinish == SU)
        {
            createArrayOfGround(levelTransitionPositionActualFinishLine - 1, levelTransitionPositionActualFinishColumn, groundTileCount, SU, true, true);
            placeFlipEndLevel(levelTransitionPositionActualFinishLine - 1 + flipPlaceDist / 2, levelTransitionPositionActualFinishColumn, WRL, true);
            placeFlipEndPack(levelTransitionPositionActualFinishLine - 1 + flipPlaceDist * 3 / 4, levelTransitionPositionActualFinishColumn, WRL);
            placeTeleportEndPack(levelTransitionPositionActualFinishLine - 1 + flipPlaceDist * 3 / 4 + teleEndPackSubtract, levelTransitionPositionActualFinishColumn, WRL);
        }
        if (levelTransitionPositionActualFinish == SR)
        {
            createArrayOfGround(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn + 1, groundTileCount, SR, true, true);
            placeFlipEndLevel(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn - 1 + flipPlaceDist / 2, WRL, true);
            placeFlipEndPack(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn - 1 + flipPlaceDist * 3 / 4, WRL);
            placeTeleportEndPack(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn - 1 + flipPlaceDist * 3 / 4 + teleEndPackSubtract, WRL);
        }
        if (levelTransitionPositionActualFinish == SL)
        {
            createArrayOfGround(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn - 1, groundTileCount, SL, true, true);
            placeFlipEndLevel(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn + 1 - flipPlaceDist / 2, WRL, true);
            placeFlipEndPack(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn + 1 - flipPlaceDist * 3 / 4, WRL);
            placeTeleportEndPack(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn + 1 - flipPlaceDist * 3 / 4 - teleEndPackSubtract, WRL);
        }
        // Enables the flipEndPack check in checkCollision.
        goToEndPack = true;
    }

    /// <summary>
    /// Places the end-pack object at raw grid coordinates (x = column, y = line) plus center, marks
    /// it with both dontDestroy flags and switches changePack on last.
    /// </summary>
    private void placeFlipEndPack(int line, int column, char direction)
    {
        flipEndPack = Spawner.Instantiate(GameManager.instance.instanceEndObjectEmpty);
        flipEndPack.GetComponent<FlipObject>().changeLevel = false;
        flipEndPack.GetComponent<FlipObject>().changePack = false;
        flipEndPack.transform.parent = parent;
        flipEndPack.transform.localPosition = new Vector3(column, line, 0) + center;
        flipEndPack.transform.rotation = Quaternion.Euler(new Vector3(270, 0, 0));
        flipEndPack.GetComponent<FlipObject>().dontDestroy = 1;
        flipEndPack.GetComponent<FlipObject>().dontDestroyEndpack = 1;
        flipEndPack.isStatic = false;
        flipEndPack.GetComponent<FlipObject>().type = direction;
        flipEndPack.GetComponent<FlipObject>().changePack = true;
    }

    /// <summary>
    /// Takes float coordinates because createEndPack offsets it by a float distance. The teleport
    /// is marked as the end-pack teleport with both dontDestroy flags, and is kept in
    /// teleportEndPack for checkCollision.
    /// </summary>
    private void placeTeleportEndPack(float line, float column, char direction)
    {
        teleportEndPack = Spawner.Instantiate(GameManager.instance.instanceTeleport);
        teleportEndPack.transform.parent = parent;
        teleportEndPack.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
        teleportEndPack.transform.parent = parent;
        teleportEndPack.transform.localPosition = new Vector3(column, line, 0) + center;
        teleportEndPack.GetComponent<FlipObject>().dontDestroy = 1;
        teleportEndPack.GetComponent<FlipObject>().dontDestroyEndpack = 1;
        teleportEndPack.GetComponent<FlipObject>().teleportEndPack = true;
    }

    private void createLevelTransition()
    {
        if (levelTransitionFinishObject.GetComponent<FlipObject>().line == 0) //dir bas
        {
            levelTransitionPositionActualFinish = SD;
            levelTransitionFinishObject.transform.localRotation = Quaternion.Euler(new Vector3(90, 180, 0));
        }
        else if (levelTransitionFinishObject.GetComponent<FlipObject>().line == height - 1) //dir haut
        {
            levelTransitionPositionActualFinish = SU;
            levelTransitionFinishObject.transform.localRotation = Quaternion.Euler(new Vector3(270, 0, 0));
        }
        else if (levelTransitionFinishObject.GetComponent<FlipObject>().column == 0)
        {
            levelTransitionPositionActualFinish = SL;
            levelTransitionFinishObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 270, 90));
        }
        else if (levelTransitionFinishObject.GetComponent<FlipObject>().column == width - 1)
        {
            levelTransitionPositionActualFinish = SR;
            levelTransitionFinishObject.transform.localRotation = Quaternion.Euler(new Vector3(0, 90, 270));
        }

        this.levelTransitionPositionActualFinishLine = levelTransitionFinishObject.GetComponent<FlipObject>().line;
        this.levelTransitionPositionActualFinishColumn = levelTransitionFinishObject.GetComponent<FlipObject>().column;

        levelTransitionPositionActualSpawn = spawnObj.GetComponent<FlipObject>().type;
        this.levelTransitionPositionActualSpawnLine = spawnObj.GetComponent<FlipObject>().line;
        this.levelTransitionPositionActualSpawnColumn = spawnObj.GetComponent<FlipObject>().column;

        // The box from the previous level becomes the old one before a new box is placed, and
        // checkCollision tests only the old one.
        if (boxCameraNextLevel != null)
        {
            boxCameraNextLevelOld = boxCameraNextLevel;
        }
        if (nextLevelExists)
        {
            goToEndPack = false;
            createTransitionToNext();
        }
        else
        {
            createEndPack();
        }
    }

    private void createLevelTransitionFromPrevious()
    {

        int groundTileCount = 15;

        if (levelTransitionPositionActualSpawn == SD)
        {
            createArrayOfGround(levelTransitionPositionActualSpawnLine + 1, levelTransitionPositionActualSpawnColumn, groundTileCount, SU, false, false);
        }
        if (levelTransitionPositionActualSpawn == SU)
        {
            createArrayOfGround(levelTransitionPositionActualSpawnLine - 1, levelTransitionPositionActualSpawnColumn, groundTileCount, SD, false, false);
        }
        if (levelTransitionPositionActualSpawn == SR)
        {
            createArrayOfGround(levelTransitionPositionActualSpawnLine, levelTransitionPositionActualSpawnColumn - 1, groundTileCount, SL, false, false);
        }
        if (levelTransitionPositionActualSpawn == SL)
        {
            createArrayOfGround(levelTransitionPositionActualSpawnLine, levelTransitionPositionActualSpawnColumn + 1, groundTileCount, SR, false, false);
        }
    }

    /// <summary>
    /// Places the arrow one cell past the finish in the exit direction and turns it to face that
    /// way.
    /// </summary>
    private void putArrow(char dir)
    {
        GameObject arrow = Spawner.Instantiate(GameManager.instance.instanceArrow);
        arrow.transform.parent = parent;
        if (dir == SD)
        {
            arrow.transform.localPosition = new Vector3(levelTransitionPositionActualFinishColumn, levelTransitionPositionActualFinishLine - 1, 0) + center;
            arrow.transform.localRotation = Quaternion.Euler(90, 0, 0);
        }
        if (dir == SR)
        {
            arrow.transform.localPosition = new Vector3(levelTransitionPositionActualFinishColumn + 1, levelTransitionPositionActualFinishLine, 0) + center;
            arrow.transform.localRotation = Quaternion.Euler(0, 90, 0);
        }
        if (dir == SL)
        {
            arrow.transform.localPosition = new Vector3(levelTransitionPositionActualFinishColumn - 1, levelTransitionPositionActualFinishLine, 0) + center;
            arrow.transform.localRotation = Quaternion.Euler(0, 270, 0);
        }
        if (dir == SU)
        {
            arrow.transform.localPosition = new Vector3(levelTransitionPositionActualFinishColumn, levelTransitionPositionActualFinishLine + 1, 0) + center;
            arrow.transform.localRotation = Quaternion.Euler(270, 0, 0);
        }
    }

    /// <summary>
    /// Builds a 30-tile corridor from the finish toward the next level, with an end-level flip
    /// halfway along and a camera box 7 tiles before the corridor end. It then computes the offset
    /// that puts the next level's start cell right after the corridor. Only matching directions are
    /// handled; any other pair places nothing but the arrow and leaves the offsets unchanged.
    /// </summary>
    private void createTransitionToNext()
    {
        putArrow(levelTransitionPositionActualFinish);
        const int passageDistBeforeTransitionFromOneLevelToAnother = 30; //PASSAGE_DIST_BEFORE_TRANSITION_FROM_ONE_LEVEL_TO_ANOTHER = dist first flip
        int halfPassageDistBeforeTransitionFromOneLevelToAnother = passageDistBeforeTransitionFromOneLevelToAnother / 2; // PASSAGE_DIST_BEFORE_TRANSITION_FROM_ONE_LEVEL_TO_ANOTHER_DIV_2 = placed last object
        int boxCameraDist = 7; //PASSAGE_DIST_CAMERA_NEXT_PASSAGE = dist point to reach the center of screen

        if (levelTransitionPositionActualFinish == SD && levelTransitionPositionNextStart == SD)
        {
            placeFlipEndLevel(levelTransitionPositionActualFinishLine - 1 - halfPassageDistBeforeTransitionFromOneLevelToAnother, levelTransitionPositionActualFinishColumn, WRL);
            // Going down, the flip sits 16 lines below the finish, the box 23 lines below, and
            // finishLine is 31 lines below.
            placeBoxCamera(levelTransitionPositionActualFinishLine + boxCameraDist - passageDistBeforeTransitionFromOneLevelToAnother, levelTransitionPositionActualFinishColumn, WRL);
            createArrayOfGround(levelTransitionPositionActualFinishLine - 1, levelTransitionPositionActualFinishColumn, passageDistBeforeTransitionFromOneLevelToAnother, SD, true, false);

            int finishColumn = levelTransitionPositionActualFinishColumn;
            int finishLine = levelTransitionPositionActualFinishLine - 1 - passageDistBeforeTransitionFromOneLevelToAnother;

            offsetTransitionX = finishColumn - levelTransitionPositionNextStartColumn;
            offsetTransitionY = finishLine - levelTransitionPositionNextStartLine;
        }
        else if (levelTransitionPositionActualFinish == SR && levelTransitionPositionNextStart == SR)
        {
            placeFlipEndLevel(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn + halfPassageDistBeforeTransitionFromOneLevelToAnother, WRL);
            placeBoxCamera(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn + passageDistBeforeTransitionFromOneLevelToAnother - boxCameraDist, WRL);
            createArrayOfGround(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn + 1, passageDistBeforeTransitionFromOneLevelToAnother, SR, true);
            int finishColumn = levelTransitionPositionActualFinishColumn + 1 + passageDistBeforeTransitionFromOneLevelToAnother;
            int finishLine = levelTransitionPositionActualFinishLine;
            offsetTransitionX = finishColumn - levelTransitionPositionNextStartColumn;
            offsetTransitionY = finishLine - levelTransitionPositionNextStartLine;
        }
        else if (levelTransitionPositionActualFinish == SL && levelTransitionPositionNextStart == SL)
        {
            // Going left, the flip sits 15 columns left of the finish, the box 23 left, and
            // finishColumn is 31 left.
            placeFlipEndLevel(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn - halfPassageDistBeforeTransitionFromOneLevelToAnother, WRL);
            placeBoxCamera(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn - passageDistBeforeTransitionFromOneLevelToAnother + boxCameraDist, WRL);
            createArrayOfGround(levelTransitionPositionActualFinishLine, levelTransitionPositionActualFinishColumn - 1, passageDistBeforeTransitionFromOneLevelToAnother, SL, true);
            int finishColumn = levelTransitionPositionActualFinishColumn - 1 - passageDistBeforeTransitionFromOneLevelToAnother;
            int finishLine = levelTransitionPositionActualFinishLine;
            offsetTransitionX = finishColumn - levelTransitionPositionNextStartColumn;
            offsetTransitionY = finishLine - levelTransitionPositionNextStartLine;
        }
        else if (levelTransitionPositionActualFinish == SU && levelTransitionPositionNextStart == SU)
        {
            // Going up, the flip sits 16 lines above the finish, the box 24 above, and finishLine
            // is 31 above.
            placeFlipEndLevel(levelTransitionPositionActualFinishLine + 1 + halfPassageDistBeforeTransitionFromOneLevelToAnother, levelTransitionPositionActualFinishColumn, WRL);
            placeBoxCamera(levelTransitionPositionActualFinishLine - boxCameraDist + 1 + passageDistBeforeTransitionFromOneLevelToAnother, levelTransitionPositionActualFinishColumn, WRL);
            createArrayOfGround(levelTransitionPositionActualFinishLine + 1, levelTransitionPositionActualFinishColumn, passageDistBeforeTransitionFromOneLevelToAnother, SU, true);
            int finishColumn = levelTransitionPositionActualFinishColumn;
            int finishLine = levelTransitionPositionActualFinishLine + 1 + passageDistBeforeTransitionFromOneLevelToAnother;
            offsetTransitionX = finishColumn - levelTransitionPositionNextStartColumn;
            offsetTransitionY = finishLine - levelTransitionPositionNextStartLine;
        }
    }

    /// <summary>
    /// Classifies the piece at index number of a path from its neighbours in vec: 1 when all three
    /// share x, 2 when all share y, 3 to 6 for the four corner shapes, and -1 otherwise. number
    /// must be at least 1 and below vec.Count - 1, or the ArrayList indexer throws. Example:
    /// previous (0, 0), actual (1, 0), next (1, 1) gives 3.
    /// </summary>
    int getElecType(IntVector2 actual, ArrayList vec, int number)
    {
        IntVector2 previous = (IntVector2)vec[number - 1];
        IntVector2 next = (IntVector2)vec[number + 1];
        if (actual.x == previous.x && actual.x == next.x)
        {
            return 1;
        }
        if (actual.y == previous.y && actual.y == next.y)
        {
            return 2;
        }
        if (actual.y == previous.y && actual.x == previous.x + 1 && actual.y == next.y - 1 && actual.x == next.x)
        {
            return 3;
        }
        if (actual.y == previous.y && actual.x == previous.x + 1 && actual.y == next.y + 1 && actual.x == next.x)
        {
            return 4;
        }
        if (actual.y == previous.y - 1 && actual.x == previous.x && actual.y == next.y && actual.x == next.x + 1)
        {
            return 3;
        }
        if (actual.y == previous.y + 1 && actual.x == previous.x && actual.y == next.y && actual.x == next.x + 1)
        {
            return 4;
        }
        if (actual.y == previous.y - 1 && actual.x == previous.x && actual.y == next.y && actual.x == next.x - 1)
        {
            return 5;
        }
        if (actual.y == previous.y + 1 && actual.x == previous.x && actual.y == next.y && actual.x == next.x - 1)
        {
            return 6;
        }
        if (actual.y == previous.y && actual.x == previous.x - 1 && actual.y == next.y - 1 && actual.x == next.x)
        {
            return 5;
        }
        if (actual.y == previous.y && actual.x == previous.x - 1 && actual.y == next.y + 1 && actual.x == next.x)
        {
            return 6;
        }
        return -1;
    }

    /// <summary>
    /// Removes every Ground tile at this line and column, and scans again until a
    /// pass finds none.
    /// </summary>
    private void tryToRemoveOldGround(int column, int line)
    {
        bool found = true;
        while (found)
        {
            foreach (Transform t in parent)
            {
                GameObject g = t.gameObject;
                Ground ground = g.GetComponent<Ground>();
                if (ground != null)
                {
                    if (ground.line == line && ground.column == column)
                    {
                        GameObject.DestroyImmediate(g);
                    }
                }
            }
            found = false;
            foreach (Transform t in parent)
            {
                GameObject g = t.gameObject;
                Ground ground = g.GetComponent<Ground>();
                if (ground != null)
                {
                    if (ground.line == line && ground.column == column)
                    {
                        found = true;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the end-level flip at raw coordinates plus center and switches changeLevel on last;
    /// dontDestroyEndPack additionally marks it for the end pack. The previous flip stays reachable
    /// as flipEndLevelOld.
    /// </summary>
    private void placeFlipEndLevel(int line, int column, char direction, bool dontDestroyEndPack = false)
    {
        if (flipEndLevel != null)
        {
            flipEndLevelOld = flipEndLevel;
        }
        flipEndLevel = Spawner.Instantiate(GameManager.instance.instanceEndObject);
        flipEndLevel.GetComponent<FlipObject>().changePack = false;
        flipEndLevel.GetComponent<FlipObject>().changeLevel = false;
        flipEndLevel.transform.parent = parent;
        flipEndLevel.transform.localPosition = new Vector3(column, line, 0) + center;
        flipEndLevel.transform.rotation = Quaternion.Euler(new Vector3(270, 0, 0));
        flipEndLevel.GetComponent<FlipObject>().dontDestroy = 1;
        if (dontDestroyEndPack)
            flipEndLevel.GetComponent<FlipObject>().dontDestroyEndpack = 1;
        flipEndLevel.isStatic = false;
        flipEndLevel.GetComponent<FlipObject>().type = direction;
        flipEndLevel.GetComponent<FlipObject>().changeLevel = true;
    }

    /// <summary>
    /// Places a camera box of type BOXMOVECAMERATOCENTER at raw coordinates plus center; direction
    /// only changes its rotation for L or R.
    /// </summary>
    private void placeBoxCamera(int line, int column, char direction)
    {
        boxCameraNextLevel = Spawner.Instantiate(GameManager.instance.instanceBoxMoveCameraTocenter);
        boxCameraNextLevel.transform.parent = parent;
        boxCameraNextLevel.transform.localPosition = new Vector3(column, line, 0) + center;
        switch (direction)
        {
            case L:
                boxCameraNextLevel.transform.rotation = Quaternion.Euler(new Vector3(-45, 90, 0));
                break;
            case R:
                boxCameraNextLevel.transform.rotation = Quaternion.Euler(new Vector3(45, 90, 0));
                break;
        }
        boxCameraNextLevel.GetComponent<FlipObject>().type = BOXMOVECAMERATOCENTER;
        boxCameraNextLevel.GetComponent<FlipObject>().dontDestroy = 1;
        boxCameraNextLevel.isStatic = false;
    }

    /// <summary>
    /// Lays number yellow variant-1 tiles in a straight line from the start cell, one cell apart,
    /// at z = 1 like the map grounds. Example: SL from column -1 with 15 tiles covers columns -1 to
    /// -15. The tiles are not added to grounds and get no Ground line or column, and a direction
    /// other than the four S-codes leaves their position unset here.
    /// </summary>
    private void createArrayOfGround(int fromLine, int fromColumn, int number, char direction, bool dontDestroy, bool dontDestroyEndPack = false)
    {
        for (int i = 0; i < number; i++)
        {

            GameObject inst = Spawner.Instantiate(GameManager.instance.instanceGroundYellow1);
            inst.transform.parent = parent;
            if (dontDestroy)
                inst.GetComponent<Ground>().dontDestroy = 1;
            if (dontDestroyEndPack)
                inst.GetComponent<Ground>().dontDestroyEndPack = 1;
            inst.isStatic = false;
            inst.transform.localRotation = Quaternion.Euler(new Vector3(0f, 180, 0f));
            switch (direction)
            {
                case SR:
                    inst.transform.localPosition = new Vector3((fromColumn + i), fromLine, 1) + center;
                    break;
                case SL:
                    inst.transform.localPosition = new Vector3((fromColumn - i), fromLine, 1) + center;
                    break;
                case SD:
                    inst.transform.localPosition = new Vector3(fromColumn, (fromLine - i), 1) + center;
                    break;
                case SU:
                    inst.transform.localPosition = new Vector3(fromColumn, (fromLine + i), 1) + center;
                    break;
            }
        }
    }

    /// <summary>
    /// Converts the screen point to world space. For each cell object within 0.5 units, it toggles
    /// a '/' or '\\' flip, or calls spawn on a spawn while no ball is alive. Every object in map
    /// must carry FlipObject.
    /// </summary>
    public void mouseClick(Vector3 mousePos)
    {

        Vector3 gamePos = Commons.GetWorldPos(mousePos);

        for (int l = 0; l < height; l++)
        {
            for (int c = 0; c < width; c++)
            {
                GameObject g = map[l, c];
                if (g == null) continue;
                if (g.GetComponent<FlipObject>().type == R || g.GetComponent<FlipObject>().type == L)
                {
                    Vector3 v = g.transform.position - gamePos;
                    float d = v.magnitude;
                    if (d < 0.5)
                    {
                        g.GetComponent<FlipObject>().switchState();
                    }
                }
                if (g.GetComponent<FlipObject>().type == SL || g.GetComponent<FlipObject>().type == SR || g.GetComponent<FlipObject>().type == SU || g.GetComponent<FlipObject>().type == SD)
                {
                    Vector3 v = g.transform.position - gamePos;
                    float d = v.magnitude;
                    if (d < 0.5 && !GameManager.alive)
                    {
                        spawn(g.GetComponent<FlipObject>().type, g.transform.position, g);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Returns the last item that Commons.GetAllClickedItems reports for the game camera and mask,
    /// or null when it reports none.
    /// </summary>
    public GameObject mouseClickRayCast(Vector3 mousePos, int mask)
    {
        GameObject[] clickedItems = Commons.GetAllClickedItems(GameManager.instance.cameraGame, mask);
        GameObject lastClicked;
        if (clickedItems != null && clickedItems.Length > 0)
            {
            lastClicked = clickedItems[clickedItems.Length - 1];
            }
        else lastClicked = null;
        if(lastClicked == null)
        return null;
        return lastClicked;
    }

    /// <summary>
    /// Handles a tapped object and returns true when it was one of the handled kinds. Checks run in
    /// order (spawn, door exit, the ball, then flips) and the first match wins.
    /// </summary>
    public bool action(GameObject obj)
    {
        if (obj == null)
            return false;

        if (obj.GetComponent<FlipObject>() != null)
        {
            // A spawn tap returns true even when nothing happens, that is while a ball is alive or
            // while lastSpawn is set. spawnReally needs ball to exist already, and in this class
            // spawn is what creates it.
            if (obj.GetComponent<FlipObject>().type == SD || obj.GetComponent<FlipObject>().type == SL || obj.GetComponent<FlipObject>().type == SR || obj.GetComponent<FlipObject>().type == SU)
            {
                if (!GameManager.alive)
                {
                    if (!GameManager.instance.withinHomePlayer)
                        SoundManager.instance.playSound(SoundType.SFX_ECHO, false);

                    if (lastSpawn == null)
                    {
                        if (!GameManager.instance.withinHomePlayer)
                            if (Tuto.instance.running && Tuto.instance.lock_tapSpawn && !Tuto.instance.noMoreTuto)
                            {
                                Tuto.instance.lock_tapSpawn = false;
                            }
                        spawnReally(obj.GetComponent<FlipObject>().type, obj.transform.position, obj);
                        ball.GetComponent<Ball>().activateSuperSpeed(false, true);
                    }
                }
                return true;
            }
        }
        if (obj.GetComponent<FlipObject>() != null)
        {
            // A door works as an exit only when its button is active and it is lastSpawn;
            // otherwise the tap returns false. The ball is relaunched in Ball.savedDirection only
            // while no ball is alive, but the tap still returns true.
            if ((obj.GetComponent<FlipObject>().type == 'W' && Ball.buttonYellowActivated == true) || (obj.GetComponent<FlipObject>().type == 'X' && Ball.buttonRedActivated == true) || (obj.GetComponent<FlipObject>().type == 'Y' && Ball.buttonBlueActivated == true))
            {
                if (lastSpawn != obj)
                {
                    return false;
                }
                if (!GameManager.alive)
                {
                    spawnReally(Ball.savedDirection, obj.transform.position, obj);
                    instance.ball.GetComponent<Ball>().centerCameraToNextSceneByDoor(obj, Ball.savedDirection);
                }
                return true;
            }
        }

        // Tapping the ball turns it unless passedWinDoorr is set, input is locked until the next
        // spawn, or qwInIsFromFlip is true.
        if (obj.GetComponent<Ball>() != null && GameManager.instance.passedWinDoorr == false && GameManager.instance.NoInputTillSpawn == false && ball.GetComponent<Ball>().qwInIsFromFlip == false)
        {
            if (Tuto.instance.ISATUTO == 3 || Tuto.instance.ISATUTO == 7)
            {
                if (Tuto.instance.lock_tapRobot)
                {
                    Tuto.instance.lock_tapRobot = false;
                }
            }

            // The tire sound and the achievement count apply to every accepted ball tap, including
            // on the home screen.
            SoundManager.instance.playSound(SoundType.SFX_TIRE, false);
            ManagerAchievments.addATapOnRobot();
            obj.GetComponent<Ball>().switchDirection(null, 0, true);
            return true;
        }

        if (obj.GetComponent<FlipObject>() != null)
        {
            // Flip taps always toggle the flip; the sound and the tutorial unlock apply only
            // outside the home screen.
            if (obj.GetComponent<FlipObject>().type == '/' || obj.GetComponent<FlipObject>().type == '\\')
            {
                if (!GameManager.instance.withinHomePlayer)
                {
                    SoundManager.instance.playSound(SoundType.SFX_FLIP, false);
                    if (Tuto.instance.running && Tuto.instance.lock_tapFlip)
                    {
                        Tuto.instance.lock_tapFlip = false;
                    }
                }
                obj.GetComponent<FlipObject>().switchState();
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Creates the ball on the first call only, launches it from the spawn and scales it to
    /// BALL_SCALE; GameManager.alive is not changed here.
    /// </summary>
    public void spawn(char direction, Vector3 pos, GameObject obj)
    {
        if (firstTimeSpawn)
        {

            ball = Spawner.Instantiate(GameManager.instance.instanceBall);
            firstTimeSpawn = false;

            ball.GetComponent<Ball>().launch(direction, pos);
            ball.transform.parent = parent;
            ball.transform.localScale = new Vector3(BALL_SCALE, BALL_SCALE, BALL_SCALE);
            ball.GetComponent<Ball>().lastObject = obj;
        }

    }
    /// <summary>
    /// Copies the progress restored by createMap onto Ball's static flags, then marks the game
    /// alive before launching the ball from pos. This method only ever sets those flags to true; it
    /// never clears them.
    /// </summary>
    public void spawnReally(char direction, Vector3 pos, GameObject obj)
    {

        if (keyCaughtFromAPreviousSession)
        {
            Ball.levelKeyFound = true;
        }
        if (buttonRedActivatedFromAPreviousSession)
        {
            Ball.buttonRedActivated = true;
        }
        if (buttonYellowActivatedFromAPreviousSession)
        {
            Ball.buttonYellowActivated = true;
        }
        if (buttonBlueActivatedFromAPreviousSession)
        {
            Ball.buttonBlueActivated = true;
        }

        ball.GetComponent<Ball>().activateSuperSpeed(false, true);
        ball.GetComponent<Ball>().resetActualMove();
        GameManager.alive = true;
        ball.GetComponent<Ball>().launch(direction, pos);
        ball.transform.parent = parent;

        ball.transform.localScale = new Vector3(BALL_SCALE, BALL_SCALE, BALL_SCALE);
        ball.GetComponent<Ball>().lastObject = obj;
    }
    /// <summary>
    /// Parses the level and ground-colour texts into mapType and mapType3, with the first text line
    /// becoming the top row (height - 1) and the last becoming row 0. Only '\n' splits lines, so a
    /// '\r' stays in each line and is stored as a cell. width comes from the first line: a longer
    /// later line throws IndexOutOfRangeException, and a shorter one leaves '\0' cells.
    /// </summary>
    public void MapFromFile(string level, String grounds, String levelNext, String groundsNext, bool forHome, bool restartSoLeaveWallsAndGrounds)
    {
        goals = 0;
        string[] lines = Regex.Split(level, "\n");
        string[] linesGround = Regex.Split(grounds, "\n");


        // When a next level is given, only its spawn is read. Its direction follows the same
        // border rule as createMap, and if it has several spawn characters the last one scanned
        // wins. Example: a three-line next level of width 10 with a spawn on its first text line
        // at column 4 has row 2, so the start is SD.
        if (levelNext != null)
        {
            nextLevelExists = true;
            string[] lineNextLevel = Regex.Split(levelNext, "\n");//lines of character of grid for map
            this.levelTransitionNextLevelWidth = lineNextLevel[0].Length;
            this.levelTransitionNextLevelHeight = lineNextLevel.Length;
            int nextRow = levelTransitionNextLevelHeight - 1;
            foreach (string nextLevelLine in lineNextLevel)//nextLevelLine = one line of character
            {
                int nextColumn = 0;
                foreach (char c in nextLevelLine.ToCharArray())
                {
                    if (c == SU || c == SD || c == SR || c == SL)
                    {
                        levelTransitionPositionNextStartLine = nextRow;
                        levelTransitionPositionNextStartColumn = nextColumn;
                        if (nextColumn == 0)
                        {
                            levelTransitionPositionNextStart = SR;
                        }
                        else if (nextColumn == levelTransitionNextLevelWidth - 1)
                        {
                            levelTransitionPositionNextStart = SL;
                        }
                        else if (nextRow == 0)
                        {
                            levelTransitionPositionNextStart = SU;
                        }
                        else
                        {
                            levelTransitionPositionNextStart = SD;
                        }
                    }
                    // Columns and rows advance for every character, so the start cell uses the
                    // same bottom-up numbering as the current level.
                    nextColumn++;
                }
                nextRow--;
            }
        }
        else
        {
            nextLevelExists = false;
        }

        mapType = new char[lines.Length, lines[0].Length];
        mapType2 = new char[lines.Length, lines[0].Length + 1];
        mapType3 = new char[lines.Length, lines[0].Length];

        width = lines[0].Length;
        height = lines.Length;

        int row = height - 1;
        foreach (string line in lines)//line = one line of character
        {
            int column = 0;
            foreach (char c in line.ToCharArray())
            {
                mapType[row, column] = c;
                column++;
                // goals counts every 'G' in the level text.
                if (c == G)
                {
                    goals++;
                }
            }
            row--;
        }

        row = height - 1;
        foreach (string lineGrounds in linesGround)
        {
            int column = 0;
            foreach (char c in lineGrounds.ToCharArray())
            {
                // mapType3 uses the same bottom-up row numbering as mapType, so both grids
                // describe the same cell at [row, column]. The ground text must not have more
                // lines, or longer lines, than the level.
                mapType3[row, column] = c;
                column++;
            }
            row--;
        }
    }

    // Use this for initialization
    void Start()
    {
        // Registers this as the shared instance unless one is already set.
        if (_instance == null)
        {
            _instance = this;
        }
    }

    void Update()
    {
        // Also fills instance while it is still null.
        if (_instance == null)
        {
            _instance = this;
        }

        float rdt = Time.deltaTime;

        // Frames longer than 0.2 s are dropped entirely, so the ball doesn't move at all in that
        // frame.
        if (rdt > 0.2f)
        {
            return;
        }

        float dt = rdt;

        float updateTime = 0f;

        collisionFound = false;
        // Splits the frame into steps of at most stepDT. Example: dt = 0.034 gives steps of 0.01,
        // 0.01, 0.01 and 0.004. Any guard below returns from Update, ending the remaining steps of
        // the frame and not just the current one.
        while (dt > 0)
        {
            float updateStep;
            if (dt >= stepDT)
            {
                dt -= stepDT;
                updateStep = stepDT;
            }
            else
            {
                updateStep = dt;
                dt = 0;
            }

            updateTime += updateStep;

            if (ball == null)
                return;

            if (GameManager.instance.paused)
            {
                return;
            }

            if (!GameManager.alive)
                return;

            if (GameManager.instance.lockkWaitCamera)
                return;

            if (Tuto.instance != null)
                if (Tuto.instance.tutoIsLocking)
                    return;

            // The ball moves before collisions are checked, so each check sees its new position.
            ball.GetComponent<Ball>().update(updateStep);
            if (!collisionFound)
            {

                checkCollision(updateStep);
            }


            // An auto flip the ball has left is toggled after the step; the flag is cleared first
            // so the flip toggles once.
            if (ball.GetComponent<Ball>().autoFlipWaitForLeave == true)
            {
                ball.GetComponent<Ball>().autoFlipWaitForLeave = false;
                ball.GetComponent<Ball>().autoFlipObject.GetComponent<FlipObject>().switchState();
            }
        }
    }

    /// <summary>
    /// Finds at most one collision per step, calling Ball.hit on the first match and returning. The
    /// order is: end-level flip (0.2 units), old camera box (1 unit), end-pack teleport (0.2), the
    /// end-pack flip, then the cell objects, and last a separate wall pass at 0.9 units.
    /// </summary>
    public void checkCollision(float step)
    {
        if (!GameManager.instance.withinHomePlayer)
        {
            // Outside the home screen flipEndLevel must already be set by placeFlipEndLevel, or
            // this line throws.
            Vector3 v = flipEndLevel.transform.position - ball.transform.position;
            float d = v.magnitude;
            if (d <= 0.2)
            {
                ball.GetComponent<Ball>().hit(flipEndLevel, d);
                return;
            }

            if (boxCameraNextLevelOld != null)
            {
                Vector3 v3 = boxCameraNextLevelOld.transform.position - ball.transform.position;
                float d3 = v3.magnitude;
                if (d3 <= 1)
                {
                    ball.GetComponent<Ball>().hit(boxCameraNextLevelOld, d3);
                    return;
                }
            }

            if (teleportEndPack != null)
            {
                Vector3 v4 = teleportEndPack.transform.position - ball.transform.position;
                float d4 = v4.magnitude;
                if (d4 <= 0.2)
                {
                    ball.GetComponent<Ball>().hit(teleportEndPack, d4);
                    return;

                }

            }
        }

        if (goToEndPack && !GameManager.instance.withinHomePlayer)
        {
            Vector3 vv = flipEndPack.transform.position - ball.transform.position;
            float dd = vv.magnitude;
            // The touch test is the sum of both half scales: with lossy scales of 1 and 0.35, the
            // ball hits within 0.675 units.
            if (dd <= flipEndPack.transform.lossyScale.x / 2 + ball.transform.lossyScale.x / 2)
            {
                ball.GetComponent<Ball>().hit(flipEndPack, dd);
                return;
            }
        }

        for (int l = 0; l < height; l++)
        {
            for (int c = 0; c < width; c++)
            {
                GameObject g = map[l, c];
                if (g == null) continue;
                Vector3 v2 = g.transform.position - ball.transform.position;
                float d2 = v2.magnitude;
                // Objects more than 1 unit away are skipped before any type test.
                if (d2 > 1) { continue; }

                Vector3 v = g.transform.position - ball.transform.position;
                float d = v.magnitude;
                // Arrows stop the ball from the sides early, within 0.5 units, for any heading
                // except the arrow's own; a ball heading the arrow's way is hit only within 0.1
                // units. Example for a left arrow: heading SL hits at 0.1, while heading SR, SU or
                // SD hits at 0.5.
                if (g.GetComponent<FlipObject>().isOneDirection())
                {
                    if (g.GetComponent<FlipObject>().typeEnum == LevelEditor.MapChar.NEW_DIRECTIONAL_LEFT)
                    {
                        if (d <= 0.5)
                        {
                            if (ball.GetComponent<Ball>().direction == SU || ball.GetComponent<Ball>().direction == SD || ball.GetComponent<Ball>().direction == SR)
                            {
                                ball.GetComponent<Ball>().hit(g, d);
                                return;
                            }

                        }
                        if (d <= 0.1)
                        {
                            if (ball.GetComponent<Ball>().direction == SL)
                            {
                                ball.GetComponent<Ball>().hit(g, d);
                                return;
                            }
                        }
                    }

                    if (g.GetComponent<FlipObject>().typeEnum == LevelEditor.MapChar.NEW_DIRECTIONAL_RIGHT)
                    {
                        if (d <= 0.5)
                        {
                            if (ball.GetComponent<Ball>().direction == SU || ball.GetComponent<Ball>().direction == SD || ball.GetComponent<Ball>().direction == SL)
                            {
                                ball.GetComponent<Ball>().hit(g, d);
                                return;
                            }

                        }
                        if (d <= 0.1)
                        {
                            if (ball.GetComponent<Ball>().direction == SR)
                            {
                                ball.GetComponent<Ball>().hit(g, d);
                                return;

                            }
                        }
                    }

                    if (g.GetComponent<FlipObject>().typeEnum == LevelEditor.MapChar.NEW_DIRECTIONAL_UP)
                    {
                        if (d <= 0.5)
                        {
                            if (ball.GetComponent<Ball>().direction == SR || ball.GetComponent<Ball>().direction == SD || ball.GetComponent<Ball>().direction == SL)
                            {
                                ball.GetComponent<Ball>().hit(g, d);
                                return;
                            }

                        }
                        if (d <= 0.1)
                        {
                            if (ball.GetComponent<Ball>().direction == SU)
                            {
                                ball.GetComponent<Ball>().hit(g, d);
                                return;

                            }
                        }
                    }

                    if (g.GetComponent<FlipObject>().typeEnum == LevelEditor.MapChar.NEW_DIRECTIONAL_DOWN)
                    {
                        if (d <= 0.5)
                        {
                            if (ball.GetComponent<Ball>().direction == SR || ball.GetComponent<Ball>().direction == SU || ball.GetComponent<Ball>().direction == SL)
                            {
                                ball.GetComponent<Ball>().hit(g, d);
                                return;
                            }

                        }
                        if (d <= 0.1)
                        {
                            if (ball.GetComponent<Ball>().direction == SD)
                            {
                                ball.GetComponent<Ball>().hit(g, d);
                                return;
                            }
                        }
                    }

                }
                else if (g.GetComponent<FlipObject>().distanceToCenter != 0 && !g.GetComponent<FlipObject>().isSpawn() && !g.GetComponent<FlipObject>().isDoor())
                {
                    // Objects with their own nonzero distanceToCenter, other than spawns and
                    // doors, hit within that distance, and walls pass true as the third argument.
                    if (d <= g.GetComponent<FlipObject>().distanceToCenter)
                    {

                        ball.GetComponent<Ball>().hit(g, d, g.GetComponent<FlipObject>().typeEnum == LevelEditor.MapChar.WALL);
                        return;

                    }
                }
                else if (g.GetComponent<FlipObject>().isSpawn() || g.GetComponent<FlipObject>().isDoor())
                {
                    // Spawns and doors hit within distanceToCenter, and a door whose button is not
                    // yet active also hits within distanceToCenterDoorClosed. When hit reports
                    // true on a spawn, the ball stops being alive and the camera stops following.
                    if (d <= g.GetComponent<FlipObject>().distanceToCenter || (g.GetComponent<FlipObject>().type == 'W' && Ball.buttonYellowActivated == false && d <= g.GetComponent<FlipObject>().distanceToCenterDoorClosed) || (g.GetComponent<FlipObject>().type == 'Y' && Ball.buttonBlueActivated == false && d <= g.GetComponent<FlipObject>().distanceToCenterDoorClosed) || (g.GetComponent<FlipObject>().type == 'X' && Ball.buttonRedActivated == false && d <= g.GetComponent<FlipObject>().distanceToCenterDoorClosed))
                    {
                        bool cc = ball.GetComponent<Ball>().hit(g, d);
                        if (cc && g.GetComponent<FlipObject>().isSpawn())
                        {
                            GameManager.alive = false;
                            GameManager.instance.cameraFollow = false;
                        }
                        return;



                    }
                }
                else
                {
                    // Everything else hits when the centres are within the sum of the half scales;
                    // a true result from hit ends the run, as it does for a spawn.
                    if (d <= g.transform.lossyScale.x / 2 + ball.transform.lossyScale.x / 2)
                    {
                        bool cc = ball.GetComponent<Ball>().hit(g, d);
                        if (cc)
                        {
                            GameManager.alive = false;
                            GameManager.instance.cameraFollow = false;
                        }
                        return;
                    }
                }
            }
        }


        // Second pass for walls only, within 0.9 units, skipped while Ball.qwIn is true; it is
        // reached only when the first pass found nothing.
        for (int l = 0; l < height; l++)
        {
            for (int c = 0; c < width; c++)
            {
                GameObject g = map[l, c];
                if (g == null) continue;
                Vector3 v = g.transform.position - ball.transform.position;
                float d = v.magnitude;
                if (g.GetComponent<FlipObject>().isWall() && d <= 0.9 && !ball.GetComponent<Ball>().qwIn)
                {
                    ball.GetComponent<Ball>().hit(g, d);
                    return;
                }
            }
        }
        // Leaves collisionFound false, so Update keeps calling this on every step of the frame.
        collisionFound = false;
    }
}
