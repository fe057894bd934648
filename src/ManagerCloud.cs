/*
 * Keeps game progress in step with a cloud save by turning it into one semicolon-separated record
 * and merging a received record back into local state. The record holds 240 levels (10 worlds of
 * 24) as maxScore/goalDatas pairs in fields 0 to 479, followed by four achievement totals in
 * fields 480 to 483. loadDatas either creates that record from local progress, when the cloud copy
 * is empty, or hands it to mergeCloudDatas. The merge keeps the larger achievement totals,
 * combines each level's goal bits, recomputes gems and world unlocks into ManagerVars, and sends
 * the merged record back through PluginScript. Plugin callbacks update the static authenticated
 * and alreadyReceivedDatasFromCloud flags.
 */
using UnityEngine;
using System;
using System.Text;

/**
 * Manages the cloud saving.
 */
public class ManagerCloud : MonoBehaviour  {
    public static bool DEBUG = false;
    #region ClouSave managment
    /// <summary>
    /// Set by authenticationSucceededEvent; the sign-out handler below leaves it unchanged.
    /// </summary>
    public static bool authenticated = false;
    /// <summary>
    /// Set by both the load callback and the change callback, even when the value they receive is
    /// null.
    /// </summary>
    public static bool alreadyReceivedDatasFromCloud = false;
    #endregion

    #region Instance
    private static ManagerCloud _instance = null;
    public static ManagerCloud instance
    {
        get { return _instance; }
    }

    // Use this for initialization
    void Start()
    {
    }

