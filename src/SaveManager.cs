/*
 * Keeps the music and sound on/off settings in a singleton kept across scene loads, reading them
 * from PlayerPrefs (default on) in Start and writing each change straight back through the music
 * and sound properties. setMusic and setSFX toggle a setting from the menu; setMusic also stops or
 * starts the menu music, and both refresh the menu check boxes.
 */
using UnityEngine;

public class SaveManager : MonoBehaviour {

    bool _music,_sound;

    public bool deleteAll = false;

    static SaveManager _instance = null;

    public static SaveManager instance { get { return _instance;} set{_instance = value;}}

    void Awake()
    {
        // Any second copy destroys itself and its GameObject so only the first instance stays.
        if (instance != null && instance != this)
        {
            Destroy(this);
            Destroy(this.gameObject);
        }
        else
        {
            instance = this;
            DontDestroyOnLoad(this);
        }
    }

    // Use this for initialization
    void Start () {
        //Init single
        if (_instance == null)
        {
            _instance = this;
        }

        //delete
        if (deleteAll)
        {
            // With deleteAll set, every PlayerPrefs key is wiped before load, so both settings go
            // back to their default of on.
            PlayerPrefs.DeleteAll();
            PlayerPrefs.Save();
        }

        DontDestroyOnLoad(_instance);

        //load all save
        load();        
	}

    //init all
    public void load()
    {
        //sound and music
        _music = PlayerPrefs.GetInt("music", 1) == 1;
        _sound = PlayerPrefs.GetInt("sound", 1) == 1;
    }



    ////sound and music
    public bool music { get { return _music; } set { _music = value; PlayerPrefs.SetInt("music", _music ? 1 : 0); PlayerPrefs.Save(); } }
    public bool sound { get { return _sound; } set { _sound = value; PlayerPrefs.SetInt("sound", _sound ? 1 : 0); PlayerPrefs.Save(); } }
    public void setMusic()
    {
        if (music == true)
        {
            music = false;
            SoundManager.instance.stopMusic(0);
                    }
        else
        {
            music = true;
            SoundManager.instance.playMusic(MusicType.Menu,true,0);
                    }
        ManagerMenu.instance.loadCheckBox();                
    }

    public void setSFX()
    {
        if (sound == true)
        {
            
            sound = false;
            
                    }
        else
        {
            sound = true;

        }
        ManagerMenu.instance.loadCheckBox();    
    }

    
}
