using System.Collections;
using System.Collections.Generic;
using AndroidPlugin;
using UnityEngine;

/// <summary>
/// Manages Menu of SpaceMaze
/// </summary>
public class ManagerMenu : MonoBehaviour {

	public UISprite iconGameCenterInSettings;
	public UISprite beta;
	public GameObject UIHome;
	public GameObject UIPacks;
	public GameObject UISettings;
	public GameObject UIQuit;
	public GameObject UIHighScores;
	public GameObject UIBack;
	public GameObject UIDownButtons;
	public GameObject checkboxMusic;
	public GameObject checkboxSFX;
	private static ManagerMenu _instance;
	public Camera titleCam;
	public GameObject downButtonsAndroid;
	public GameObject downButtonsIOS;
	public GameObject buttonAppOfDay;
	public Camera cameraMenu;
	public Camera cameraPS;
	public GameObject title;
	public GameObject iconGameCenterAndroid;
	public GameObject adsSpriteHolder;
	public enumPanelToDisplay PanelToDisplay = enumPanelToDisplay.Home;
	private bool isPlaying = false;
	private int STATUS =0;
	private bool firstTime = true;
	public static Vector3 original;
	private bool firstTimeStatic=true;
	/// <summary>
	/// Static, so sign-in state outlives reloads of the menu scene and a return to the menu does
	/// not count as a fresh sign-in.
	/// </summary>
	private static bool signedInLastTime=false;
	public UIInput debugInput;

	//Properties

	/// <summary>
	/// Gets or sets the instance.
	/// </summary>
	/// <value>The instance.</value>
	public static ManagerMenu instance{
		get {return ManagerMenu._instance;}
		set {ManagerMenu._instance = value;}
	}

	// Use this for initialization
	void Start () {
		ManagerVars.fromMenu=true;
		// A fixed seed makes later UnityEngine.Random draws in this scene repeat from run to run.
		UnityEngine.Random.seed = 999;
		// The first ManagerMenu to start keeps the instance; later ones leave it unchanged.
		if(ManagerMenu._instance==null){
			ManagerMenu._instance = this;
		}
		// Login prompt and promo run once per session; the flag is cleared right after.
		if(ManagerVars.firstTimeHome){
			if(!GameServices.isSignedIn()){
				PluginScript.Instance.GPGSLogin();
			}
			PluginScript.Instance.showPromo();
			ManagerVars.firstTimeHome=false;
		}
		SoundManager.instance.playMusic(MusicType.Menu, true, 0f);
		UIDoor.instance.Open(false, 0f, false, false);
		if(ManagerCloud.authenticated){
			gameCenterAuthentificated();
		}
		ManagerVars.checkPackUnlockCorrection();
		iconGameCenterInSettings.spriteName = "Home_Btn_Play_Game";

	}

	// Update is called once per frame
	void Update () {
		// The main camera position is captured once, on the first frame, so
		// moveCameraToOriginalPlace has a fixed point to restore.
		if(firstTimeStatic){
			original = Camera.main.transform.position;
			firstTimeStatic = false;
		}

		// This setup runs on the first frame rather than in Start, so it sees Camera.main and the
		// panels after every Start has run.
		if(firstTime){
			Camera.main.GetComponent<NoiseEffectRandom>().disable();
			if(ManagerVars.LODMax>4) Camera.main.GetComponent<NoiseEffectRandom>().init();
			firstTime = false;
			// Tracking is skipped when the menu is reached from a game, so returning from play is
			// not logged as a new screen view.
			this.switchDisplay(enumPanelToDisplay.Home,!ManagerVars.menuFromGame);
			ManagerVars.menuFromGame = false;
			this.loadCheckBox();
			// The iOS button row stays hidden on first display.
			this.downButtonsIOS.SetActiveRecursively(false);
		}

		// Only the home panel reacts to taps on the title.
		if(PanelToDisplay == enumPanelToDisplay.Home && Input.GetButtonUp("Fire1")){
			this.rayCastNear(Input.mousePosition);
		}
		if(Input.GetKeyDown(KeyCode.Escape)){
			this.back();
		}

		// Polled every frame so a sign-in made outside this menu still starts the cloud load and
		// updates the icon.
		this.updateGameCenterAndroidSignedIn();

	}

