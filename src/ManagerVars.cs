/*
 * Keeps the game's progress and settings in static fields backed by PlayerPrefs: current and
 * highest world and level, launch and achievement counters, the first-use flag, a level-of-detail
 * cap, per-level scores and goal bit masks, and gem totals. One MonoBehaviour instance survives
 * scene loads. Awake counts launches, Start loads the saved values, and Update applies a deferred
 * detail drop. After a level, checkNewHighScore adds gems for the score gain, stores score and
 * goals, and raises the highest world and level. checkPackUnlock then unlocks a pack once the
 * previous pack's level 23 is reached and enough gems are held.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Security.Cryptography;

public class ManagerVars : MonoBehaviour {
	/// <summary>
	/// Start replaces world with the saved last-played world.
	/// </summary>
	public static int world = 8;
	public static int level = 18;
	public static int nbWorld = 10;
	/// <summary>
	/// Highest completed world and level; maxLevel defaults to -1, so with nothing done isDoable
	/// accepts level 0 (-1 + 1).
	/// </summary>
	public static int maxWorld;
	public static int maxLevel;
	public static int score;
	public static bool firstUse = true;
	public static string sceneToLoad;
	public static int LODMax = 5;

	public static bool fromMenu;
	public static bool firstTimeHome = true;
	public static bool menuFromGame;
	public static int numberOfGoodJob;
	public static int numberOfLaunch;
	public static int numberOfShowAchievements;
	/// <summary>
	/// Set to 4 by Start when the saved cap is 4 or lower, so Update runs LOD4 once on the next
	/// frame and resets it to -1.
	/// </summary>
	public static int toLODMax = -1;

	public static ManagerVars instance {
		get { return _instance; }
	}

	private static ManagerVars _instance;

	public static void decreaseLOD() {
		LODMax = 4;
		PlayerPrefs.SetInt ("LODMax", LODMax);
		LOD4 ();
	}

	/// <summary>
	/// Turns off the noise effect on the main camera when both exist, and sets HomePlayer.once.
	/// </summary>
	public static void LOD4() {
		if (Camera.main != null && Camera.main.GetComponent<NoiseEffectRandom> () != null) {
			Camera.main.GetComponent<NoiseEffectRandom> ().disable ();
		}

		HomePlayer.once = true;
	}
	public static bool DEBUG = false;

	void Awake() {
		
		Application.targetFrameRate = 30;
		// A second instance destroys itself and its GameObject and returns before the launch
		// count, so each launch is counted once.
		if (_instance != null && _instance != this )
		{
			Destroy(this);
			Destroy(this.gameObject);
			return;
		} else {
			_instance = this;
		}

		DontDestroyOnLoad (this);

		numberOfLaunch = PlayerPrefs.GetInt ("numberOfLaunch", 0);
		// The counter wraps to 0 after 50000 instead of growing without bound.
		if (numberOfLaunch < 50000) {
			numberOfLaunch = numberOfLaunch + 1;
		} else {
			numberOfLaunch = 0;
		}
		PlayerPrefs.SetInt ("numberOfLaunch", numberOfLaunch);

		// On launches 3, 10, 17 and so on, the saved cap goes back to 5, so Start, which runs
		// after Awake, loads full detail again.
		if (numberOfLaunch % 7 == 3) {
			PlayerPrefs.SetInt ("LODMax", 5);
		}
	
	}

	void Start () {

		world = PlayerPrefs.GetInt ("lastWorldPlay", 1);
		maxWorld = PlayerPrefs.GetInt ("maxWorld", 1);
		maxLevel = PlayerPrefs.GetInt ("maxLevel", -1);
		if (DEBUG){
			Debug.Log ("maxlevel="+maxLevel+" maxworld="+maxWorld+" world="+world);
		
		}
		 

		numberOfGoodJob = PlayerPrefs.GetInt ("numberOfGoodJob", 1);
		numberOfShowAchievements = PlayerPrefs.GetInt ("numberOfShowAchievements", 1);
		// Stored as 1 or 0, default 1.
		firstUse = (PlayerPrefs.GetInt ("firstUse", 1) == 1) ? true : false;
		LODMax = PlayerPrefs.GetInt ("LODMax", 5);

		if (LODMax <= 4) {
			toLODMax = 4;
		}
			

		setMaxs ();
	}

	public static void showAchievements() {
		numberOfShowAchievements++;
		PlayerPrefs.SetInt ("numberOfShowAchievements", numberOfShowAchievements);
	}

	public static int getNumberOfShowAchievements() {
		return numberOfShowAchievements;
	}

	public static void incrementNumberOfGoodJob() {
		// The count stops at 10003: a value of 10002 still increments, any higher value returns.
		if (numberOfGoodJob > 10002) {
			return;
		}

		numberOfGoodJob++;
		PlayerPrefs.SetInt ("numberOfGoodJob", numberOfGoodJob);
	}

	public static void noFirstUse() {
		firstUse = false;
		PlayerPrefs.SetInt ("firstUse", 0);
	}

	void Update () {
		if (toLODMax == 4) {
			LOD4 ();
			toLODMax = -1;
		}
	}

	public static int getScore (int pack, int level) {
		return PlayerPrefs.HasKey ("pack_" + pack + "_" + level) ? PlayerPrefs.GetInt ("pack_" + pack + "_" + level) : 0;
	}

	public static int getMaxScore (int pack, int level) {
		return PlayerPrefs.HasKey ("maxScore_pack_" + pack + "_" + level) ? PlayerPrefs.GetInt ("maxScore_pack_" + pack + "_" + level) : 0;
	}

	/// <summary>
	/// Only the score keeps the higher value; maxScore and the goal mask are overwritten on every
	/// call.
	/// </summary>
	public static void setScoreIfHigher (int pack, int level, int score, int maxScore, int goalDatas) {
		PlayerPrefs.SetInt ("pack_" + pack + "_" + level, System.Math.Max (score, getScore (pack, level)));
		PlayerPrefs.SetInt ("maxScore_pack_" + pack + "_" + level, maxScore);
		PlayerPrefs.SetInt ("maxScore_datas_" + pack + "_" + level, goalDatas);
	}

	public static void saveToCloud() {
		Debug.Log ("////save to cloud");
		ManagerCloud.instance.saveDatas ();
	}
		

	public static int getGoalDatas() {
		return getGoalDatas (world, level);
	}

	public static int getGoalDatas (int pack, int level) {
		return PlayerPrefs.HasKey ("maxScore_datas_" + pack + "_" + level) ? PlayerPrefs.GetInt ("maxScore_datas_" + pack + "_" + level) : 0;
	}

	public static bool goalAlreadyTook(int goalNumber) {
		return goalAlreadyTook (world, level, goalNumber);
	}

	private static bool preloadedAlreadyTook;
	private static int preloadedDatas;
	/// <summary>
	/// Caches the current level's goal mask so goalAlreadyTook skips PlayerPrefs; the cache stays
	/// in use, even if world or level change, until unloadAlreadyTook is called.
	/// </summary>
	public static void preloadAlreadyTook() {
		preloadedDatas = getGoalDatas (world, level);
		preloadedAlreadyTook = true;
		if (DEBUG){
			Debug.Log ("PRELOADED DATAS =" + preloadedDatas		);
		}
	}

	public static void unloadAlreadyTook() {
		preloadedAlreadyTook = false;
	}

	/// <summary>
	/// Each goal is one bit of the mask. Example: mask 5 (binary 101) and goal 1 gives 5 &gt;&gt; 1
	/// = 2, 2 % 2 = 0, so false; goals 0 and 2 give true. A mask of -1, the home player and
	/// tutorial levels all give false.
	/// </summary>
	public static bool goalAlreadyTook (int pack, int level, int goalNumber) {
		if (GameManager.instance.withinHomePlayer) {
			return false;
		}
		if (Tuto.instance.isATutoLevel()) {
			return false;
		}

		int currentDatas;
		if (preloadedAlreadyTook) {
			currentDatas = preloadedDatas;
		} else {
			currentDatas = getGoalDatas (pack, level);
		}

		if (currentDatas == -1) {
			return false;
		}
		return ((currentDatas >> goalNumber)  % 2 == 1);
	}

	public static void setScore (int pack, int level, int newScore, int maxScore, int goalDatas) {

		setScoreIfHigher (pack, level, newScore, maxScore, goalDatas);

	}

	public static void checkNewHighScore (int score, int scoreMax, int goalDatas) {

		// The gems gained are the new score minus the stored score, and this must run before
		// setScore raises it. A lower score adds nothing and takes no gems away.
		addGems (System.Math.Max (0, score - getScore (world, level)));

		if (DEBUG){
			Debug.Log ("managervars: checknewhighscore level=" + level+ "world= "+world+" goalDatas="+goalDatas);
		}
		// Tutorial levels store the new mask as given; other levels add the new goal bits to the
		// stored mask.
		setScore (world, level, score, scoreMax, Tuto.instance.isATutoLevel() ? goalDatas : getGoalDatas() + goalDatas);

        // Example: world 3, maxWorld 3, maxLevel 5, level 6 moves the maximum to world 3, level 6.
        // Entering a later world also moves it.
        if ((level > maxLevel && world == maxWorld) || world > maxWorld) {

			maxWorld = world;
			maxLevel = level;
		}
		setMaxs ();
	}

	public static void setMaxs() {
		PlayerPrefs.SetInt ("maxWorld", maxWorld);
		PlayerPrefs.SetInt ("maxLevel", maxLevel);
	}

	public static void setWorld() {
		// The last-played world is saved only when it is not beyond the highest world reached.
		if (world <= maxWorld) {
			PlayerPrefs.SetInt( "lastWorldPlay", world);
		}
		setMaxs ();
	}

	/// <summary>
	/// Levels run 0 to 23. Past 23 the level wraps to 0 of the next world, except in world nbWorld,
	/// where 24 is clamped back to 23.
	/// </summary>
	public static void setNextLevel () {
		level = level + 1;

		if (level > 23 && world != nbWorld) {
			level = 0;
			world = world + 1;
		}
		if (level == 24) {
			level = 23;
		}
		if (DEBUG){
			Debug.Log ("setnextLevel now level=" + level);
		}
	}

	/// <summary>
	/// Same test checkNewHighScore uses to raise the maximum.
	/// </summary>
	public static bool better () {
		if (world == maxWorld && level > maxLevel) {
			return true;
		} else if (world > maxWorld) {
			return true;
		}

		return false;
	}

	public static void track (string s) {
		if (PluginScript.Instance != null) {
			PluginScript.Instance.track (s);
		}
	}
		
	public static void loadNextScene () {
		MapsParser.firstMapFromMenu = true;
		if (DEBUG){
			Debug.Log ("\tManagerVars.sceneToLoad = " + sceneToLoad);
		}
		// With a door on screen, the scene load goes through its Close call; without one, the
		// scene loads at once.
		if (UIDoor.instance != null) {
			UIDoor.instance.Close (false, 0f, true, false, false);
		} else {
			loadNextSceneAfterDoor ();
		}
	}

	public static void loadNextSceneAfterDoor() {
		// Always loads the scene named "Loading"; sceneToLoad is not read here.
		Application.LoadLevel ("Loading");
		if (fromMenu) {
			Camera.main.GetComponent<DeactivateList> ().deActivateAll ();
		}
	}

	/// <summary>
	/// World 1 is always open, worlds beyond nbWorld always locked, others open only when their
	/// saved flag is 1.
	/// </summary>
	public static bool worldLocked(int world) {
		if (DEBUG){
			Debug.Log ("world locked : world" + world);
		}
		if (world == 1) {
			return false;
		}

		if (world > nbWorld) {
			return true;
		}

		if (PlayerPrefs.GetInt ("world" + world, 0) == 1) {
			return false;
		}
		if (DEBUG){
			Debug.Log ("world locked : world" + world + " locked = true");
		}
		return true;
	}

	public static void worldUnlock (int world, bool unlock=true) {
		PlayerPrefs.SetInt ("world" + world, unlock ? 1 : 0);
		if (DEBUG){
			Debug.Log ("worldunlock:" + world + " unlock=" + unlock);
		}
		if (unlock) {
			// Unlocking a world reports the previous pack as finished.
			ManagerAchievments.finishedPack (world-1);
		}
	}

	/// <summary>
	/// Pack 10 has no next pack to unlock, so its completion is saved and reported here, triggered
	/// by isInLastLevelFromPreviousPack(11).
	/// </summary>
	public static void finishedPack10() {
		PlayerPrefs.SetInt ("world" + 10, 1);
		ManagerAchievments.finishedPack (10);
	}

	public static int getOverAllGems() {
		return PlayerPrefs.GetInt ("overAllGems", 0);
	}

	public static void setOverAllGems(int gems) {
		PlayerPrefs.SetInt ("overAllGems", gems);
	}

	public static int getGems (int world) {
		return PlayerPrefs.GetInt ("gemsPack" + world, 0);
	}

	/// <summary>
	/// Adds to the overall total and to the current world's pack, then reports pack progress as a
	/// fraction capped at 1.
	/// </summary>
	public static void addGems (int gems) {
		int overallGems = PlayerPrefs.GetInt ("overAllGems", 0);
		PlayerPrefs.SetInt ("overAllGems", overallGems + gems);

		int packGems = PlayerPrefs.GetInt ("gemsPack" + world, 0);
		PlayerPrefs.SetInt ("gemsPack" + world, packGems + gems);

		ManagerAchievments.gotAllGemsInPackAndroid (world, packGems, gems);
		if (packGems + gems >= getGemsInPack (world)) {
			ManagerAchievments.gotAllGemsInPackIOS (world, 1f);
		} else {
			ManagerAchievments.gotAllGemsInPackIOS (world,  (float)(packGems + gems) / (float)getGemsInPack (world));
		}

	}

	public static void setGems (int world, int gems) {
		PlayerPrefs.SetInt ("gemsPack" + world, gems);
	}

	public static int getGemsInPack (int pack) {
		// Gem count per pack; any pack outside 1 to 10 gives -1.
		switch (pack) {
		case 1:
			return 77;//77
		case 2:
			return 35+19+53+50;//157
		case 3:
			return 53+19+50+45;//167
		case 4:
			return 53+52+50+20;//175
		case 5:
			return 53+52+50+17;//172
		case 6:
			return 53+52+50+15;//170
		case 7:
			return 53+52+50+11;//166
		case 8:
			return 53+52+50+15;//170
		case 9:
			return 53+52+50+11;//166
		case 10:
			return 53+52+50+13;//168
		}
		return -1;
	}


	/// <summary>
	/// Cumulative threshold: each earlier pack's gems times its percentage, truncated. Example for
	/// pack 3: 77 × 0.5 = 38.5, giving 38, plus 157 × 0.6 = 94.2, giving 94, needs 132 gems.
	/// </summary>
	public static int neededGemsToUnlockPack (int pack) {

		if (pack == 1) {
			return 0;
		}
			
		int result = 0;
		for (int p = 1; p < pack; p++) {
			result += (int)(getGemsInPack (p) *  percentPerPack(p));
		}
		return result;
	}

	private static float percentPerPack (int pack) {

		switch (pack) {
		case 1:
			return 0.5f;
		case 2:
			return 0.6f;
		case 3:
			return 0.7f;
		case 4:
			return 0.7f;
		case 5:
		case 6:
		case 7:
		case 8:
		case 9:
		case 10:
			return 0.7f;
		}

		// Any pack outside 1 to 10 gets 999999, making its threshold unreachable.
		return 999999;
	}

	public static int checkPackUnlock (bool byPassForDebug = false) {

		// isInLastLevelFromPreviousPack(p) holds only for p = maxWorld + 1, so without the bypass
		// the loop can unlock at most one pack.
		if (isInLastLevelFromPreviousPack (11)) {
			finishedPack10 ();
		}

		bool already = false;
		// Returns the lowest pack unlocked in this call, or -1.
		int result = -1;
		for (int p = 2; p < 11; p++) {
			if (isInLastLevelFromPreviousPack (p) || (byPassForDebug && maxWorld >= p)) {

				if (getOverAllGems() >= neededGemsToUnlockPack(p) && worldLocked (p)) {
					worldUnlock (p);
					if (!already) {
						result =  p;
						already = true;
					}
				}
			}

		}
		if (already) {
			return result;
		}
		return -1;
	}

	public static void checkPackUnlockCorrection() {
		bool packCorrected = false;
		for (int p = 2; p < 11; p++) {

			// At most one pack is corrected per call. Once one is, the rest of the loop
			// is skipped.
			if (packCorrected) {
				continue;
			}

			// A pack that follows a finished one also moves the maximum to its level 0 and saves
			// it.
			if (isInLastLevelFromPreviousPack (p) && getOverAllGems() >= neededGemsToUnlockPack(p) && worldLocked (p)) {
				worldUnlock (p);
				maxWorld = p;
				maxLevel = 0;
				setMaxs ();
				packCorrected = true;
			} else if (maxWorld >= p && worldLocked (p)) {//on a gagne
				worldUnlock (p);
				packCorrected = true;
			}

		}
	}


	/// <summary>
	/// Done means any earlier world, or the highest world up to and including maxLevel.
	/// </summary>
	public static bool isDone(int level, int world) {
		bool result = false;

		if (world < maxWorld) {
			result = true;
		} else if (world == maxWorld && level <= maxLevel) {
			result = true;
		}

		return result;
	}

	/// <summary>
	/// Only the level right after the maximum is doable, including level 0 of the next world after
	/// level 23.
	/// </summary>
	public static bool isDoable(int level, int world) {
		bool result = false;

		if (world == maxWorld && level == maxLevel + 1) {
			result = true;
		} else if (level == 0 && maxLevel == 23 && world == maxWorld + 1) {
			result = true;
		}

		return result;
	}


	public static bool isInLastLevelFromPreviousPack(int world) {
		bool result = false;

		if (maxLevel == 23 && world == maxWorld + 1) {
			result = true;
		}


		return result;
	}

}
