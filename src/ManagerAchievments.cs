using UnityEngine;

/**
 * Manages the achievements in the game
 */
public class ManagerAchievments : MonoBehaviour
{
    public static bool DEBUG = false;

    private float lastcheck;
    private bool signedin = false;
    #region Instance
    private static ManagerAchievments _instance = null;
 
    public static ManagerAchievments instance
    {
        get { return _instance; }
    }

    void Update()
    {
        // Polls at most once every five seconds; lastcheck starts at zero, so the first poll waits
        // until Time.time reaches five.
        if ((Time.time - lastcheck) < 5)
        {
            return;
        }
        lastcheck = Time.time;
        // This local hides the signedin field, so the field is never written here.
        bool signedin = AndroidPlugin.GameServices.isSignedIn();
        if (signedin)
        {
            AndroidPlugin.GameServices.Achievements.load();
        }
    }

    void Awake()
    {
   
        // A second copy created by a scene reload destroys itself, so only the first instance
        // stays alive across scenes.
        if (_instance != null && _instance != this)
        {
            Destroy(this);
            Destroy(gameObject);
            return;
        }
 
        _instance = this;
 
        DontDestroyOnLoad(this);
    }
    #endregion
    public static bool fireAndForget = false;

    #region other achievments
    public static void clickOnMoreGames()
    {
        PluginScript.Instance.submitAchievement(33);
    }

    //ACHIEVMENT Share on Facebook
    public static void clickOnFaceBook()
    {
        PluginScript.Instance.submitAchievement(34);
    }
    #endregion


    #region AchievmentToValdidate


    //ACHIEVMENT flip changed
    public static void addAFlipChange()
  	{
    	// Counters only grow during menu-started play outside the home player; the same guard
    	// appears in every counter and validate method below.
    	if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        actualFlipChanges++;
	}

    //ACHIEVMENT useAccelerate
    public static void useAccelerate()
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        actualAccelerate++;
    }

    //ACHIEVMENT enterATeleport
    public static void addAEnterATeleport()
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        actualEnterTeleport++;

    }

    //ACHIEVMENT openADoor
    public static void addAOpenADoor()
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        actualDoorOpen++;

    }

    //ACHIEVMENT tapOnRobot
    public static void addATapOnRobot()
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
            
        }
        actualTapOnRobot++;

    }

    //ACHIEVMENT tapOnAllFlipsOfALevel
    public static void addAtapOnAllFlipsOfALevel()
    {
        // Not guarded like the other counters, so it can be set in any mode, but
        // validateTapOnAllFlipsOfALevel applies the guard before anything is sent.
        actualTapOnAllFlipsOfALevel = true;

    }


    #endregion

    #region validateAchievements


    //check on level end the score from the screen
    public static void validateAndResetChanges()
    {
        // Runs at level end: sends the per-level counters, refreshes every pack's gem progress,
        // then clears the counters so the next level starts from zero.
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
            validateFlipChange(actualFlipChanges, fireAndForget);
            validateEnterATeleport(actualEnterTeleport, fireAndForget);
            validateOpenADoor(actualDoorOpen, fireAndForget);
            validateTapOnRobot(actualTapOnRobot, fireAndForget);
            if (actualTapOnAllFlipsOfALevel)
            {
                validateTapOnAllFlipsOfALevel();
            }
            // Worlds run from 1 to 10 inclusive; toAdd is 0, so in fire-and-forget mode each pack
            // gets an increment of zero.
            for (int i = 1; i < 11; i++)
            {
                gotAllGemsInPackAndroid(i, ManagerVars.getGems(i),0);
            }


            for (int i = 1; i < 11; i++)
            {
                // On iOS sends each pack as a percentage, e.g. 12 of 24 gems gives 0.5, which
                // ToIntPercent turns into 50. A pack whose gem total is zero divides by zero here.
                gotAllGemsInPackIOS(i, (float)ManagerVars.getGems(i) / (float)ManagerVars.getGemsInPack(i));
            }
        resetChanges();

        // After the first validation every later call sends raw increments instead of comparing
        // with the platform's stored step counts.
        fireAndForget = true;
    }

    //used for automatically synchronization of the achievemts with the gameCenter.
    public static void validateAllForGameCenterSynchro()
    {
        // Passing zero new events sends only the stored totals, so platform progress can be
        // brought in line without counting anything twice.
        validateFlipChange(0, fireAndForget);
        validateEnterATeleport(0, fireAndForget);
        validateOpenADoor(0, fireAndForget);
        validateTapOnRobot(0, fireAndForget);
        for (int i = 1; i < 11; i++)
        {
            gotAllGemsInPackAndroid(i, ManagerVars.getGems(i),0);
        }

        for (int i = 1; i < 11; i++)
        {
            gotAllGemsInPackIOS(i, (float)ManagerVars.getGems(i) / (float)ManagerVars.getGemsInPack(i));
        }
        fireAndForget = true;
    }

    /// <summary>
    /// Brings every per-level counter back to its start value; it runs after a validation so events
    /// are never sent twice.
    /// </summary>
    public static void resetChanges()
    {
        actualFlipChanges = 0;
        actualEnterTeleport = 0;
        actualDoorOpen = 0;
        actualTapOnRobot = 0;
        actualAccelerate = 0;
        actualTapOnAllFlipsOfALevel = false;
    }



    public static int actualFlipChanges = 0;
    public static int actualEnterTeleport = 0;
    public static int actualDoorOpen = 0;
    public static int actualTapOnRobot = 0;
    public static int actualAccelerate = 0;
    public static bool actualTapOnAllFlipsOfALevel = false;


    //ACHIEVMENT flipChange
    public static int ToIntPercent(float p)
    {
        // Converts a 0..1 fraction to a whole percent clamped to 0..100, e.g. 0.374 gives 37 and
        // 3.2 gives 100; the cast drops the fraction.
        int percent= (int)(p * 100);
        if (percent < 0)
        {
            percent = 0;
        }
        if (percent > 100)
        {
            return 100;
        }
        return percent;

    }
    public static void validateFlipChange(int numberNew, bool fireAndForget=false)
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        // The stored total lives in PlayerPrefs; once it passes MANY nothing more is sent or
        // saved, which keeps the count far from int overflow.
        int number = PlayerPrefs.GetInt("ACH-flipChange",0);
        if (number > MANY)
        {
            return; // no need to send an achievement. 
        }
        // Counting one step at a time lets each threshold (100, 500, 1000) be hit exactly once,
        // even when several events arrive together.
        for (int i = 0; i < numberNew; i++)
        {
            number++;
            switch (number)
            {
                case 100:
                    PluginScript.Instance.submitAchievement(0);
                    break;
                
                case 500:
                    PluginScript.Instance.submitAchievement(1);
                    break;
                
                case 1000:
                    PluginScript.Instance.submitAchievement(2);
                    break;
               
                default: //to make sure to update the incremental achievements to the max
                    break;
            }
        }

        // On iOS progress is sent as a percentage of each goal, e.g. 250 flips gives 100, 50 and 25.