	/// <summary>
	/// Rays the cast near.
	/// </summary>
	/// <param name="mousePos">Mouse position.</param>
	private void rayCastNear(Vector3 mousePos){
		// Taps are ignored while the title bounce runs; STATUS goes 0 (idle), 1 (scaling out), 2
		// (scaling back), then 0 again.
		if(STATUS!=0){
			return;
		}
		titleCam = GameObject.FindGameObjectWithTag("titlecamera").GetComponent<Camera>();
		GameObject itemClicked = Commons.GetClickedItem(titleCam);
		if(itemClicked!=null){
			title.GetComponent<TweenScale>().Play(true);
			// STATUS 1 blocks further taps until titleBounce1 runs twice and returns it to 0.
			STATUS = 1;
		}
	}

	/// <summary>
	/// Titles the bounce1.
	/// </summary>
	private void titleBounce1(){
		// Each call advances the bounce: from 1 it plays the tween in reverse and moves to 2, from
		// 2 it resets to 0; at 0 it does nothing.
		if(STATUS==1){
			STATUS=2;
			title.GetComponent<TweenScale>().Play(false);
		}else if(STATUS==2){
			STATUS=0;
		}
	}

	/// <summary>
	/// Moves the camera to original place.
	/// </summary>
	public void moveCameraToOriginalPlace(){
		Camera.main.transform.position = ManagerMenu.original;
	}

	/// <summary>
	/// Switches the display.
	/// </summary>
	/// <param name="PanelToDisplay">Panel to display.</param>
	public void switchDisplay(enumPanelToDisplay PanelToDisplay, bool trackScreen=true){
		this.PanelToDisplay = PanelToDisplay;
		// Started by name, so the coroutine can also be stopped by name; the panels only change
		// 0.1 seconds later, after this call returns.
		StartCoroutine("switchDisplayThread");
		if(trackScreen) ManagerVars.track("menu/screen/"+PanelToDisplay);
	}

	/// <summary>
	/// Switches the display thread.
	/// </summary>
	/// <returns>The display thread.</returns>
	IEnumerator switchDisplayThread(){
		// The short delay lets the button that triggered the switch finish its click before its
		// panel is disabled.
		yield return new WaitForSeconds(.1f);
		// Every panel, the noise effects and the pack selector are turned off first, so each case
		// below only has to enable what it shows.
		this.UIHome.SetActiveRecursively(false);
		this.UIPacks.SetActiveRecursively(false);
		this.UISettings.SetActiveRecursively(false);
		this.UIQuit.SetActiveRecursively(false);
		this.UIHighScores.SetActiveRecursively(false);
		this.UIBack.SetActiveRecursively(false);
		this.UIDownButtons.SetActiveRecursively(false);
		Camera.main.GetComponent<NoiseEffect>().enabled=false;
		Camera.main.GetComponent<NoiseEffectRandom>().disable();
		if( Camera.main.GetComponent<DeactivateList>()!=null){
			Camera.main.GetComponent<DeactivateList>().deActivateAll();
		}
		PackSelectorCamera.instance.parent = Camera.main.GetComponent<StaticGetChild>().t;
		PackSelectorCamera.instance.parent.SetActiveRecursively(false);
		switch (PanelToDisplay) {
		// The home panel hides both ad slots, 0 and 1, which settings and quit may have shown.
		case enumPanelToDisplay.Home:

			adsSpriteHolder.SetActive(false);
			PluginScript.Instance.hidePub(0);
			PluginScript.Instance.hidePub(1);

			if(ManagerVars.LODMax>4) Camera.main.GetComponent<NoiseEffectRandom>().init();

			this.GetComponent<HomePlayer>().activate();
			// This call is not null-checked, unlike the deactivate call above, so home needs a
			// DeactivateList on the main camera.
			Camera.main.GetComponent<DeactivateList>().activateAll();
			this.UIDownButtons.SetActiveRecursively(true);
			downButtonsIOS.SetActiveRecursively(false);
			this.UIHome.SetActiveRecursively(true);
			break;
		case enumPanelToDisplay.Settings:
			this.UISettings.SetActiveRecursively(true);
			this.UIBack.SetActiveRecursively(true);
			
			// Settings uses ad slot 0 as a background; quit uses slot 1 without the background.
			adsSpriteHolder.SetActive(true);
			adsSpriteHolder.GetComponentInChildren<AdsSprite>().indexPubPluginScript = 0;
			adsSpriteHolder.GetComponentInChildren<AdsSprite>().useForBG = true;
			PluginScript.Instance.showPub(0, 0, 0);
			
			break;
		case enumPanelToDisplay.Quit:
			this.UIQuit.SetActiveRecursively(true);
			PluginScript.Instance.showPub(1, 0, 0);

			adsSpriteHolder.SetActive(true);
			adsSpriteHolder.GetComponentInChildren<AdsSprite>().indexPubPluginScript = 1;
			adsSpriteHolder.GetComponentInChildren<AdsSprite>().useForBG = false;
			break;
		case enumPanelToDisplay.Play:
			// The pack view starts from the home player's saved camera pose.
			Camera.main.transform.position = HomePlayer.instance.cameraPosStart;
			Camera.main.transform.rotation = HomePlayer.instance.cameraRotStart;
			this.UIPacks.SetActiveRecursively(true);
			this.UIBack.SetActiveRecursively(true);
			PackSelectorCamera.instance.init();
			break;
		case enumPanelToDisplay.Scores:
			this.UIHighScores.SetActiveRecursively(true);
			this.UIBack.SetActiveRecursively(true);
			break;
		}
	}

