/*
 * Drives the in-game interface of a Unity scene. One component registers itself as the static
 * instance, pools goal icons through Spawner and switches among the HUD, Pause and GoodJob panels.
 * switchDisplay records the requested and previous panel, then a coroutine run a moment later
 * hides overlays and plays the tweens, music and ad calls for that panel. Goal icons are placed in
 * HUD slots by putHudGoals, marked by tookAGoal during play, and moved into the end-of-level panel
 * by putHudGoodJob, which also ranks the result. Escape and the buttons go through goBack, which
 * pauses, unpauses or loads the menu depending on the current panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Manager UI.
/// Manage tout ce qui est UI et menu dans le jeu
/// </summary>
public class ManagerUI : MonoBehaviour
{
    /// <summary>
    /// Pop-ups that the GoodJob branch of switchDisplayThread may open, and that the share and
    /// achievement button handlers close again.
    /// </summary>
    public GameObject UIPopUpShare, UIPopUpAch;
    #region DISPLAYS
    /// <summary>
    /// Différents affichages possibles dans le jeu.
    /// </summary>
    public enum enumPanelToDisplayInGame
    {
        /// <summary>
        /// Only the names are compared anywhere here; Hud is the starting value of both
        /// PanelToDisplay fields.
        /// </summary>
        Hud = 0,
        Pause,
        GoodJob
    }

    #endregion

    #region VARIABLES
    /// <summary>
    /// Root of the banner that showNewSector turns on, then turns off once its tweens have played
    /// back.
    /// </summary>
    public GameObject welcomeToPackObject;
    /// <summary>
    /// Label whose text showNewSector builds from a translated key and a world number, and whose
    /// tween it plays forward and back.
    /// </summary>
    public GameObject welcomeToPackLabel;
    public GameObject welcomeToPackReward;
    /// <summary>
    /// Label that putHudGoodJob fills with the caught/total count and a rank word, coloured by
    /// rank.
    /// </summary>
    public GameObject perfect;
    public GameObject hudButtonPause;
    public GameObject hudButtonAccelerate;
    public GameObject otherGoodJob;
    public GameObject otherPause;
    public GameObject UITuto;
    /// <summary>
    /// Goal icon prefab: Start pools 10 copies and putHudGoals spawns one per level goal.
    /// </summary>
    public GameObject hudGoal;
    public GameObject goodJobGoal;
    /// <summary>
    /// Icon spawned in the HUD slots left over after the goal icons; Start pools 9 copies.
    /// </summary>
    public GameObject hudGoalDoor;
    /// <summary>
    /// destroyObjectsHUD clears the first child of each of this object's children before
    /// putHudGoals refills the slots.
    /// </summary>
    public GameObject hudGoalParent;
    public GameObject goodJobLevel;
    public GameObject pauseLevel;
    
    /// <summary>
    /// sendInfoGoodJob destroys all of this object's children before the GoodJob display is built.
    /// </summary>
    public GameObject goodJobGoalParent;
    public UISlicedSprite pause;
    public UIPanel pnlBonus;
    /// <summary>
    /// Number of items in gridItems; removeAll destroys that many children from the end and brings
    /// the count down to zero.
    /// </summary>
    int var_nb_bonus;
    public UISprite[] sprites;
    public Transform hudTransform;
    public UIGrid gridLife, gridItems;
    public UIPanel slider, panelPause, panelHud, panelGoodJob;
    public bool pauseLoaded = false;

    /// <summary>
    /// Game objects de différents afffichages possibles.
    /// </summary>
    public GameObject UIPause, UIHud, UIGoodJob, UIBack, countDown;
    public Vector3 positionScore;

	/// <summary>
	/// The instance.
	/// </summary>
	private static ManagerUI _instance;
	
    /// <summary>
    /// The camera HUD.
    /// </summary>
    public Camera cameraHUD;
    /// <summary>
    /// The good job reward.
    /// </summary>
    public GameObject goodJobReward;

    public int highestScoreArcade = -1;

    public int score = 0;

    public int VAR_BLINK_TIME = 3;
    public float VAR_BLINKS_FREQ = 0.5f;
    #endregion

    #region PROPERTIES

    /// <summary>
    /// Static access point. Start fills it only while it is empty, so the first ManagerUI to start
    /// keeps it; the setter can replace it.
    /// </summary>
    public static ManagerUI instance
    {
        get { return _instance; }
        set { _instance = value;}
    }
    #endregion

    #region MONODEVELOP
    /// <summary>
    /// Init.
    /// </summary>
    public void Start()
    {
		/// Test que l'object actuel est bien la copie de static de la classe.
		if (_instance == null)
        	_instance = this;
        pauseLoaded = true;
        // Registers prefab pools with Spawner; putHudGoals later asks Spawner for these same
        // prefabs.
        Spawner.InitPrefab(hudGoal, 10);
        Spawner.InitPrefab(hudGoalDoor, 9);

        SoundManager.instance.playMusic(MusicType.InGame1, true, 0);
        // Marks in the shared ManagerVars that the game scene has started.
        ManagerVars.menuFromGame = true;
    }

	/// <summary>
	/// Current panel, read by goBack, onBtnClickPause and onBtnClickMenu; PanelToDisplayLast holds
	/// the one before it.
	/// </summary>
	public enumPanelToDisplayInGame PanelToDisplay = enumPanelToDisplayInGame.Hud;
	public enumPanelToDisplayInGame PanelToDisplayLast = enumPanelToDisplayInGame.Hud;

	/// <summary>
	/// Lets Update open the door once, on its first call.
	/// </summary>
	private bool firstTime = true;
	/// <summary>
	/// Set true when the HUD is requested and false for the other panels; onBtnClickNext returns
	/// early while it is true.
	/// </summary>
	public bool NOMOREINPUT = false;
	/// <summary>
	/// Set by sendInfoGoodJob; gates both the GoodJob ad and the counting of good jobs.
	/// </summary>
	private bool showGoodJobAds = true;

    /// <summary>
    /// Test l'affichage désiré et affiche les panels voulus.
    /// </summary>
    /// <param name='PanelToDisplay'>
    /// Affichage sélectionné.
    /// </param>
    public void switchDisplay(enumPanelToDisplayInGame PanelToDisplay)
	{
		// The parameter hides the field, so this.PanelToDisplay still holds the previous panel
		// here. Going to the HUD from Pause resumes the paused music; from any other panel InGame1
		// is started again.
		if (PanelToDisplay == enumPanelToDisplayInGame.Hud) // hud display in game
		{
			NOMOREINPUT = true;
			if(this.PanelToDisplay == enumPanelToDisplayInGame.Pause)
				SoundManager.instance.resumeMusic();
			else
				SoundManager.instance.playMusic(MusicType.InGame1, true, 0);
		}
		else
		{
			NOMOREINPUT = false;
		}
		// The previous value must be saved before the overwrite below, because the HUD case reads
		// it to skip the slide-in after a pause.
		PanelToDisplayLast = this.PanelToDisplay; // save last display state
		this.PanelToDisplay = PanelToDisplay;

        // The panel work runs in the coroutine after its short wait, so if two calls come in the
        // same frame both coroutines read the latest PanelToDisplay.
        StartCoroutine("switchDisplayThread");
    }

    /// <summary>
    /// Handle of the pending delayed HUD ad, or null when none is waiting.
    /// </summary>
    public IEnumerator ieDelayPub = null;
    /// <summary>
    /// Flag that showNewSector uses to run one banner at a time.
    /// </summary>
    public bool showingNewSector = false;
    
    private IEnumerator switchDisplayThread()
    {
        yield return new WaitForSeconds(0.001f);
        // Every switch first hides the back button, both panel overlays and the achievement
        // pop-up, and turns off the camera noise; the Pause case may turn the noise back on.
        UIBack.SetActiveRecursively(false);
        otherGoodJob.SetActiveRecursively(false);
        otherPause.SetActiveRecursively(false);
        UIPopUpAch.SetActiveRecursively(false);
        Camera.main.GetComponent<NoiseEffectRandom>().disable();
		switch (PanelToDisplay)
		{
			case enumPanelToDisplayInGame.GoodJob:
				{
					if(ManagerVars.fromMenu)
					{
						// Cancels a HUD ad that is still waiting, so it cannot appear over the
						// GoodJob panel after the hide calls below.
						checkCoroutinePub();
						GameManager.instance.adsSpriteHolder.SetActive(false);
						PluginScript.Instance.hidePub(0);
						PluginScript.Instance.hidePub(1);
						if(showGoodJobAds)
						{
							// Ad slot 1 is shown with the sprite holder set to index 1 and not
							// used as background, the same setup as the Pause case.
							PluginScript.Instance.showPub(1, 0, 0);
							GameManager.instance.adsSpriteHolder.SetActive(true);
							GameManager.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().indexPubPluginScript = 1;
							GameManager.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().useForBG = false;
						}
					}
					panelGoodJob.GetComponent<TweenPosition>().Play(true);
					
					otherGoodJob.SetActiveRecursively(true);
					// The pause and accelerate buttons fade from 1 to 0 here; the HUD case fades
					// them back from 0 to 1.
					hudButtonPause.GetComponent<TweenAlpha>().from = 1;
					hudButtonPause.GetComponent<TweenAlpha>().to = 0;
					hudButtonPause.GetComponent<TweenAlpha>().Reset();
					hudButtonPause.GetComponent<TweenAlpha>().Play(true);
					
					hudButtonAccelerate.GetComponent<TweenAlpha>().from = 1;
					hudButtonAccelerate.GetComponent<TweenAlpha>().to = 0;
					hudButtonAccelerate.GetComponent<TweenAlpha>().Reset();
					hudButtonAccelerate.GetComponent<TweenAlpha>().Play(true);
					SoundManager.instance.playMusic(MusicType.InGame2, true, 0);
					
					if(showGoodJobAds && ManagerVars.fromMenu)
					{
						// The first matching branch wins. Count 10 gives the rate prompt; 29, 59,
						// 89 also give it. Count 15, 40, 65 open the achievement pop-up only while
						// achievements have been shown fewer times than a third of the launches.
						// 35, 75, 125 open the share pop-up. Every branch hides both ad slots
						// first.
						ManagerVars.incrementNumberOfGoodJob();
						if(ManagerVars.numberOfGoodJob % 25 == 15 &&
						   ManagerVars.getNumberOfShowAchievements() < ManagerVars.numberOfLaunch/3)
						{
							GameManager.instance.adsSpriteHolder.SetActive(false);
							PluginScript.Instance.hidePub(0);
							PluginScript.Instance.hidePub(1);
							UIPopUpAch.SetActiveRecursively(true);
						}else if(ManagerVars.numberOfGoodJob == 10)
						{
							GameManager.instance.adsSpriteHolder.SetActive(false);
							PluginScript.Instance.hidePub(0);
							PluginScript.Instance.hidePub(1);
							PluginScript.Instance.showAsk4Rate();
						}else if(ManagerVars.numberOfGoodJob % 30 == 29)
						{
							GameManager.instance.adsSpriteHolder.SetActive(false);
							PluginScript.Instance.hidePub(0);
							PluginScript.Instance.hidePub(1);
							PluginScript.Instance.showAsk4Rate();
						}else if((ManagerVars.numberOfGoodJob > 50 && ManagerVars.numberOfGoodJob % 50 == 25) ||
						   ManagerVars.numberOfGoodJob == 35)
						{
							GameManager.instance.adsSpriteHolder.SetActive(false);
							PluginScript.Instance.hidePub(0);
							PluginScript.Instance.hidePub(1);
							UIPopUpShare.SetActiveRecursively(true);
						}
					}
					// ***** SHOW level naming *****
					goodJobLevel.GetComponent<UILabel>().text = TextManager.translate["Level"]+" "+Commons.NumberToRomain(ManagerVars.world) + " - " + (ManagerVars.level+1);
					goodJobLevel.GetComponent<TweenPosition>().Reset();
					goodJobLevel.GetComponent<TweenPosition>().Play(true);
					// ***** SHOW TROPHY *****
					float var_percent = (float)GameManager.instance.goalsCaugth / (float)Mapp.instance.goals;
					if(Mapp.instance.goals == 0)
						var_percent = 1.0f;
					if(var_percent == 1.0f)
						ManagerUI.instance.goodJobReward.transform.GetChild(0).gameObject.SetActiveRecursively(true);
					else if(var_percent > 0.5f)
						ManagerUI.instance.goodJobReward.transform.GetChild(0).gameObject.SetActiveRecursively(false);
					else
						ManagerUI.instance.goodJobReward.transform.GetChild(0).gameObject.SetActiveRecursively(false);
				}
				break;
			case enumPanelToDisplayInGame.Hud:
				{
					// boutons d'affinement de la vitesse
					hudButtonPause.GetComponent<TweenAlpha>().from = 0;
					hudButtonPause.GetComponent<TweenAlpha>().to = 1;
					hudButtonPause.GetComponent<TweenAlpha>().Reset();
					hudButtonPause.GetComponent<TweenAlpha>().Play(true);
					
					hudButtonAccelerate.GetComponent<TweenAlpha>().from = 0;
					hudButtonAccelerate.GetComponent<TweenAlpha>().to = 1;
					hudButtonAccelerate.GetComponent<TweenAlpha>().Reset();
					hudButtonAccelerate.GetComponent<TweenAlpha>().Play(true);
					
					// Both ad slots are hidden at once; slot 0 comes back only through the delayed
					// showPub below.
					if(ManagerVars.fromMenu)
					{
						GameManager.instance.adsSpriteHolder.SetActive(false);
						PluginScript.Instance.hidePub(0);
						PluginScript.Instance.hidePub(1);
					}
					welcomeToPackObject.SetActiveRecursively(false);
					// The HUD ad is delayed by 0.5 s and its handle is kept so Pause or GoodJob
					// can cancel it through checkCoroutinePub.
					if(ManagerVars.fromMenu)
						StartCoroutine(ieDelayPub = showPub(0, 0.5f));
					if(PanelToDisplayLast != enumPanelToDisplayInGame.Pause) // if a coming from Pause, do not animate the Panel
					{
						panelHud.GetComponent<TweenPosition>().Reset();
						panelHud.GetComponent<TweenPosition>().Play(true);
					}
					// The pause and GoodJob panels are slid out by playing their tweens in
					// reverse.
					panelPause.GetComponent<TweenPosition>().Play(false);
					panelGoodJob.GetComponent<TweenPosition>().Play(false);
				}
				break;
			case enumPanelToDisplayInGame.Pause:
				{
				    // The noise effect, disabled at the start of every switch, is turned on again
				    // only when ManagerVars.LODMax is above 4.
				    if(ManagerVars.LODMax > 4)
						Camera.main.GetComponent<NoiseEffectRandom>().init();
					if(ManagerVars.fromMenu)
					{
						checkCoroutinePub();
						GameManager.instance.adsSpriteHolder.SetActive(false);
						PluginScript.Instance.hidePub(0);
						// Pause hides slot 0 and shows slot 1, with the same sprite-holder setup
						// as GoodJob.
						PluginScript.Instance.showPub(1, 0, 0);
						GameManager.instance.adsSpriteHolder.SetActive(true);
						GameManager.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().indexPubPluginScript = 1;
						GameManager.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().useForBG = false;
					}
					hudButtonPause.GetComponent<TweenAlpha>().from = 1;
					hudButtonPause.GetComponent<TweenAlpha>().to = 0;
					hudButtonPause.GetComponent<TweenAlpha>().Reset();
					hudButtonPause.GetComponent<TweenAlpha>().Play(true);
					
					hudButtonAccelerate.GetComponent<TweenAlpha>().from = 1;
					hudButtonAccelerate.GetComponent<TweenAlpha>().to = 0;
					hudButtonAccelerate.GetComponent<TweenAlpha>().Reset();
					hudButtonAccelerate.GetComponent<TweenAlpha>().Play(true);
					// ***** SHOW level naming *****
					pauseLevel.GetComponent<UILabel>().text = TextManager.translate["Level"]+" "+Commons.NumberToRomain(ManagerVars.world) + " - " + (ManagerVars.level+1);
					/// Pause de la musique en cours dans le jeu
					SoundManager.instance.pauseMusic();
					
					panelPause.GetComponent<TweenPosition>().Reset();
					panelPause.GetComponent<TweenPosition>().Play(true);
					otherPause.SetActiveRecursively(true);
				}
				break;
		}
    }
    #endregion

    #region SHARE AND ACH
    public void onClickBtnShareYes()
    {
        // The title's "..." is replaced by the translated game name before the share call; the
        // pop-up is closed afterwards.
        PluginScript.Instance.share(TextManager.translate["shareIOS"], TextManager.translate["share_subject"], TextManager.translate["share_title"].Replace("...", TextManager.translate["SpaceMaze"]), "http://m.games.example/SpaceMaze/");
        UIPopUpShare.SetActiveRecursively(false);
    }

    public void onClickBtnShareNo()
    {
        UIPopUpShare.SetActiveRecursively(false);
    }

    public void onClickBtnGoToAchievementsYes()
    {
        // Called whether or not the player is signed in; if not signed in, a login is started
        // instead of opening the achievement list.
        ManagerVars.showAchievements();
        if(AndroidPlugin.GameServices.isSignedIn())
            PluginScript.Instance.showAchievements();
        else
            PluginScript.Instance.GPGSLogin();
        UIPopUpAch.SetActiveRecursively(false);
    }
    
    public void onClickBtnGoToAchievementsNo()
    {
        UIPopUpAch.SetActiveRecursively(false);
    }

    #endregion  

    #region COMMONS
    /// <summary>
    /// Stops the delayed ad coroutine if one is waiting. Calling it with none pending does nothing,
    /// because the handle is null.
    /// </summary>
    public void checkCoroutinePub()
    {
        if(ieDelayPub != null)
        {
            StopCoroutine(ieDelayPub);
            ieDelayPub = null;
        }
    }
    
    /// <summary>
    /// Delays the display of the ad.
    /// </summary>
    /// <returns>
    /// The pub.
    /// </returns>
    /// <param name='delay'>
    /// Delay.
    /// </param>
    private IEnumerator showPub(int pub, float delay)
    {
        // After the delay, shows ad slot pub and points the sprite holder at it; the holder is
        // used as background only for slot 0, the HUD ad.
        yield return new WaitForSeconds(delay);
        PluginScript.Instance.showPub(pub, 0, 0);
        GameManager.instance.adsSpriteHolder.SetActive(true);
        GameManager.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().indexPubPluginScript = pub;
        GameManager.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().useForBG =  pub == 0 ? true : false;
        // The handle is cleared once the ad shows so that checkCoroutinePub does not stop a
        // coroutine that has already ended.
        ieDelayPub = null;
    }

    void startGame()
    {

    }

    #endregion

	/// <summary>
	/// Shows the new sector.
	/// </summary>
	/// <returns>
	/// The new sector corutine.
	/// </returns>
	/// <param name='delayBeforeLeave'>
	/// Delay before leaving the animation of the panel.
	/// </param>
	/// <param name='delayBeforeAnim'>
	/// Delay a before playing the animation.
	/// </param>
	/// <param name='youhaveUnlocked'>
	/// Is it display in new sector from door or play a new sector.
	/// </param>
	/// <param name='world'>
	/// If it is not you have unlocked -> show new sector
	/// </param>
	public IEnumerator showNewSector(float delayBeforeLeave, float delayBeforeAnim = 0, bool youhaveUnlocked = false , int world = 0)
	{
		// A second call waits, a frame at a time, until the first has hidden the panel.
		while(showingNewSector)
			yield return null;
		// Coroutines run on the main thread, so nothing else can start a banner between the wait
		// loop and this line.
		showingNewSector = true;
		yield return new WaitForSeconds(delayBeforeAnim);
		
		// The static instance is checked again before each use, so a null instance skips the UI
		// work while the waits still run and the flag is still cleared.
		if(instance != null)
			instance.welcomeToPackObject.SetActiveRecursively(true);
        // true shows the pack-unlocked text for the world argument; false shows the welcome text.
        if (youhaveUnlocked)
        {
			if(instance != null)
			{
				string text = TextManager.translate["pack_unlock"];
				// The unlocked world (the world argument) goes at a %1s marker, or at the end
				// of translations without one.
				if(text.Contains("%1s"))
				{
					// The marker is replaced by a space and the converted world number; the
					// translation without a marker gets the number appended after a space.
					text = text.Replace("%1s"," "+Commons.NumberToRomain(world));
					instance.welcomeToPackLabel.GetComponent<UILabel>().text = text;
				}
				else
					instance.welcomeToPackLabel.GetComponent<UILabel>().text = TextManager.translate["pack_unlock"] + " " + Commons.NumberToRomain(world);
			}
        }
        else
        {
			if(instance != null)
			{
				string text = TextManager.translate["WelcomeTo"];
				// With the marker, the current ManagerVars.world is inserted; without it, the
				// world argument is appended.
				if(text.Contains("%1s"))
				{
					text = text.Replace("%1s"," "+Commons.NumberToRomain(ManagerVars.world));
					instance.welcomeToPackLabel.GetComponent<UILabel>().text = text;
				}
				else
					instance.welcomeToPackLabel.GetComponent<UILabel>().text = TextManager.translate["WelcomeTo"] + " " + Commons.NumberToRomain(world);
			}
        }

		if(SoundManager.instance != null)
			SoundManager.instance.playSound(SoundType.SFX_Key);
		if(instance != null)
			instance.welcomeToPackLabel.GetComponent<TweenPosition>().Reset();
		if(instance != null)
			instance.welcomeToPackLabel.GetComponent<TweenPosition>().Play(true);
		if(instance != null)
			instance.welcomeToPackReward.GetComponent<TweenPosition>().Reset();
		if(instance != null)
			instance.welcomeToPackReward.GetComponent<TweenPosition>().Play(true);
		
		// The whole banner lasts delayBeforeAnim + delayBeforeLeave + 5 s: with 1 and 2, the root
		// is hidden and the flag cleared 8 s after the call, not counting a wait on an earlier
		// banner.
		yield return new WaitForSeconds(delayBeforeLeave);
		if(instance != null)
			instance.welcomeToPackLabel.GetComponent<TweenPosition>().Play(false);
		if(instance != null)
			instance.welcomeToPackReward.GetComponent<TweenPosition>().Play(false);
        yield return new WaitForSeconds(5f);
        if(instance != null)
        {
            instance.welcomeToPackObject.SetActiveRecursively(false);
        }
		
		showingNewSector = false;
	}

    #region MONODEVELOP

    public bool star2_ok = false;
    public bool star3_ok = false;
    public bool highestScoreArcadeBeaten = false;
    #endregion


    #region COMMONS
    /// <summary>
    /// Update this instance.
    /// </summary>
    void Update()
    {
        // The door is opened on the first frame of the scene, and only once, through the firstTime
        // flag.
        if (firstTime)
        {
            firstTime = false;
            if(UIDoor.instance != null)
                UIDoor.instance.Open(false, 0.0f, false, true);
        }
        
		// GetKeyDown stays true for the whole frame, so back's own check passes and goBack runs
		// once per press.
		if (Input.GetKeyDown(KeyCode.Escape))
            back();
    }

    private void back()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
            goBack();
    }
    
	/// <summary>
	/// Give back control to Game ou Eject the game
	/// </summary>
	public void goBack()
    {
        // The click sound on this object's AudioSource plays only when sound is enabled in the
        // save.
        if (SaveManager.instance.sound)
            GetComponent<AudioSource>().Play();
        // From the HUD, the game is paused and the Pause panel requested. From Pause, only
        // GameManager.unPause is called: PanelToDisplay stays Pause until something calls
        // switchDisplay. From GoodJob, the menu scene is loaded.
        if (PanelToDisplay == enumPanelToDisplayInGame.Hud)
        {
            ManagerVars.track("ingame/pause");
            GameManager.instance.pause();
            switchDisplay(enumPanelToDisplayInGame.Pause);
        }
        else if (PanelToDisplay == enumPanelToDisplayInGame.Pause)
        {
            GameManager.instance.unPause();
        }
        else if (PanelToDisplay == enumPanelToDisplayInGame.GoodJob)
        {
            ManagerVars.track("ingame/returnTomenu/FromGoodJob");

            ManagerVars.sceneToLoad = "Menu";
            ManagerVars.loadNextScene();
        }
    }
    #endregion
    
    #region LEAVE GAME
    /// <summary>
    /// Loads the menu scene by name directly, while goBack and onBtnClickMenu go through
    /// ManagerVars.loadNextScene.
    /// </summary>
    private void LeaveGame()
    {
        Application.LoadLevel("SceneMenu");
    }

    public void removeAll()
    {
		// Counts down from the last item, so each immediate destroy leaves the lower indexes in place.
		for (int count = var_nb_bonus - 1; count >= 0; count--)
		{
			DestroyImmediate(gridItems.transform.GetChild(count).gameObject);
			var_nb_bonus--;
		}
		// Lays out the grid again after the removals.
		gridItems.Reposition();
		gridItems.repositionNow = true;
    }
    #endregion


    public void onBtnClickNext()
    {
        // LOADING blocks a second Next while nextLevel runs; it is cleared as soon as nextLevel
        // returns, so it guards only that call.
        if (GameManager.instance.LOADING)
            return;
        
        // NOMOREINPUT is true while the HUD is current, so Next has effect only after Pause or
        // GoodJob was requested.
        if (NOMOREINPUT)
            return;

        GameManager.instance.LOADING = true;

        ManagerVars.track("ingame/goodjob/nextLevel");
        GameManager.instance.nextLevel();
        GameManager.instance.LOADING = false;
    }

    public void onBtnClickScores()
    {
    }

    public void onBtnClickUnpause()
    {
        ManagerVars.track("ingame/pause/unpause");
        GameManager.instance.unPause();
    }

    public void onBtnClickRestartGoodJob()
    {
        ManagerVars.track("ingame/goodjob/restartLevel/"+ManagerVars.world+"/"+ManagerVars.level);
        GameManager.instance.restart();
    }

    public void onBtnClickMenu()
    {
        // Both ad slots are hidden before leaving; the tracked event names the panel, and the HUD
        // panel tracks nothing.
        if(ManagerVars.fromMenu)
        {
            GameManager.instance.adsSpriteHolder.SetActive(false);
            PluginScript.Instance.hidePub(0);
            PluginScript.Instance.hidePub(1);
        }
        if (PanelToDisplay == enumPanelToDisplayInGame.Pause)
        {
            ManagerVars.track("ingame/pause/ReturnToMenu");
        }
        else if (PanelToDisplay == enumPanelToDisplayInGame.GoodJob)
        {
            ManagerVars.track("ingame/goodJob/ReturnToMenu");
        }
		ManagerVars.sceneToLoad = "Menu";
		ManagerVars.loadNextScene();
    }

    public void sendInfoGoodJob(bool ads = true)
    {
        // Sets the ad flag that the GoodJob branch of switchDisplayThread reads. This method
        // builds the GoodJob goal display but does not call switchDisplay itself.
        showGoodJobAds = ads;
        destroyObjects(goodJobGoalParent, null);
        // The tracked path carries world, level and caught/total goals.
        ManagerVars.track("ingame/goodJob/win/"+ManagerVars.world+"/"+ManagerVars.level+"/goalcaught:"+GameManager.instance.goalsCaugth+"/"+Mapp.instance.goals);
        putHudGoodJob();
    }
    
    public void onBtnClickBack()
    {
        goBack();
    }

    public void onBtnClickRestartPause()
    {
        ManagerVars.track("ingame/pause/restartLevel/"+ManagerVars.world+"/"+ManagerVars.level);
        GameManager.instance.restart();
    }
    
    /// <summary>
    /// Shows the pause.
    /// </summary>
    public void onBtnClickPause()
    {
        // Acts only while the HUD is current, so presses on Pause or GoodJob do nothing.
        if(instance.PanelToDisplay == enumPanelToDisplayInGame.Hud)
            goBack();
    }

    #region HUD

    /// <summary>
    /// Removes all points.
    /// </summary>
    public void removeAllPoints()
    {
        // Destroy takes effect later, at the end of the frame, so the child count stays fixed
        // during the loop and every child is removed.
        for(int i=0; i<hudTransform.GetChildCount(); i++)
        {
            Destroy(hudTransform.GetChild(i).gameObject);
        }
    }

    /// <summary>
    /// One entry per level goal, in goal order. putHudGoals builds it, and tookAGoal, putHudGoodJob
    /// and removeHudGoodJobGoals index into it, so putHudGoals must run first.
    /// </summary>
    private List<GameObject> goalsHud;
    /// <summary>
    /// Taked the specified goal number.
    /// </summary>
    /// <param name='number'>
    /// Number.
    /// </param>
    public void tookAGoal(int number)
    {
        // Goal numbers 0 to 8 each play their own sound; any other number does nothing.
        switch(number)
        {
            case 0:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL0);
                break;
            case 1:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL1);
                break;
            case 2:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL2);
                break;
            case 3:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL3);
                break;
            case 4:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL4);
                break;
            case 5:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL5);
                break;
            case 6:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL6);
                break;
            case 7:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL7);
                break;
            case 8:
                goalsHud[number].GetComponent<GoalHud>().taken(SoundType.SFX_3GOAL8);
                break;
        }
    }
    /// <summary>
    /// Puts all the hud goals.
    /// </summary>
    public List<Transform> hudGoalsTransforms = new List<Transform>();
    /// <summary>
    /// Clears the slots, then fills them: with 4 goals, goal icons go to slots 0 to 3 and door
    /// icons to slots 4 to 8. Nine slots must therefore exist in hudGoalsTransforms. Goal icons get
    /// _Blend set to 1 and a 90 degree turn on X; doors are stretched against the HUD camera.
    /// </summary>
    public void putHudGoals()
    {
        destroyObjectsHUD(hudGoalParent, null);
		
        goalsHud = new List<GameObject>();
        for (int i = 0; i < Mapp.instance.goals; i++)
        {
            GameObject go = Spawner.Instantiate(hudGoal);
            go.transform.parent = hudGoalsTransforms[i];
            go.GetComponent<Renderer>().material.SetFloat("_Blend", 1);
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.transform.localRotation = Quaternion.Euler(new Vector3(90,0,0));
            goalsHud.Add(go);
        }
        for (int i = Mapp.instance.goals; i < 10 - 1; i++)
        {
            GameObject go = Spawner.Instantiate(hudGoalDoor);
            go.transform.parent = hudGoalsTransforms[i];
            go.transform.localPosition = new Vector3(0, 0, 0);
            go.GetComponent<UIStretch>().uiCamera = cameraHUD;            
        }
    }
    
    /// <summary>
    /// Row of slot positions in the GoodJob panel that the goal icons move to.
    /// </summary>
    public List<Transform> hudGGGoalsTransforms = new List<Transform>();
    public void putHudGoodJob()
    {
        perfect.GetComponent<TweenPosition>().Reset();
        
        float commonDelay = 0.3f;
        
        // Offset that centres the icons in 9 slots. With 5 goals the offset is 2 and icons go to
        // slots 2 to 6. With 4 goals the offset is also 2 and each icon goes midway between two
        // slots (2-3 up to 5-6). Every target is pushed 10 units along z.
        int goalsHudOccupation = (9 - Mapp.instance.goals) / 2;

        // Caught goals take the first indexes; each gets the i-th SoundType value in declaration
        // order and starts 0.3 s after the one before.
        for (int i = 0; i < GameManager.instance.goalsCaugth; i++)
        {
            goalsHud[i].GetComponent<GoalHud>().takenRevertAndGoTO((SoundType) System.Enum.GetValues(typeof (SoundType)).GetValue(i),
                                                                   (Mapp.instance.goals%2 == 1) 
                                                                    ? hudGGGoalsTransforms[i+goalsHudOccupation].position + new Vector3(0, 0, 10) 
                                                                    : (hudGGGoalsTransforms[i+goalsHudOccupation].position + hudGGGoalsTransforms[i+1+goalsHudOccupation].position)/2 + new Vector3(0, 0, 10), 
                                                                    new Vector3(100, 100, 100), i, commonDelay * i);
        }
        // Goals not caught continue the same index and stagger, with SFX_Back as their sound.
        for (int i = GameManager.instance.goalsCaugth; i < Mapp.instance.goals; i++)
        {
            goalsHud[i].GetComponent<GoalHud>().takenRevertAndGoTONotTook(SoundType.SFX_Back, 
                                                                          (Mapp.instance.goals%2 == 1) 
                                                                            ? hudGGGoalsTransforms[i+goalsHudOccupation].position + new Vector3(0, 0, 10) 
                                                                            : (hudGGGoalsTransforms[i+goalsHudOccupation].position + hudGGGoalsTransforms[i+1+goalsHudOccupation].position)/2 + new Vector3(0, 0, 10), 
                                                                          new Vector3(100, 100, 100), i, commonDelay * i);
        }

        // Rank: 4 of 4 (1.0) gives gold, 3 of 4 (0.75) silver, and 2 of 4 (0.5) bronze, since
        // silver needs more than half. Zero goals count as gold.
        float percent = (float)GameManager.instance.goalsCaugth / (float)Mapp.instance.goals;
        if(Mapp.instance.goals == 0)
            percent = 1;

        #region SOUND TRICK

        if (percent == 1.0f) // trophee gold
        {
            goodJobReward.GetComponent<UISprite>().spriteName = "Gem_Or";
            // The perfect sound waits 0.3 s per goal plus 1.2 s: with 4 goals, 2.4 s, after the
            // last icon has started at 0.9 s.
            StartCoroutine(SoundManager.instance.playSound(SoundType.SFX_PERFECT, commonDelay * Mapp.instance.goals + 1.2f));
            goodJobReward.transform.GetChild(0).gameObject.SetActiveRecursively(true);
            perfect.GetComponent<UILabel>().text = TextManager.translate["Tuto_Gem_Title"] + " " + GameManager.instance.goalsCaugth + "/"+ Mapp.instance.goals + "\n" + TextManager.translate["Perfect"];
            perfect.GetComponent<UILabel>().color = new Color(0.861244f, 186/255f, 59/255f);
        }
        else if (percent > 0.5f) // trophee silver
        {
            goodJobReward.GetComponent<UISprite>().spriteName = "Gem_Argent";
            perfect.GetComponent<UILabel>().text = TextManager.translate["Tuto_Gem_Title"] + " " + GameManager.instance.goalsCaugth + "/"+ Mapp.instance.goals + "\n" + TextManager.translate["Good"];
            perfect.GetComponent<UILabel>().color = new Color(235/255f, 235/255f, 235/255f, 255);
            goodJobReward.transform.GetChild(0).gameObject.SetActiveRecursively(false);
        }
        else // trophee bronze
        {
            goodJobReward.GetComponent<UISprite>().spriteName = "Gem_Bronze";
            perfect.GetComponent<UILabel>().text = TextManager.translate["Tuto_Gem_Title"] + " " + GameManager.instance.goalsCaugth + "/"+ Mapp.instance.goals + "\n" + TextManager.translate["NotSoGood"];
            perfect.GetComponent<UILabel>().color = new Color(233/255f, 127/255f, 64/255f, 255);
            goodJobReward.transform.GetChild(0).gameObject.SetActiveRecursively(false);
        }
        #endregion 

        // The reward and rank label both start now and slide over 0.8 s.
        goodJobReward.GetComponent<TweenPosition>().delay = 0.0f;
        goodJobReward.GetComponent<TweenPosition>().duration = 0.8f;
        goodJobReward.GetComponent<TweenPosition>().enabled = true;
        goodJobReward.GetComponent<TweenPosition>().Play(true);

        perfect.GetComponent<TweenPosition>().delay = 0.0f;
        perfect.GetComponent<TweenPosition>().duration = 0.8f;
        perfect.GetComponent<TweenPosition>().enabled = true;
        perfect.GetComponent<TweenPosition>().Play(true);
    }
    
    /// <summary>
    /// Removes the hud goals.
    /// </summary>
    public void removeHudGoodJobGoals()
    {
        // Icons are deactivated, not destroyed; goalsHud must hold at least as many entries as the
        // level has goals.
        for (int i = 0; i < Mapp.instance.goals; i++)
        {
            goalsHud[i].SetActiveRecursively(false);
        }
    }
    
    /// <summary>
    /// Destroys the objects hud. Recursively, except for the one we wanna merged.
    /// </summary>
    /// <param name='parent'>
    /// Parent.
    /// </param>
    public static void destroyObjectsHUD(GameObject parent, string donotremove)
    {
        // First children are collected before any is destroyed, so the destroys cannot shift the
        // indexes of the loop that reads them.
        List<GameObject> list = new List<GameObject>();
        for (int i=0; i<parent.transform.childCount; i++)
        {
            if(parent.transform.GetChild(i).GetChildCount() != 0)
                list.Add(parent.transform.GetChild(i).GetChild(0).gameObject);
        }
        
        foreach (GameObject go in list)
        {
            DestroyImmediate(go);
        }
    }

    /// <summary>
    /// Destroys the objects. Recursively, except for the one we wanna merged.
    /// </summary>
    /// <param name='parent'>
    /// Parent.
    /// </param>
    public static void destroyObjects(GameObject parent, string donotremove)
    {
        // DestroyImmediate during the foreach changes the child list, so a pass can miss children;
        // passes repeat until one destroys nothing. A child named donotremove is kept; with null,
        // Equals never matches, so all children go. The true argument lets DestroyImmediate also
        // destroy assets.
        int destroyedCount = 1;

        while (destroyedCount > 0)
        {
            destroyedCount = 0;
            foreach (Transform child in parent.transform)
            {
                if(child.gameObject.name.Equals(donotremove))
                    continue;
                
                DestroyImmediate(child.gameObject, true);
                destroyedCount++;
            }
        }
        destroyedCount = 0;
    }
    #endregion
}