#if UNITY_IOS
        PluginScript.Instance.submitAchievementIncrement(0, ToIntPercent(number / 100f));
        PluginScript.Instance.submitAchievementIncrement(1, ToIntPercent(number / 500f));
        PluginScript.Instance.submitAchievementIncrement(2, ToIntPercent(number / 1000f));
#endif
        if (fireAndForget)
        {
            PluginScript.Instance.submitAchievementIncrement(0, numberNew);
            PluginScript.Instance.submitAchievementIncrement(1, numberNew);
            PluginScript.Instance.submitAchievementIncrement(2, numberNew);
        }
        else {
            // The 1000-step achievement is the reference; only the amount above what the platform
            // already holds is sent, so the three ids stay in step.
            int actualInCollection = getAchievementIncrementalActualNumber(2);
            if ((actualInCollection != -1) && (number > actualInCollection))
            {
                PluginScript.Instance.submitAchievementIncrement(0, number - actualInCollection);
                PluginScript.Instance.submitAchievementIncrement(1, number - actualInCollection);
                PluginScript.Instance.submitAchievementIncrement(2, number - actualInCollection);
            }
        }

        // Saved last, so an early return above leaves the stored total as it was.
        PlayerPrefs.SetInt("ACH-flipChange", number);

	}

    public static void validateEnterATeleport(int numberNew, bool fireAndForget = false)
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        if (DEBUG)
        {
            Debug.Log("ACHIEVMENT:enterATeleport");
        }
        int number = PlayerPrefs.GetInt("ACH-enterATeleport", 0);
        if (number > MANY)
        {
            return; // no need to send an achievement. 
        }
        // Thresholds here are 10, 50 and 100 events, tied to achievements 3, 4 and 5.
        for (int i = 0; i < numberNew; i++)
        {
            number++;
            switch (number)
            {
                case 10:
                    PluginScript.Instance.submitAchievement(3);
                    break;
                case 50:
                    PluginScript.Instance.submitAchievement(4);
                    break;
                case 100:
                    PluginScript.Instance.submitAchievement(5);
                    break;
               
                default: //to make sure to update the incremental achievements to the max
                    break;
            }
        }
        
        if (fireAndForget)
        {
            PluginScript.Instance.submitAchievementIncrement(3, numberNew);
            PluginScript.Instance.submitAchievementIncrement(4, numberNew);
            PluginScript.Instance.submitAchievementIncrement(5, numberNew);
        }
        else {
            int actualInCollection = getAchievementIncrementalActualNumber(5);
            if ((actualInCollection != -1) && (number > actualInCollection))
            {
                PluginScript.Instance.submitAchievementIncrement(3, number - actualInCollection);
                PluginScript.Instance.submitAchievementIncrement(4, number - actualInCollection);
                PluginScript.Instance.submitAchievementIncrement(5, number - actualInCollection);
            }
        }
     	// On iOS percent progress goes out after the raw increments, e.g. 25 teleports gives 100,
     	// 50 and 25.