	/// <summary>
	/// A slot to call when user has answered yes to quit the game
	/// </summary>
	private void onClickBtnQuitYes () {
		Application.Quit();
	}

	/// <summary>
	/// Raises the click button no and the back action for the quit menu.
	/// </summary>
	private void onClickBtnQuitNo(){
		switchDisplay(enumPanelToDisplay.Home);
	}

	/// <summary>
	/// Raises the btn click settings event.
	/// </summary>
	private void onBtnClickSettings(){
		switchDisplay(enumPanelToDisplay.Settings);
	}

	/// <summary>
	/// Raises the click button more games event.
	/// </summary>
	private void onClickBtnMoreGames(){
		PluginScript.Instance.showMoreGames();
		ManagerAchievments.clickOnMoreGames();
	}

	/// <summary>
	/// Raises the click button app of day event.
	/// </summary>
	private void onClickBtnAppOfDay(){
	}

	/// <summary>
	/// Raises the click button play event.
	/// If first use (tutorial) then load tutorial
	/// Else display pack panel
	/// </summary>
	private void onClickBtnPlay(){
		// On first use the tutorial scene (world 1, level 0) loads directly, bypassing pack
		// selection.
		if(ManagerVars.firstUse){
			ManagerVars.world=1;
			ManagerVars.level=0;
			ManagerVars.sceneToLoad = "Game";
			this.UIDownButtons.SetActiveRecursively(false);
			ManagerVars.loadNextScene();
		}else{
			// Clearing the flag and the children of parent makes the pack selector rebuild on its
			// next init.
			PackSelectorCamera.instance.alreadyInitialized = false;
			ManagerUI.destroyObjects(PackSelectorCamera.instance.parent, string.Empty);
			UIDoor.instance.Close(true, 0f, false, true, false);
		}
	}
	
	/// <summary>
	/// Shares the game via intent
	/// Default Scenario : share to all google messaging applications.
	/// </summary>
	private void onClickBtnShare(){
		PluginScript.Instance.share(TextManager.translate["shareAndroid"],TextManager.translate["share_subject"],TextManager.translate["share_title"].Replace("...",TextManager.translate["SpaceMaze"]),"http://m.gamestudio.example/SpaceMaze/");
	}

