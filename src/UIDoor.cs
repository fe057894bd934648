/*
 * Drives a two-panel door transition in which the up and down objects slide apart to open and meet
 * at y 0 to close, easing over DELAY seconds. Open and Close only start coroutines; these wait
 * their delay, store the start time, raise the opening or closing flag and play the door sound,
 * and Update animates from that time. When a close finishes, the flags it stored choose what
 * follows: reopening onto the Play or Home panel, or loading the next scene.
 */
using UnityEngine;
using System.Collections;

public class UIDoor : MonoBehaviour 
{
	public GameObject up;
	public GameObject down;
	private static UIDoor _instance;
	public static UIDoor instance
	{
		get 
		{
			return _instance;	
		}
	}
	
	public GameObject labelLoading;
	private bool goToGame;
	private bool isClosing;
	
	private void Awake()
	{		
		// A later copy removes itself, so the static instance keeps pointing at the first door.
		if (_instance != null && _instance != this)
		{
		   Destroy(this);
		   Destroy(this.gameObject);
		   return;
		}
		 else
		 {
		   _instance = this;
		   // DontDestroyOnLoad on the component keeps its GameObject across scene loads.
		   DontDestroyOnLoad(this);
		}
		
	}
	
	IEnumerator OpenNow(bool loadNextScene, float delay, bool loadPS = false, bool goToGame = false)
	{
		yield return new WaitForSeconds(delay);
		
		this.loadPS = loadPS;
		// The start time is taken after the wait, so the animation begins at progress 0 rather
		// than partway.
		timeStart = Timer.getTime();
		opening = true;
		this.goToGame = goToGame;
		SoundManager.instance.playSound(SoundType.SFX_DOOR, false);
		
	}
	
	float DELAY = 0.75f;
	
	private float timeStart;
	private bool opening = false;
	private bool closing = false;
	private bool loadNextScene = false;
	private bool loadPS = false;
	private bool returnToHome = false;
	public void Open(bool now, float delay, bool loadPS = false, bool goToGame = false)
	{
		StartCoroutine(OpenNow(loadNextScene, delay, loadPS, goToGame));
	}
	
	IEnumerator CloseNow(bool loadNextScene, float delay, bool loadPS, bool returnToHome)
	{
		// Set before the wait so a second Close during the delay is rejected by the guard in
		// Close; Update clears it when the close finishes. Open has no such guard.
		isClosing = true;
		yield return new WaitForSeconds(delay);
		this.loadPS = loadPS;
		this.loadNextScene = loadNextScene;
		this.returnToHome = returnToHome;
		timeStart = Timer.getTime();
		closing = true;
		SoundManager.instance.playSound(SoundType.SFX_DOOR, false);
	}
	
	public void Close(bool now, float delay, bool loadNextScene, bool loadPS = false, bool returnToHome = false)
	{
		if (isClosing) return;
		StartCoroutine(CloseNow(loadNextScene, delay, loadPS, returnToHome));
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
		// Fraction of DELAY elapsed: 0.375 s after the start gives 0.5. It is computed every frame
		// but only used while a flag is raised.
		float progress = (Timer.getTime() - timeStart)/DELAY;
	
		if(opening)
		{
			if(Timer.getTime() - timeStart > DELAY)
			{
				opening = false;
				up.transform.localPosition = new Vector3(up.transform.localPosition.x, 1.2f, up.transform.localPosition.z);
			    down.transform.localPosition = new Vector3(down.transform.localPosition.x, -1.2f, down.transform.localPosition.z);
				// Ads appear after opening when the door was opened for the Play panel, or when
				// going to the game from the menu.
				if(loadPS || (goToGame && ManagerVars.fromMenu))
				{
 					if(GameManager.instance)
					{											
						GameManager.instance.adsSpriteHolder.SetActive(true);
						GameManager.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().indexPubPluginScript = 0;
				        GameManager.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().useForBG = true;
					}
				
				    if(ManagerMenu.instance)
					{					
						ManagerMenu.instance.adsSpriteHolder.SetActive(true);
						ManagerMenu.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().indexPubPluginScript = 0;
				        ManagerMenu.instance.adsSpriteHolder.GetComponentInChildren<AdsSprite>().useForBG = true;
					}
					
					PluginScript.Instance.showPub(0, 0, 0);
			    }
			}
			else if(progress > 0)
			{				
                // The loading label hides once progress passes 0.3, about 0.225 s into the
                // opening.
                if(progress > 0.3f && labelLoading.active)
                    labelLoading.SetActiveRecursively(false);
				// Both halves move by the same eased offset, from 0 to 1.2, in opposite
				// directions.
				up.transform.localPosition = new Vector3(up.transform.localPosition.x, Interpolate.EaseInOutExpo(0, 1.2f, progress, 1), up.transform.localPosition.z);
			    down.transform.localPosition = new Vector3(down.transform.localPosition.x, -Interpolate.EaseInOutExpo(0, 1.2f, progress, 1), down.transform.localPosition.z);
			}	
		}
		
		if(closing)
		{
			if(Timer.getTime() - timeStart > DELAY)
			{
				closing = false;
				up.transform.localPosition = new Vector3(up.transform.localPosition.x, 0, up.transform.localPosition.z);
			    down.transform.localPosition = new Vector3(down.transform.localPosition.x, 0, down.transform.localPosition.z);
				
				isClosing = false;
				// After a close with loadPS, the door reopens at once with loadPS true, so the end
				// of that opening shows the ad sprite and calls showPub.
				if(loadPS)
				{
				    HomePlayer.instance.deactivate();
				    if(ManagerMenu.instance != null)
				    {
				        instance.Open(true, 0, true);
				    }
				    ManagerMenu.instance.switchDisplay(ManagerMenu.enumPanelToDisplay.Play, true);
				}			
				
				if(returnToHome)
				{
				    if(ManagerMenu.instance != null)
				    {
				        instance.Open(true, 0, false);
				    }
				    ManagerMenu.instance.switchDisplay(ManagerMenu.enumPanelToDisplay.Home, true);
				}
				
				// Before loading, the pack UI is hidden and the Spotlight objects under the pack
				// selector are destroyed.
				if(loadNextScene)
				{
				    if(ManagerMenu.instance != null)
                    {
                        ManagerMenu.instance.UIPacks.SetActiveRecursively(false);
                        ManagerUI.destroyObjects(PackSelectorCamera.instance.parent, "Spotlight");
                        if(HomePlayer.instance != null)
                        {
                            HomePlayer.instance.deactivate();
                        }
                    }
				    ManagerVars.loadNextSceneAfterDoor();
				}
			}
			else if(progress > 0)
			{
				// Closing mirrors opening: 1.2 minus the eased offset brings each half from 1.2
				// back to 0.
				up.transform.localPosition = new Vector3(up.transform.localPosition.x, 1.2f - Interpolate.EaseInOutExpo(0, 1.2f, progress, 1), up.transform.localPosition.z);
			    down.transform.localPosition = new Vector3(down.transform.localPosition.x, -1.2f + Interpolate.EaseInOutExpo(0, 1.2f, progress, 1), down.transform.localPosition.z);
			
			// The loading label reappears once progress passes 0.7, about 0.525 s into the close.
			if(progress > 0.7f && !labelLoading.active) labelLoading.SetActiveRecursively(true);
			}
		}
	}
}
