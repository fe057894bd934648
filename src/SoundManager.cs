using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoundManager : MonoBehaviour {

    private static SoundManager _instance = null;

    public  List<AudioClip> listSound;
    public  List<AudioClip> listMusic;
    public AudioSource [] audioSourceMusics = new AudioSource[2];
    public AudioSource [] audioSourceEffects = new AudioSource[8];

    int effectCur = 0;

    bool fade2Music = false;

    public bool noSound;

    //Fade
    bool fadeStop = false;
    bool fadePlay = false;
    float timeCur;
    float timeFade;

    private SoundManager()
    {
    }

	public static SoundManager instance { get { return _instance; } }

    void Awake () {
        //Init single
        if (_instance != null && instance != this)
        {
            Destroy(this);
            Destroy(this.gameObject);
            return;
        }
        else
        {
            _instance = this;
        }

        DontDestroyOnLoad(instance);

        foreach(AudioSource audioMusic in audioSourceMusics)
        {
            audioMusic.spatialBlend = 0;
        }

        foreach (AudioSource audioEffect in audioSourceEffects)
        {
            audioEffect.spatialBlend = 0;
        }
    }

    public IEnumerator playSound(SoundType clip,float delay,bool loop = false)
    {
        yield return new WaitForSeconds(delay);

        playSound(clip, loop);
    }

    public int playSound(SoundType clip,bool loop = false)
    {
        if (SaveManager.instance.sound == false )
        {
            return -1;
        }

        audioSourceEffects[effectCur].clip = listSound[(int)clip];
        audioSourceEffects[effectCur].loop = loop;
        audioSourceEffects[effectCur].Play();

        int currentEffect = effectCur;        
        effectCur++;
        if (effectCur >= audioSourceEffects.Length)
        {
            effectCur = 0;
        }
        return currentEffect;
    }

    public void stopSoundLoop(int number)
    {
        if (number == -1)
        {
            return;
        }

        audioSourceEffects[number].loop = false;
        audioSourceEffects[number].Stop();


    }

    public void playMusic(MusicType clip, bool loop, float fade = 0)
    {
        if (SaveManager.instance.music == false || noSound)
        {
            return;
        }

        if (fade == 0)
        {
            audioSourceMusics[0].volume = 10;
            audioSourceMusics[0].clip = listMusic[(int)clip];
            audioSourceMusics[0].loop = loop;
            audioSourceMusics[0].Play();

            audioSourceMusics[0].loop = loop;
        }
        else
        {
            timeCur = 0;
            timeFade = fade;
            fadePlay = true;

            audioSourceMusics[0].volume = 0;
            audioSourceMusics[0].clip = listMusic[(int)clip];
            audioSourceMusics[0].loop = loop;
            audioSourceMusics[0].Play();
            audioSourceMusics[0].loop = loop;
        }
        
    }

    public void stopMusic(float fade = 0)
    {
        audioSourceMusics[0].Stop();
        audioSourceMusics[1].Stop();

        //do a fade stop music
        if (fade > 0)
        {
            fadeStop = true;
            timeFade = fade;
        }
        else
        {
            if (audioSourceMusics[0].clip != null)
            {
                audioSourceMusics[0].Stop();
            }              
        }        
    }

    public void pauseMusic()
    {
        if (SaveManager.instance.music == false || noSound)
        {
            return;
        }

        if (audioSourceMusics[0].clip != null)
        {
            audioSourceMusics[0].Pause();
        }        
    }

    public void resumeMusic()
    {
        if (SaveManager.instance.music == false || noSound)
        {
            return;
        }

        if (audioSourceMusics[0].clip != null)
        {
            audioSourceMusics[0].Play();
        }
    }

    public void vibrate()
    {
#if UNITY_ANDROID && !UNITY_EDITOR
        AndroidNative.vibrate();
#endif
    }
}