	private void OnClickBtnFacebook(){
		StartCoroutine(OnClickBtnFacebook2());
	}
	IEnumerator OnClickBtnFacebook2(){
		ManagerAchievments.clickOnFaceBook();
		// Waits one second after recording the achievement before leaving for the Facebook page.
		yield return new WaitForSeconds(1);
		PluginScript.Instance.showFacebook("FACEBOOK_PAGE_ID");
	}

	/// <summary>
	/// Raises the click button highscore event.
	/// </summary>
	private void onClickBtnHighScores(){
		switchDisplay(enumPanelToDisplay.Scores);
	}

	/// <summary>
	/// Raises the click button game center event.
	/// </summary>
	private void onClickBtnGameCenter(){
		// Called before the sign-in check, so it runs whether or not the player is signed in.
		ManagerVars.showAchievements();
		if (GameServices.isSignedIn()){
			PluginScript.Instance.showAchievements();
		}
		else{
			PluginScript.Instance.GPGSLogin();
		}
	}

	/// <summary>
	/// Raises the click button game center from stats event.
	/// </summary>
	private void onClickBtnGameCenterFromStats(){
		if (GameServices.isSignedIn()){
			PluginScript.Instance.showAchievements();
			
		}
		else{
			PluginScript.Instance.GPGSLogin();
		}
	}

	/// <summary>
	/// A callback when user is logged to game Center
	/// </summary>
	public void gameCenterAuthentificated (){

	}
	
	/// <summary>
	/// Raises the click button beta event.
	/// </summary>
	public void onClickBtnBeta(){
		Application.OpenURL("https://docs.google.com/a/gamestudio.example/forms/d/BETA_FORM_ID/viewform");
	}

	/// <summary>
	/// Updates the game center android signed in.
	/// if last time not synchronized and true, then synchronize cloud.
	/// </summary>
	public void updateGameCenterAndroidSignedIn(){
		// This fires only on the frame the state changes from signed out to signed in, so the
		// cloud load and achievement sync run once per sign-in, not every frame.
		if(!signedInLastTime && GameServices.isSignedIn()){
			ManagerCloud.instance.loadGPGSCloud();
			ManagerVars.track("GPGSConnected");
			ManagerAchievments.validateAllForGameCenterSynchro();
		}
		if (GameServices.isSignedIn()){
			iconGameCenterAndroid.GetComponent<UISprite>().alpha=1;
			signedInLastTime=true;
		}
		else{
			iconGameCenterAndroid.GetComponent<UISprite>().alpha=0.5f;
			signedInLastTime=false;
		}
	}

	/// <summary>
	/// Raises the game center signed out event.
	/// </summary>
	public void gameCenterSignedOut (){
		iconGameCenterAndroid.GetComponent<UISprite>().alpha=0.5f;
	}

	/// <summary>
	/// Raises the click back event.
	/// </summary>
	private void onClickBack (){
		this.back();
	}

	/// <summary>
	/// Back to the last panel.
	/// @see applyback
	/// </summary>
	private void back(){
		this.applyBack();
	}

	/// <summary>
	/// Manage back action for all submenus.
	/// Show Quit panel from the home panel; back from the Quit panel returns home.
	/// </summary>
	private void applyBack(){
		// The back sound plays only when sound effects are enabled in the save settings.
		if(SaveManager.instance.sound) this.GetComponent<AudioSource>().Play();
		// Back order: home opens quit, quit and settings go home, play closes the door, scores go
		// back to play; any other panel does nothing.
		if(this.PanelToDisplay == enumPanelToDisplay.Home ){
			switchDisplay(enumPanelToDisplay.Quit);
			return;
		}
		else if(this.PanelToDisplay == enumPanelToDisplay.Quit ){
			switchDisplay(enumPanelToDisplay.Home);
			return;
		}
		else if(this.PanelToDisplay == enumPanelToDisplay.Settings ){
			switchDisplay(enumPanelToDisplay.Home);
			return;
		}
		else if(this.PanelToDisplay == enumPanelToDisplay.Play ){
			// Ads are hidden before the door closes so they do not stay over the next screen.
			adsSpriteHolder.SetActive(false);
			PluginScript.Instance.hidePub(1);
			PluginScript.Instance.hidePub(0);
			UIDoor.instance.Close(true,0,false,false,true);
			return;
		}
		else if(this.PanelToDisplay == enumPanelToDisplay.Scores ){
			// Leaving scores rebuilds the pack selector from scratch before showing it.
			PackSelectorCamera.instance.alreadyInitialized = false;
			ManagerUI.destroyObjects(PackSelectorCamera.instance.parent, string.Empty);
			switchDisplay(enumPanelToDisplay.Play);
			return;
		}

	}



