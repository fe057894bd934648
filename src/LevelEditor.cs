/*
 * Edit-mode Unity component for building a level in the scene. It snaps placed pieces to integer
 * grid cells and saves the layout as text files. Each editor Update sets a fixed rotation on every
 * piece according to its type. It then snaps the children of "Objects" to the grid, records their
 * column and line, and acts on any inspector toggle that is set. Saving goes through
 * sceneToMapArray, which fills three char grids (pieces, walls on a lattice one larger each way,
 * ground), and then saveToAFile, which writes those grids and the dimensions to four files.
 * convertFromEnum and convertToEnum map piece types to the single characters used in those files.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;





/// <summary>
/// ExecuteInEditMode makes Unity run Start and Update in the editor, and that is what lets the
/// toggle fields below act outside Play mode.
/// </summary>
[ExecuteInEditMode]
public class LevelEditor : MonoBehaviour {
	public static bool useThisLevelSTATIC = false;

	private static LevelEditor _instance;

	/// <summary>
	/// Static accessor for the editor. Start and Update assign it only while it is null, so the
	/// first LevelEditor to run claims it; the public setter can replace it.
	/// </summary>
	public static LevelEditor instance  { 
			get {
			return _instance;}
			set{_instance = value;}
		}
	public bool useThisLevel = false;
	/// <summary>
	/// These booleans work as inspector buttons: Update performs the matching action on the next
	/// editor frame, then sets the flag back to false so the action runs once.
	/// </summary>
	public bool saveToFile;
	public bool loadFile;
	public bool resetGround;
	public bool resetAll;
	/// <summary>
	/// Suffix appended to every file name written by saveToAFile; 3 gives test3.txt, testWall3.txt,
	/// testDatas3.txt and testGround3.txt.
	/// </summary>
	public int fileNumber;
	public bool dragMode = false;

	//Parametres du niveau a creer ou modifier
	public int width;
	/// <summary>
	/// Grid size in cells. It sizes the three char arrays, the rows and columns written to file,
	/// and the tiles made by putGround.
	/// </summary>
	public int height;

	public MapChar m;
	public GameObject instanceGroundIn;
	public GameObject instanceGroundOut;
	public GameObject instanceBarrier;
	/// <summary>
	/// Container whose children are rotated, cleared, saved and given new ground tiles.
	/// positionWithDragMode instead walks the object found by the name "Objects".
	/// </summary>
	public Transform parent;
	/// <summary>
	/// Non-wall pieces, indexed [line, column], height by width, '.' where empty.
	/// </summary>
	public char[,] mapType;
	/// <summary>
	/// Walls are snapped to half-cell positions, so their column and line run from 0 to width and 0
	/// to height; this array is therefore one larger in each dimension.
	/// </summary>
	public char[,] mapType2;
	/// <summary>
	/// Ground cells, 'G' where a Ground child sits, '.' elsewhere.
	/// </summary>
	public char[,] mapType3;

	void Start()
	{
		if(_instance==null)
			_instance= this;
		Debug.Log("STARTLEVELEDITOR");
		Mapp.center = new Vector3(0f,0f,0f);
	}

	void Update(){
		// Claimed here too, so instance is non-null once any LevelEditor updates, even if Start
		// has not run.
		if(_instance==null)
			_instance= this;
		
	
			
		
		// Everything past this point is edit-time only; in Play mode the component only claims the
		// singleton.
		if (Application.isPlaying){
			return;
		}

		if (Input.GetButtonDown("Fire1"))
		{
			Vector3 mousePos = Input.mousePosition;
			Debug.Log("MOUSEPOS="+mousePos);
		}

		// Rotation runs before snapping, so the snapping pass can override the type-based rotation
		// for buttons.
		positionWithoutDragMode ();
		positionWithDragMode ();
		

		
				
		if (resetGround){
			destroyPreviousGrounds ();

			putGround ();
			resetGround = false;	
		}
		// Removes ground tiles, then every child of parent except Ball objects and Ground or
		// FlipObject children whose dontDestroy is 0. Passes repeat until one destroys nothing,
		// because removing children during the enumeration can shift ones not yet visited.
		if (resetAll){
			
			destroyPreviousGrounds ();

			int destroyedCount=1;

			while(destroyedCount>0){
				destroyedCount=0;
			foreach (Transform child in parent){
					GameObject fils = child.gameObject;
				if(fils.GetComponent<Ground>() != null && fils.GetComponent<Ground>().dontDestroy==0){continue;}
				if(fils.GetComponent<FlipObject>() != null && fils.GetComponent<FlipObject>().dontDestroy==0){continue;}
				if(fils.GetComponent<Ball>() != null ){continue;}

				GameObject.DestroyImmediate(child.gameObject,true);
					destroyedCount++;
				}
			}
			destroyedCount=0;

			resetAll = false;	
		}
		// The file names come from fileNumber, not from the string passed here. The arrays must be
		// rebuilt first so they match the current scene and size.
		if (saveToFile){
			sceneToMapArray ();
			saveToAFile(string.Empty);
			saveToFile = false;	
		}
		// No file is read here; it recentres Mapp.center and raises MapsParser.reload for code
		// that checks that flag.
		if (loadFile){
		
			Mapp.center=new Vector3(0f,0f,0f);
			MapsParser.reload=true;
			
			loadFile = false;	
		}
	}

	/// <summary>
	/// Snaps each child of "Objects" onto the grid and stores its column and line, which
	/// sceneToMapArray later uses as array indices. Non-wall FlipObjects are tested first, then
	/// walls, then Ground.
	/// </summary>
	void positionWithDragMode ()
	{
		foreach (Transform child in GameObject.Find("Objects").transform) 
		{
			if(child.gameObject.GetComponent<FlipObject>() != null && child.gameObject.GetComponent<FlipObject>().isWall()==false){

				Vector3 snapped = child.localPosition;
				snapped.x = Mathf.Round(snapped.x);
				snapped.y = Mathf.Round(snapped.y);
				snapped.z = 0;
				child.localPosition = snapped + Mapp.center;

				child.gameObject.GetComponent<FlipObject>().column = (int) snapped.x;
				child.gameObject.GetComponent<FlipObject>().line = (int) snapped.y;
				// Level keys are moved 0.3 toward negative z. Buttons are moved 0.25 toward
				// positive z and flipped 180 degrees about x.
				if(child.gameObject.GetComponent<FlipObject>().typeEnum==LevelEditor.MapChar.LEVELKEY){
					child.localPosition = child.localPosition + new Vector3(0,0,-0.3f);
				}
				if(child.gameObject.GetComponent<FlipObject>().isButton()){
					child.localPosition = child.localPosition + new Vector3(0,0,0.25f);
					child.localRotation = Quaternion.Euler (180, 0, 0);
				}
		

		}

			else if(child.gameObject.GetComponent<FlipObject>() != null && child.gameObject.GetComponent<FlipObject>().isWall()==true){
				// Walls snap to half-integer positions: x = 2.3 becomes 2.8, rounds to 3, is
				// stored as column 3 and is placed at 2.5, between cells 2 and 3. A wall at the
				// far edge therefore gets column = width.
				Vector3 snapped = child.localPosition + new Vector3(0.5f,0.5f,0f);
				snapped.x = Mathf.Round(snapped.x);
				snapped.y = Mathf.Round(snapped.y);
				snapped.z = 0;
				child.localPosition = snapped + Mapp.center-new Vector3(0.5f,0.5f,0f);
				// Only full straight walls are rescaled: 1.1 along x, 0.1 thick, and
				// Mapp.HEIGHT_WALL deep. Corners and small walls keep their scale.
				if (child.gameObject.GetComponent<FlipObject>().isCorner()== false &&
				    child.gameObject.GetComponent<FlipObject>().typeEnum != MapChar.WALLSMALLHORIZONTAL &&
				    child.gameObject.GetComponent<FlipObject>().typeEnum != MapChar.WALLSMALLVERTICAL)
				{child.localScale = new Vector3(1.1f, 0.1f, Mapp.HEIGHT_WALL);}
				child.gameObject.GetComponent<FlipObject>().column = (int) snapped.x;
				child.gameObject.GetComponent<FlipObject>().line = (int) snapped.y;
			}
			else if(child.gameObject.GetComponent<Ground>() != null){
				// Ground tiles snap like pieces but sit at z 0.5, while pieces sit at z 0.
				Vector3 snapped = child.localPosition;
				snapped.x = Mathf.Round(snapped.x);
				snapped.y = Mathf.Round(snapped.y);
				snapped.z = 0.5f;
				child.localPosition = snapped + Mapp.center ;

				child.gameObject.GetComponent<Ground>().column = (int) snapped.x;
				child.gameObject.GetComponent<Ground>().line = (int) snapped.y;

			}
			//Holes
			else if(child.gameObject.GetComponent<FlipObject>() != null && child.gameObject.GetComponent<FlipObject>().typeEnum==MapChar.HOLE){
				Vector3 snapped = child.localPosition;
				
				snapped.x = Mathf.Round(snapped.x);
				snapped.y = Mathf.Round(snapped.y);
				snapped.z = 0;
				child.localPosition = snapped + Mapp.center ;
				child.gameObject.GetComponent<Ground>().column = (int) snapped.x;
				child.gameObject.GetComponent<Ground>().line = (int) snapped.y;
				child.localRotation = Quaternion.Euler (new Vector3(0,180,0));
				child.localScale = new Vector3(0.5f, 0.5f, 0.1f);
				
					
			}
		}
	}
	
	/// <summary>
	/// Rewrites the rotation of every typed child of parent on each editor frame, so a hand-set
	/// rotation does not persist. The two flip types set world rotation; the others set local
	/// rotation. Types with no case keep their rotation.
	/// </summary>
	void positionWithoutDragMode ()
	{
		for (int i = 0; i < parent.GetChildCount(); i++)  
		{
			GameObject child = parent.GetChild(i).gameObject;
			
				if (child != null && child.GetComponent<FlipObject>() != null)
				{
					switch(child.GetComponent<FlipObject>().typeEnum)
					{
					case MapChar.FLIPLEFT : child.transform.rotation = Quaternion.Euler (new Vector3(-45, 90 ,0)); break;
					case MapChar.FLIPRIGHT : child.transform.rotation = Quaternion.Euler (new Vector3(45, 90 ,0)); break;
					case MapChar.WALLVERTICAL : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,90)); break;
					case MapChar.WALLHORIZONTAL : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,0)); break;
					case MapChar.CORNERUPRIGHT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,0)); break;
					case MapChar.CORNERUPLEFT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,90)); break;
					case MapChar.CORNERDOWNLEFT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,180)); break;
					case MapChar.CORNERDOWNRIGHT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,270)); break;
					case MapChar.WALLSMALLVERTICAL : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,90)); break;
					case MapChar.WALLSMALLHORIZONTAL : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,0)); break;
					case MapChar.QUARTERWALLUPRIGHT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,0)); break;
					case MapChar.QUARTERWALLUPLEFT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,90)); break;
					case MapChar.QUARTERWALLDOWNRIGHT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,270)); break;
					case MapChar.QUARTERWALLDOWNLEFT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0 ,180)); break;
					case MapChar.FLIPTWOPOSDOWN : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 90 ,0)); break;
					case MapChar.FLIPTWOPOSUP : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 90 ,0)); break;
					case MapChar.FLIPTWOPOSRIGHT : child.transform.localRotation = Quaternion.Euler (new Vector3(90, 90 ,0)); break;
					case MapChar.FLIPTWOPOSLEFT : child.transform.localRotation = Quaternion.Euler (new Vector3(90, 90 ,0)); break;
					case MapChar.HOLE : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 180 ,0)); break;
					
					case MapChar.PIPELEFTRIGHT : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0,0)); break;
					case MapChar.PIPEUPDOWN : child.transform.localRotation = Quaternion.Euler (new Vector3(0, 0, 90)); break;
					
					}
					// Children with a legacy ParticleEmitter emit once on every editor frame.
					if (child.GetComponent<ParticleEmitter>() != null)
					{
						child.GetComponent<ParticleEmitter>().Emit();
					}
				}
		}

	}

	/// <summary>
	/// Builds the three arrays fresh, fills every cell with '.', then writes each child's character
	/// at [line, column]. When two children share a cell, the later one overwrites the earlier. A
	/// line or column outside the array bounds throws IndexOutOfRangeException.
	/// </summary>
	void sceneToMapArray()
	{
		mapType = new char[height,width];
		mapType2 = new char[height+1,width+1];
		mapType3 = new char[height,width];
		
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				mapType[j,i]= '.';
			}
		}
		for (int i = 0; i < width+1; i++)
		{
			for (int j = 0; j < height+1; j++)
			{
				mapType2[j,i]= '.';
			}
		}
		for (int i = 0; i < width; i++)
		{
			for (int j = 0; j < height; j++)
			{
				mapType3[j,i]= '.';
			}
		}
		for(int i= 0; i<parent.GetChildCount();++i){
			GameObject child = parent.GetChild(i).gameObject;

			if (child==null){continue;}
			// Children with a FlipObject go only to mapType or mapType2, according to isWall, even
			// if they also have a Ground. Children with neither component are skipped.
			if (child.GetComponent<FlipObject>()!=null)
			{
				if(child.GetComponent<FlipObject>().isWall()==false){
					Debug.Log("flipobject ="+child.GetComponent<FlipObject>().typeEnum+ " line="+child.GetComponent<FlipObject>().line +" column=" +child.GetComponent<FlipObject>().column);
					mapType[child.GetComponent<FlipObject>().line,child.GetComponent<FlipObject>().column]=convertFromEnum(child.GetComponent<FlipObject>().typeEnum);

				}
				if (child.GetComponent<FlipObject>().isWall()==true)
				{
					
					mapType2[child.GetComponent<FlipObject>().line,child.GetComponent<FlipObject>().column]=convertFromEnum(child.GetComponent<FlipObject>().typeEnum);
					
				}
				
			}
			else if ( child.GetComponent<Ground>()!=null)
			{
				// 'G' here means ground; it is written to a separate file from mapType, where 'G'
				// means GOAL.
				mapType3[child.GetComponent<Ground>().line,child.GetComponent<Ground>().column]= 'G';
			}
		}
	}
	
	/// <summary>
	/// Types with no case fall to '.' and are saved as empty. These include the sliding flips,
	/// small walls, two-position flips, CHANGELEVEL and the NEW_TUBE types.
	/// </summary>
	public static char convertFromEnum(LevelEditor.MapChar en)
	{
		switch(en)
		{
		case MapChar.WALL : return '$';
		case MapChar.FLIPLEFT : return '\\';
		case MapChar.FLIPRIGHT: return '/';
		case MapChar.GOAL : return 'G';
		case MapChar.STARTRIGHT : return '>';
		case MapChar.STARTLEFT: return '<';
		case MapChar.STARTUP : return '^';
		case MapChar.STARTDOWN : return 'v';
		case MapChar.ENNEMY : return 'E';
		case MapChar.TELEPORT: return 'T';
		case MapChar.FINISH : return 'F';
		case MapChar.EMPTY: return '.';
		case MapChar.WALLVERTICAL : return '|';
		case MapChar.WALLHORIZONTAL: return '-';
		case MapChar.CORNERUPRIGHT : return '1';
		case MapChar.CORNERDOWNRIGHT : return '2';
		case MapChar.CORNERUPLEFT: return '3';
		case MapChar.CORNERDOWNLEFT: return '4';
		case MapChar.QUARTERWALLDOWNRIGHT : return 'o';
		case MapChar.QUARTERWALLDOWNLEFT : return 'p';
		case MapChar.QUARTERWALLUPLEFT: return 'i';
		case MapChar.QUARTERWALLUPRIGHT: return 'u';
		case MapChar.BUTTONRED : return 'x';
		case MapChar.BUTTONBLUE : return 'y';
		case MapChar.BUTTONHOLE: return 'z';
		case MapChar.BUTTONYELLOW: return 'w';
		case MapChar.HOLE : return 'H';
		case MapChar.DOORRED : return 'X';
		case MapChar.DOORBLUE : return 'Y';
		case MapChar.DOORYELLOW: return 'W';
		case MapChar.LEVELKEY: return 'K';
			case MapChar.PIPELEFTRIGHT : return 'A';
		case MapChar.PIPEUPDOWN : return 'a';
				case MapChar.BOXMOVECAMERATOCENTER : return 'M';
		case MapChar.NEW_AUTOMOVEFLIP_RIGHT : return 'e';
		case MapChar.NEW_AUTOMOVEFLIP_LEFT: return 'b';
		case MapChar.NEW_DIRECTIONAL_UP: return 'U';
		case MapChar.NEW_DIRECTIONAL_DOWN: return 'D';
		case MapChar.NEW_DIRECTIONAL_LEFT: return 'L';
		case MapChar.NEW_DIRECTIONAL_RIGHT: return 'R';

		default: return '.';
		}
		
	}


	/// <summary>
	/// Save character to piece, the inverse of convertFromEnum. Any unknown character loads as
	/// EMPTY.
	/// </summary>
	public static MapChar convertToEnum(char en)
	{
		// Case-sensitive: 'x' is BUTTONRED but 'X' is DOORRED, and '\\' is one backslash. Types
		// that convertFromEnum writes as '.' come back as EMPTY.
		switch(en)
		{
		case '$' : return MapChar.WALL;
		case '\\' : return MapChar.FLIPLEFT;
		case '/': return MapChar.FLIPRIGHT;
		case 'G' : return MapChar.GOAL;
		case '>' : return MapChar.STARTRIGHT;
		case '<': return MapChar.STARTLEFT;
		case '^' : return MapChar.STARTUP;
		case 'v' : return MapChar.STARTDOWN;
		case 'E' : return MapChar.ENNEMY;
		case 'T': return MapChar.TELEPORT;
		case 'F' : return MapChar.FINISH;
		case '.': return MapChar.EMPTY;
		case '|' : return MapChar.WALLVERTICAL;
		case '-': return MapChar.WALLHORIZONTAL;
		case '1' : return MapChar.CORNERUPRIGHT;
		case '2' : return MapChar.CORNERDOWNRIGHT;
		case '3': return MapChar.CORNERUPLEFT;
		case '4': return MapChar.CORNERDOWNLEFT;
		case 'o' : return MapChar.QUARTERWALLDOWNRIGHT;
		case 'p' : return MapChar.QUARTERWALLDOWNLEFT;
		case 'i': return MapChar.QUARTERWALLUPLEFT;
		case 'u': return MapChar.QUARTERWALLUPRIGHT;
		case 'x' : return MapChar.BUTTONRED;
		case 'y' : return MapChar.BUTTONBLUE;
		case 'z': return MapChar.BUTTONHOLE;
		case 'w': return MapChar.BUTTONYELLOW;
		case 'H' : return MapChar.HOLE;
		case 'X' : return MapChar.DOORRED;
		case 'Y' : return MapChar.DOORBLUE;
		case 'W': return MapChar.DOORYELLOW;
		case 'K': return MapChar.LEVELKEY;
		case 'A' : return MapChar.PIPELEFTRIGHT;
		case 'a' : return MapChar.PIPEUPDOWN;
		case 'M' : return MapChar.BOXMOVECAMERATOCENTER;
		case 'e' : return MapChar.NEW_AUTOMOVEFLIP_RIGHT;
		case 'b': return MapChar.NEW_AUTOMOVEFLIP_LEFT;
		case 'U': return MapChar.NEW_DIRECTIONAL_UP;
		case 'D': return MapChar.NEW_DIRECTIONAL_DOWN;
		case 'L': return MapChar.NEW_DIRECTIONAL_LEFT;
		case 'R': return MapChar.NEW_DIRECTIONAL_RIGHT;
		default: return MapChar.EMPTY;
		}
		
	}
	/// <summary>
	/// Deletes the children of parent tagged "GROUND", repeating passes until a pass removes none,
	/// because destroying during the enumeration can skip siblings.
	/// </summary>
	void destroyPreviousGrounds ()
	{

		int destroyedCount=1;
		while (destroyedCount !=0){
			destroyedCount=0;
			foreach (Transform child in parent)
			{
				if(child.gameObject.tag.Equals("GROUND"))
				{
					GameObject.DestroyImmediate(child.gameObject,true);
					destroyedCount++;
				}
				
			}
		}
	}
	void putGround()
	{
		Mapp.grounds= new List<GameObject>();
		int distanceEdit=0;
		for (int i = 0-distanceEdit; i < height+distanceEdit; i++)
		{	
			for (int j = 0-distanceEdit; j < width+distanceEdit; j++)
			{
				bool isInL=false;

				isInL=true;

				GameObject tempObject;
				if(isInL == true) {tempObject = (GameObject)GameObject.Instantiate(instanceGroundIn);}
				else {tempObject = (GameObject)GameObject.Instantiate(instanceGroundOut);}
				
				tempObject.transform.parent = parent;
				tempObject.transform.localPosition =new Vector3(j*Mapp.DIST,i*Mapp.DIST, 0.25f) + Mapp.center;
				tempObject.transform.localRotation= Quaternion.Euler (new Vector3(0,180,0));
				tempObject.transform.localScale =new Vector3(0.5f,0.5f,0.1f);
				tempObject.GetComponent<Ground>().line=i;
				tempObject.GetComponent<Ground>().column=j;
				Mapp.grounds.Add(tempObject);
				

			}
		}
	}
	
	/// <summary>
	/// Set by OnApplicationQuit and read in OnDestroy to tell quitting apart from other
	/// destruction.
	/// </summary>
	bool isQuitting = false;
	void OnApplicationQuit() {
		isQuitting = true;
		Debug.Log("LevelEditor instance Destroyed !!");
	}
	
	void OnDestroy() {
		if (!isQuitting)
		{
			
		}
	}

	public void saveToAFile(string filename)
	{
		
		string s=string.Empty;
		for (int i = height-1; i >= 0; i--)
		{
			for (int j = 0; j < width; j++){
				s+=mapType[i,j];
			}
			s+='\n';
		}
		
		File.WriteAllText("Assets\\Resources\\test"+fileNumber+".txt",s);
		
		
		s=string.Empty;
		for (int i = height; i >= 0; i--)
		{
			for (int j = 0; j < width+1; j++){
				s+=mapType2[i,j];
			}
			s+='\n';
		}
		
		File.WriteAllText("Assets\\Resources\\testWall"+fileNumber+ ".txt",s);
		
		
		s=string.Empty;
		s+=width.ToString();
		s+='\n';
		s+=height.ToString();
		
		File.WriteAllText("Assets\\Resources\\testDatas"+fileNumber+ ".txt",s);

		s=string.Empty;
		for (int i = height-1; i >= 0; i--)
		{
			for (int j = 0; j < width; j++){
				s+=mapType3[i,j];
			}
			
			s+='\n';
		}
		
		File.WriteAllText("Assets\\Resources\\testGround"+fileNumber+ ".txt",s);

		
	}
	
	/// <summary>
	/// Piece types stored in FlipObject.typeEnum; they select the rotation, the snapping offset and
	/// the saved character.
	/// </summary>
	public enum MapChar
	{	
		WALL,
		FLIPLEFT,
		FLIPRIGHT,
		GOAL,
		STARTRIGHT,
		STARTLEFT,
		STARTUP,
		STARTDOWN,
		ENNEMY,
		TELEPORT,
		FINISH,
		EMPTY,
		WALLVERTICAL,
		WALLHORIZONTAL,
		CORNERUPRIGHT,
		CORNERDOWNRIGHT,
		CORNERUPLEFT,
		CORNERDOWNLEFT,
		LEVELKEY,
		BUTTONRED,
		BUTTONBLUE,
		BUTTONHOLE,
		BUTTONYELLOW,
		DOORRED,
		DOORBLUE,
		DOORYELLOW,
		HOLE,
		SLIDINGFLIPRIGHT,
		SLIDINGFLIPLEFT,
		SLIDINGFLIPUP,
		SLIDINGFLIPDOWN,
		WALLSMALLVERTICAL,
		WALLSMALLHORIZONTAL,
		QUARTERWALLUPLEFT,
		QUARTERWALLUPRIGHT,
		QUARTERWALLDOWNRIGHT,
		QUARTERWALLDOWNLEFT,
		FLIPTWOPOSUP,
		FLIPTWOPOSDOWN,
		FLIPTWOPOSLEFT,
		FLIPTWOPOSRIGHT,
		PIPELEFTRIGHT,
		PIPEUPDOWN,
		CHANGELEVEL,
		BOXMOVECAMERATOCENTER,
		NEW_AUTOMOVEFLIP_RIGHT,
		NEW_AUTOMOVEFLIP_LEFT,
		NEW_DIRECTIONAL_UP,
		NEW_DIRECTIONAL_DOWN,
		NEW_DIRECTIONAL_LEFT,
		NEW_DIRECTIONAL_RIGHT,
		NEW_TUBE_UP,
		NEW_TUBE_RIGHT
	}
}