    // initializes the singleton
    void Awake()
    {

        // A second copy destroys itself before reaching initCloud, so cloud initialisation runs
        // only from the surviving instance.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            Destroy(gameObject);
            return;
        }
        _instance = this;
        DontDestroyOnLoad(this);
        // Runs after _instance is assigned.
        PluginScript.Instance.initCloud();
    }
    #endregion

    #region Events from Plugin

    public void authenticationSucceededEvent()
    {
        authenticated = true;
        Debug.Log("////authentication succeeded event");
        // ManagerMenu.instance has to exist by the time this event arrives.
        ManagerMenu.instance.gameCenterAuthentificated();
    }
    public void loggedInEvent()
    {
    }
    public void userSignedOutEvent()
    {
    }

    #endregion

    #region Datas Management
    public void loadGPGSCloud()
    {

        if (AndroidPlugin.GameServices.isSignedIn())
        {
        }

    }
    /// <summary>
    /// Holds the latest payload passed to loadCloudDataForKeySucceeded or onCloudChange.
    /// </summary>
    string lastCloudDatas;


    public void loadCloudDataForKeySucceeded(int key, string val)
    {
        // Marked before the null check, so even a null reply counts as data received.
        alreadyReceivedDatasFromCloud = true;

        if (val == null)
        {
            return;
        }


        lastCloudDatas = val;
        if (DEBUG)
        {
            Debug.Log("CLOUD - loadCloudDataForKeySucceeded : !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!" + val);
        }
    }

    public void mergeCloudDatas(string datas)
    {
        Debug.Log("////merge cloud datas : " + alreadyReceivedDatasFromCloud);
        // Overload resolution picks the ref version below, which does the whole merge.
        mergeCloudDatas(ref datas);
    }
    public void loadCloudDataForKeyFailed(string val)
    {
        if (DEBUG)
        {
            Debug.Log("CLOUD - loadCloudDataForKeyFailed !!!!!!!!!!!!!!!!!!!!!!! :(");
        }
    }

    void Update()
    {
    }
    public void onCloudFinish()
    {
    }


    public void onCloudChange(string val)
    {
        alreadyReceivedDatasFromCloud = true;

        if (val == null)
        {
            return;
        }

        // The value has to contain a '/'. Only the text between the first and second slash is
        // kept, so "a/b/c" keeps "b".
        string[] parts = val.Split('/');
        lastCloudDatas = parts[1];
    }
    public int getValue(string[] values, int start)
    {
        // int.Parse throws on a field that is not a whole number, which includes the empty entry
        // after the record's final ';'.
        return int.Parse(values[start]);
    }

    //create a string with all the datas from the game
    public string makeDatasForCloud()
    {
        // The order matters: the 480 level fields come first and the four achievement totals after
        // them, matching the indices mergeCloudDatas reads.
        string datas = string.Empty;
        addLevelsDatas(ref datas);
        //achievments 
        addAchievmentsDatas(ref datas);



        return datas;
    }
    public void saveDatas()
    {
        Debug.Log("////save datas");
        saveDatasForCloud(makeDatasForCloud());
    }
    /// <summary>
    /// An empty record (no cloud save yet) is created from the local progress; any other is merged.
    /// </summary>
    public void loadDatas(byte[] datas)
    {
        // An empty byte array decodes to an empty string, which takes the create branch.
        string s = System.Text.Encoding.UTF8.GetString(datas);

        Debug.Log("////load datas : " + s);
        if (string.IsNullOrEmpty(s))
        {
            // create it !
            saveDatasForCloud(makeDatasForCloud());
        }
        else
        {
            mergeCloudDatas(s);
        }
    }
    public void saveDatasForCloud(string datas)
    {


        Debug.Log("////save datas for cloud : " + datas);
        PluginScript.Instance.saveDataForCloud(System.Text.Encoding.UTF8.GetBytes(datas));
    }
    public int[] getValues(string[] values, int start, int end)
    {
        // Both ends are inclusive, so start 2 and end 5 parse four values.
        int length = end - start + 1;
        int[] vals = new int[length];
        int k = 0;
        for (int i = start; i <= end; i++)
        {
            vals[k] = int.Parse(values[i]);
            k++;
        }
        return vals;
    }
    public string resetDatas()
    {
        // Builds a zeroed record of the same shape: 480 level fields and then four counters, 484
        // values in all.
        string res = string.Empty;
        //all score no changes
        for (int i = 0; i < 480; i++)
        {
            res += add(0);
        }
        //achievments flipChanges first use
        res += add(0);
        //achievments enterATeleport
        res += add(0);
        //achievments openADoor
        res += add(0);
        //achievments tapOnRobot
        res += add(0);
        return res;
    }
    // assume that the record is the same version
    public void mergeCloudDatas(ref string s)
    {
        Debug.Log("////merge cloud datas : " + s);
        if (s == null)
        {
            //nothing to do
            return;
        }
        ManagerVars.track("CloudMerge");

        // Each field ends with ';', so a full record splits into 485 entries, and the last one is
        // empty.
        string[] fields = s.Split(';');

        // A record with fewer than 484 fields is ignored entirely, and nothing is written locally
        // or back to the cloud.
        if (fields.Length < 484)
        {
            // the version from the past.
            return;
        }
        // maxWorld and maxLevel end up as the last level in world/level order that has a maxScore
        // on either side. noFirstUse drops to 0 once any level is found.
        int maxWorld = 1;
        int maxLevel = 0;
        int noFirstUse = 1;
        int worldPoints = 0;
        int[] globalPoints = new int[10];
        int[] worldUnlock = new int[10];

        // Reads 240 pairs from fields 0 to 479. The score of each parsed level stays 0 until
        // mergeAndOverrideDatas fills it in.
        ManagerCloud.LevelDatas[] cloudDatas = getLevelDatas(fields, 0, 240);
        int c_ach_flipChange = getValue(fields, 480);
        int c_ach_enterATeleport = getValue(fields, 481);
        int c_ach_openADoor = getValue(fields, 482);
        int c_ach_tapOnRobot = getValue(fields, 483);

        if (DEBUG)
        {
            Debug.Log("c_ach_flipChange=" + c_ach_flipChange);
        }
        if (DEBUG)
        {
            Debug.Log("c_ach_tapOnRobot=" + c_ach_tapOnRobot);
        }
        // Each counter keeps the larger of the cloud and local totals, so a total never drops. The
        // values are then reread so that the record written back carries these maxima.
        if (c_ach_flipChange > PlayerPrefs.GetInt("ACH-flipChange", 0))
        {
            PlayerPrefs.SetInt("ACH-flipChange", c_ach_flipChange);
        }
        if (c_ach_enterATeleport > PlayerPrefs.GetInt("ACH-enterATeleport", 0))
        {
            PlayerPrefs.SetInt("ACH-enterATeleport", c_ach_enterATeleport);
        }
        if (c_ach_openADoor > PlayerPrefs.GetInt("ACH-openADoor", 0))
        {
            PlayerPrefs.SetInt("ACH-openADoor", c_ach_openADoor);
        }
        if (c_ach_tapOnRobot > PlayerPrefs.GetInt("ACH-tapOnRobot", 0))
        {
            PlayerPrefs.SetInt("ACH-tapOnRobot", c_ach_tapOnRobot);
        }

        c_ach_flipChange = PlayerPrefs.GetInt("ACH-flipChange", 0);
        c_ach_enterATeleport = PlayerPrefs.GetInt("ACH-enterATeleport", 0);
        c_ach_openADoor = PlayerPrefs.GetInt("ACH-openADoor", 0);
        c_ach_tapOnRobot = PlayerPrefs.GetInt("ACH-tapOnRobot", 0);


        bool atLeastOneChanged = false;

        for (int world = 1; world < 11; world++)
        {
            for (int level = 0; level < 24; level++)
            {
                ManagerCloud.LevelDatas distantDatas = cloudDatas[(world - 1) * 24 + level];
                // The loop runs in ascending order, so the last hit decides the furthest level
                // reached.
                if ((distantDatas.maxScore != 0) || (levelDataHere(world, level).maxScore != 0))
                {
                    maxWorld = world;
                    maxLevel = level;
                    noFirstUse = 0;
                }
                // LevelDatas is a class, so changes made here also land in the cloudDatas entry,
                // and convertToString later writes them out.
                mergeAndOverrideDatas(ref distantDatas, levelDataHere(world, level));
                //as mergeAndOverRide could override the distant
                if ((world == 1) && (DEBUG))
                {
                    Debug.Log("ZAREK w=1 distant.changed=" + distantDatas.changed + " score=" + distantDatas.score + " distant.maxScore=" + distantDatas.maxScore + " goalDatas=" + distantDatas.goalDatas);
                }
                if (distantDatas.changed)
                {
                    if (DEBUG)
                    {
                        Debug.Log("CLOUD level changed LEVEL=" + world + "-" + level + " score=" + distantDatas.score + " maxscore=" + distantDatas.maxScore + " datas=" + distantDatas.goalDatas);
                    }
                    //only addPoint when higher other way we will have points in world.
                    ManagerVars.setScoreIfHigher(world, level, distantDatas.score, distantDatas.maxScore, distantDatas.goalDatas);
                    atLeastOneChanged = true;
                }
            }
        }

        // With no level changed, the achievement maxima are already stored in PlayerPrefs, but no
        // record is sent back.
        if (!atLeastOneChanged)
        {
            //nothing to do no need to merge back
            if (DEBUG)
            {
                Debug.Log("CLOUD - NO DIFFERENCE SO RETURN");
            }

            ManagerVars.track("CloudMergeNodifference");
            return;
        }
        else {
            if (DEBUG)
            {
                Debug.Log("CLOUD - DIFFERENCE SO MERGE");
            }

            ManagerVars.track("CloudMergeDifference");
        }


        // Every entry's score was set by mergeAndOverrideDatas. globalPoints sums them per world,
        // while worldPoints keeps a running total across worlds.
        worldPoints = 0;
        for (int i = 1; i < 11; i++)
        {
            globalPoints[i - 1] = 0;
            for (int j = 0; j < 24; j++)
            {
                ManagerCloud.LevelDatas datas = cloudDatas[((i - 1) * 24) + j];
                globalPoints[i - 1] += datas.score;
                worldPoints += datas.score;
            }
            // World i+1 unlocks only when worlds 1..i hold the gems it needs (a total over the packs)
            // and that world is the next one open for play.
            if ((worldPoints >= ManagerVars.neededGemsToUnlockPack(i+1)) && (nextLevelIsOpenForPlay(i+1,0,maxWorld,maxLevel)))
                {
                if (DEBUG)
                {
                    Debug.Log("CLOUD c_getGems [w - 1] (" + (i - 1) + ") =" + globalPoints[i - 1] + " need to unlock pack" + (i + 1) + "=" + ManagerVars.neededGemsToUnlockPack(i + 1)+" -- nextLevelIsOpenForPlay= "+nextLevelIsOpenForPlay(i,0,maxWorld,maxLevel));
                     
                }
                // Index i-1 holds the flag for world i+1; for example, index 0 decides world 2.
                worldUnlock[i - 1] = 1;
            }
            else {
                worldUnlock[i - 1] = 0;
            } 
        }
        ManagerVars.maxWorld = maxWorld;
        ManagerVars.maxLevel = maxLevel;
        ManagerVars.setWorld();
        ManagerVars.setMaxs();
        if (noFirstUse == 0)
        {
            ManagerVars.noFirstUse();
        }
        // With i from 1 to 10, worldUnlock is called for worlds 2 to 11, and gems are stored for
        // worlds 1 to 10.
        for (int i = 1; i < 11; i++)
        {
            //select world
            ManagerVars.worldUnlock(i+1, worldUnlock[i - 1]== 1);
            if (DEBUG)
            {
                Debug.Log("ZAREK - ManagerVars.setGems  world =" + i + " number of gems=" + globalPoints[i - 1]);
            }
            ManagerVars.setGems(i, globalPoints[i - 1]);

            if (DEBUG)
            {
                Debug.Log("CLOUD - ManagerVars.worldUnlock i=" + i + " unlock ? =" + (worldUnlock[i - 1] == 1) + " setgems=" + globalPoints[i - 1]);
            }

        }
        // The overall gem count is the sum of all 240 merged scores.
        ManagerVars.setOverAllGems(worldPoints);


        //need to write the datas
        string dsaves = convertToString(cloudDatas);
       
        dsaves += add(c_ach_flipChange);
        dsaves += add(c_ach_enterATeleport);
        dsaves += add(c_ach_openADoor);
        dsaves += add(c_ach_tapOnRobot);
        if (DEBUG)
        {
            Debug.Log("ZAREK CLOUD - datas merged " + dsaves);
        }
        saveDatasForCloud(dsaves);
    }

    public string convertToString(ManagerCloud.LevelDatas[] datas)
    {
        string res = string.Empty;
        // Expects an array of at least 240 entries, laid out in world-major order.
        for (int i = 0; i < 240; i++)
        {
            addLevelDatas(ref res, datas[i]);
        }
        return res;
    }

    public void addLevelDatas(ref string s, ManagerCloud.LevelDatas ld)
    {

        // Only maxScore and goalDatas are stored. The score is rebuilt from the goal bits when a
        // record is merged.
        s += add(ld.maxScore);
        s += add(ld.goalDatas);
    }

    /// <summary>
    /// Moves (maxWorld, maxLevel) one level forward, wrapping to level 0 of the next world after
    /// level 23 unless the last world is reached. For example, 2/23 becomes 3/0, so world 3 level 0
    /// is open but level 1 is not; every earlier world is open.
    /// </summary>
    public bool nextLevelIsOpenForPlay(int world, int level, int maxWorld, int maxLevel)
    {
        if (maxLevel < 23)
        {
            maxLevel++;

        }
        else {
            if (maxWorld < ManagerVars.nbWorld)
            {
                maxWorld++;
                maxLevel = 0;
            }
        }
        if (world < maxWorld)
        {

            return true;
        }
        if ((world == maxWorld) && (level <= maxLevel))
        {
            return true;
        }
        return false;
    }
    public ManagerCloud.LevelDatas levelDataHere(int world, int level)
    {
        // A snapshot of the local values, with changed left false.
        return new LevelDatas()
        {
            score = ManagerVars.getScore(world, level),
            maxScore = ManagerVars.getMaxScore(world, level),
            goalDatas = ManagerVars.getGoalDatas(world, level)
        };
    }

    public bool bitNumber(int datas, int number)
    {
        // Tests bit number of datas for non-negative values. For example, datas 5 (binary 101)
        // with number 2 gives 5>>2 = 1, which returns true.
        return (((datas >> number) % 2) == 1);
    }
    public int bitValue(int number)
    {
        // Uses a float power; for bits 0 to 12 it yields 1 to 4096.
        return (int)Mathf.Pow(2, number);
    }

    public bool mergeAndOverrideDatas(ref ManagerCloud.LevelDatas distant, ManagerCloud.LevelDatas here)
    {
        // Identical goal bits mean nothing to merge, so the local score is taken and the level
        // stays unchanged.
        if (here.goalDatas == distant.goalDatas)
        {
            //just need to update to the last value 
            distant.score = here.score;
            return false;
        }
        // Neither side has a maxScore yet, so the local score is taken without marking a change.
        if ((here.maxScore == distant.maxScore) && (distant.maxScore == 0))
        {
            //first use just take it
            distant.score = here.score;
            return false;
        }
        if (DEBUG)
        {
            Debug.Log("CLOUD  mergeAndOverrideDatas diff (for follow logged level)" + "distant.score =" + distant.score + "distant.maxScore =" + distant.maxScore + " distant.goalDatas=" + distant.goalDatas);
        }
        if (DEBUG)
        {
            Debug.Log("CLOUD  mergeAndOverrideDatas diff (for follow logged level)" + "here.score =" + here.score + "here.maxScore =" + here.maxScore + " here.goalDatas=" + here.goalDatas);
        }
        distant.changed = true;
        int goalDatas = 0;
        int score = 0;
        // A bit that differs between the two sides is set on exactly one of them, so the result is
        // the bitwise OR of bits 0 to 12; higher bits are dropped. The score counts the set bits
        // from 4 to 12. For example, distant 17 and here 32 give goalDatas 49 and score 2.
        for (int i = 0; i < 13; i++)
        {

            if (bitNumber(distant.goalDatas, i) != bitNumber(here.goalDatas, i))
            {
                if (i >= 4)
                {
                    score++;
                }
                goalDatas += bitValue(i);
            }
            else
            {//still the same !
                if (i >= 4)
                {
                    score += (bitNumber(distant.goalDatas, i) ? 1 : 0);
                }
                goalDatas += (bitNumber(distant.goalDatas, i) ? bitValue(i) : 0);

            }
        }
        // The cloud maxScore wins whenever it is nonzero, even if the local value differs.
        if (distant.maxScore == 0)//used if the level is not logged in this device .
        {
            distant.maxScore = here.maxScore;
        }

        distant.goalDatas = goalDatas;
        distant.score = score;
        if (DEBUG)
        {
            Debug.Log("ZAREKmergeAndOverrideDatas diff (for follow logged level)" + "finally.score =" + distant.score + "finally.maxScore =" + distant.maxScore + " finally.goalDatas=" + distant.goalDatas);
        }
        return true;

    }
    /// <summary>
    /// length counts levels, so 2*length fields are read; level i comes from fields start+2i and
    /// start+2i+1.
    /// </summary>
    public ManagerCloud.LevelDatas[] getLevelDatas(string[] values, int start, int length)
    {
        ManagerCloud.LevelDatas[] levels = new LevelDatas[length];
        for (int i = 0; i < length; i++)
        {

            LevelDatas ld = new LevelDatas();
            ld.maxScore = getValue(values, start + i * 2);
            ld.goalDatas = getValue(values, start + i * 2 + 1);
            levels[i] = ld;
        }
        return levels;
    }
    //level one by one
    public void addLevelsDatas(ref string s)
    {
        // World-major order, so level (world, level) sits at index (world-1)*24+level, as the
        // merge expects.
        for (int world = 1; world < 11; world++)
        {
            for (int level = 0; level < 24; level++)
            {
                addLevelDatas(ref s, world, level);
            }
        }
    }
    public void addLevelDatas(ref string s, int world, int level)
    {
        if ((world == 1) && (level < 5) && (DEBUG))
        {
            Debug.Log("CLOUD adddata world=" + world + " level=" + level + "maxscore=" + ManagerVars.getMaxScore(world, level) + "goalDatas=" + ManagerVars.getGoalDatas(world, level));
        }
        s += add(ManagerVars.getMaxScore(world, level));
        s += add(ManagerVars.getGoalDatas(world, level));
    }

    public void addAchievmentsDatas(ref string s)
    {
        s += add(PlayerPrefs.GetInt("ACH-flipChange", 0));
        s += add(PlayerPrefs.GetInt("ACH-enterATeleport", 0));
        s += add(PlayerPrefs.GetInt("ACH-openADoor", 0));
        s += add(PlayerPrefs.GetInt("ACH-tapOnRobot", 0));
    }

    public class LevelDatas
    {
        public int score;
        public int maxScore;
        public int goalDatas;
        /// <summary>
        /// Only mergeAndOverrideDatas sets this, when the two sides' goal bits differ.
        /// </summary>
        public bool changed = false;
    }


    /// <summary>
    /// Every field, the last one included, ends with ';'. The bool overload writes 1 or 0.
    /// </summary>
    public static string add(int s)
    {
        return s + ";";
    }
    public static string add(string s)
    {
        return s + ";";
    }
    public static string add(bool s)
    {
        return (s ? "1" : "0") + ";";
    }
    #endregion
}