	/// <summary>
	/// Raises the btn music event.
	/// </summary>
	public void onClickBtnMusic () {
		SaveManager.instance.setMusic();
	}
	
	/// <summary>
	/// Raises the btn sound event.
	/// </summary>
	public void onClickBtnSound () {
		SaveManager.instance.setSFX();
	}

	/// <summary>
	/// Loads the check box values of settings.
	/// </summary>
	public void loadCheckBox(){
		if(SaveManager.instance.music){
			checkboxMusic.GetComponent<UICheckbox>().isChecked = true;
		}else{
			checkboxMusic.GetComponent<UICheckbox>().isChecked = false;
		}
		
		if(SaveManager.instance.sound){
			checkboxSFX.GetComponent<UICheckbox>().isChecked = true;
		}else{
			checkboxSFX.GetComponent<UICheckbox>().isChecked = false;
		}
		
	}

	/// <summary>
	/// Raises the click button back event.
	/// </summary>
	public void onClickBtnBack(){
		this.applyBack();
	}

	/// <summary>
	/// Raises the click button feed backs event.
	/// </summary>
	public void onClickBtnFeedBacks(){
		Application.OpenURL ("https://docs.google.com/a/gamestudio.example/spreadsheet/viewform?formkey=FEEDBACK_FORM_KEY");
	}

	/// <summary>
	/// Raises the click button other games event.
	/// </summary>
	public void onClickBtnOtherGames(){
		PluginScript.Instance.showOtherGames();
	}

	public void onClickDebug(){
		string input = debugInput.text;
		Debug.Log(input);
		// Input format is world-level-gems, for example "3-5-100"; anything else shows the format
		// hint.
		string[] values = input.Split('-');
		Debug.Log(""+values.Length);
		if(values.Length!=3){
			debugError();
			return;
		}
		int world;
		if(!int.TryParse(values[0],out world)){
			debugError();
			return;
		}
		int level;
		if(!int.TryParse(values[1],out level)){
			debugError();
			return;
		}	
		int gems;
		if(!int.TryParse(values[2],out gems)){
			debugError();
			return;
		}
		// All saved preferences are wiped before the new progress is written, so no earlier
		// progress remains.
		PlayerPrefs.DeleteAll();
		// maxLevel is stored one below the typed level, so "3-5-100" sets maxLevel 4 in world 3
		// and adds 100 gems.
		ManagerVars.maxLevel = level-1;
		ManagerVars.maxWorld = world;
		ManagerVars.world = world;
		ManagerVars.setMaxs();
		ManagerVars.noFirstUse();
		ManagerVars.addGems(gems);
		debugInput.text = "Yolo!";
		PluginScript.Instance.resetAchievement();

		// The pack selector may not exist here, so it is only reset when present.
		if(PackSelectorCamera.instance!=null){
			PackSelectorCamera.instance.alreadyInitialized = false;
			ManagerUI.destroyObjects(PackSelectorCamera.instance.parent, string.Empty);
		}
	}

	public void debugError(){

		debugInput.text = "wd-lvl-gems";
	}

	/// <summary>
	/// The numeric values are fixed, so their order is kept if they are stored or compared as ints.
	/// </summary>
	public enum enumPanelToDisplay{Home=0,Settings=1,Quit=2,Play=3,Scores=4,Helpp=5};

}