#if UNITY_IOS
     	PluginScript.Instance.submitAchievementIncrement(3, ToIntPercent(number / 10f));
   		PluginScript.Instance.submitAchievementIncrement(4, ToIntPercent(number / 50f));
    	PluginScript.Instance.submitAchievementIncrement(5, ToIntPercent(number / 100f));
#endif
        PlayerPrefs.SetInt("ACH-enterATeleport", number);

    }
    
    public static void validateOpenADoor(int numberNew, bool fireAndForget = false)
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
       if (DEBUG)
        {
            Debug.Log("ACHIEVMENT:openADoor");
        }
        int number = PlayerPrefs.GetInt("ACH-openADoor", 0);
        if (number > MANY)
        {
            return; // no need to send an achievement. 
        }
        // This uses the static per-level counter, not numberNew, so the amount sent depends on the
        // caller having left actualDoorOpen set.
        PluginScript.Instance.submitAchievementIncrement(6, actualDoorOpen);
        PluginScript.Instance.submitAchievementIncrement(7, actualDoorOpen);
        PluginScript.Instance.submitAchievementIncrement(8, actualDoorOpen);
        //ACHIEVMENT openADoor
        for (int i = 0; i < numberNew; i++)
        {
            number++;
            switch (number)
            {
                case 10:
                    // Door and robot goals are marked as reached by sending a full 100 increment
                    // rather than an unlock call.
                    PluginScript.Instance.submitAchievementIncrement(6, 100);
                    break; 
                
                case 50:
                    PluginScript.Instance.submitAchievementIncrement(7, 100);
                    break;
             
                case 100:
                    PluginScript.Instance.submitAchievementIncrement(8, 100);
                    break;
               
                default: //to make sure to update the incremental achievements to the max
                    break;
            }
        }
        

		if (fireAndForget)
        {
            PluginScript.Instance.submitAchievementIncrement(6, numberNew);
            PluginScript.Instance.submitAchievementIncrement(7, numberNew);
            PluginScript.Instance.submitAchievementIncrement(8, numberNew);
        }
        else {
            int actualInCollection = getAchievementIncrementalActualNumber(8);
            if ((actualInCollection != -1) && (number > actualInCollection))
            {
                PluginScript.Instance.submitAchievementIncrement(6, number - actualInCollection);
                PluginScript.Instance.submitAchievementIncrement(7, number - actualInCollection);
                PluginScript.Instance.submitAchievementIncrement(8, number - actualInCollection);
            }
        }
#if UNITY_IOS
        PluginScript.Instance.submitAchievementIncrement(6, ToIntPercent(number / 10f));
        PluginScript.Instance.submitAchievementIncrement(7, ToIntPercent(number / 50f));
        PluginScript.Instance.submitAchievementIncrement(8, ToIntPercent(number / 100f));
#endif
        PlayerPrefs.SetInt("ACH-openADoor", number);
	}
    public static void validateTapOnRobot(int numberNew, bool fireAndForget = false)
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        if (DEBUG)
        {
            Debug.Log("ACHIEVMENT:tapOnRobot");
        }
        int number = PlayerPrefs.GetInt("ACH-tapOnRobot", 0);
        if (number > MANY)
        {
            return; // no need to send an achievement. 
        }
        //ACHIEVMENT tapOnRobot
        for (int i = 0; i < numberNew; i++)
        {
            number++;
            switch (number)
            {
                case 10:
                    PluginScript.Instance.submitAchievementIncrement(9, 100);
                    break;
                   
                
                case 50:
                    PluginScript.Instance.submitAchievementIncrement(10, 100);
                    break;
               
                case 100:
                    PluginScript.Instance.submitAchievementIncrement(11, 100);
                    break;
               
                default: //to make sure to update the incremental achievements to the max
                    break;
            }
        }
       
        if (fireAndForget)
        {
            PluginScript.Instance.submitAchievementIncrement(9, numberNew);
            PluginScript.Instance.submitAchievementIncrement(10, numberNew);
            PluginScript.Instance.submitAchievementIncrement(11, numberNew);
        }
        else {
            // The 100-step robot achievement is the reference for the delta sent to all three
            // robot ids.
            int actualInCollection = getAchievementIncrementalActualNumber(11);
            if ((actualInCollection != -1) && (number > actualInCollection))
            {
                PluginScript.Instance.submitAchievementIncrement(9, number - actualInCollection);
                PluginScript.Instance.submitAchievementIncrement(10, number - actualInCollection);
                PluginScript.Instance.submitAchievementIncrement(11, number - actualInCollection);
            }
        }
#if UNITY_IOS
        PluginScript.Instance.submitAchievementIncrement(9, ToIntPercent(number / 10f));
        PluginScript.Instance.submitAchievementIncrement(10, ToIntPercent(number / 50f));
        PluginScript.Instance.submitAchievementIncrement(11, ToIntPercent(number / 100f));
#endif
        PlayerPrefs.SetInt("ACH-tapOnRobot", number);


	}
    public static void validateAccelerate()
    {
	}
	public static int getNumberOfTimesTapOnRobot(){
		return PlayerPrefs.GetInt("ACH-tapOnRobot", 0);

	}
	public static int getNumberOfTimesUseAccelerate(){
		return PlayerPrefs.GetInt("ACH-accelerate", 0);

	}
    public static void validateTapOnAllFlipsOfALevel()
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        //already got it? -> no need to send it again
        if (PlayerPrefs.GetInt("ACH-tapOnAllFlipsOfALevel", 0) == 1)
        {
            return;
        }
        PlayerPrefs.SetInt("ACH-tapOnAllFlipsOfALevel", 1);
        //ACHIEVMENT tapOnAllFlipsOfALevel
        PluginScript.Instance.submitAchievement(12);
        if (DEBUG)
        {
            Debug.Log("ACHIEVMENT:tapOnAllFlipsOfALevel");
        }
    }
    #endregion

    #region PackCompleted
    public static void finishedPack(int world)
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
            if (DEBUG)
            {
                Debug.Log("ManagerAchievmenets finishedPack " + world);
            }
            // Pack ids follow 12: world 1 maps to achievement 13, world 10 to 22.
            PluginScript.Instance.submitAchievement(12 + world);
        
    }

    public static void gotAllGemsInPackIOS(int world, float percent)
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        // Gem achievements use ids 23 to 32 for worlds 1 to 10.
#if UNITY_IOS
        PluginScript.Instance.submitAchievementIncrement(22 + world, ToIntPercent(percent));
#endif
    }
    /// <summary>
    /// Stored totals above this value are no longer updated or reported.
    /// </summary>
    const int MANY = 65000;
    static int getAchievementIncrementalActualNumber(int achievementIndex)
    {

        // Looks up the step count the platform reported, keyed by the iOS id; -1 when it is
        // unknown.
        string id = PluginScript.Instance.listAchievements[achievementIndex].idIOS;

        if (CollectionEventManager.achievments_step.ContainsKey(id))
        {
            return CollectionEventManager.achievments_step[id];
        }
        else {
            //we don't know the actual value
            return -1;
        }
    }
    public static void gotAllGemsInPackAndroid(int world, int actual, int toAdd)
    {
        if ((GameManager.instance.withinHomePlayer) || (!ManagerVars.fromMenu))
        {
            return;
        }
        if (fireAndForget)
        {
            PluginScript.Instance.submitAchievementIncrement(22 + world, toAdd);
        }
        else {
            int actualInCollection = getAchievementIncrementalActualNumber(22 + world);
            if (actualInCollection == -1)
            {
                return; // so need just fire forget 
            }

            // Sends only the gems above the platform's count, e.g. 18 gems against 12 recorded
            // sends 6.
            if ((actualInCollection != -1) && (actual + toAdd > actualInCollection))
            {
                PluginScript.Instance.submitAchievementIncrement(22 + world, (actual + toAdd - actualInCollection));
            }
        }
    }
    #endregion
}
