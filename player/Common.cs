// What every scene holds: the engine's part of building objects, the main camera, the kept managers, labels.
using System;
using UnityEngine;

static class Common
{
    // A child object of parent (or a root object) at the parent's origin, with the given components.
    public static GameObject Obj(string name, GameObject parent, params Type[] components)
    {
        GameObject go = new GameObject(name);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;
        }
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    // The camera tagged "MainCamera" with what the code gets from Camera.main; the scene fills
    // DeactivateList.objs and StaticGetChild.t.
    public static Camera MainCamera()
    {
        GameObject go = Obj("Main Camera", null, typeof(Camera), typeof(NoiseEffect), typeof(NoiseEffectRandom),
            typeof(DeactivateList), typeof(StaticGetChild));
        go.tag = "MainCamera";
        go.GetComponent<DeactivateList>().objs = new System.Collections.Generic.List<GameObject>();
        go.transform.position = new Vector3(0, 0, -10);
        return go.GetComponent<Camera>();
    }

    // The DontDestroyOnLoad managers, created by the first scene only: later scenes find them kept.
    public static void KeptManagers()
    {
        if (ManagerVars.instance != null) return;
        Obj("PluginScript", null, typeof(PluginScript));   // first: ManagerCloud.Awake calls it
        Obj("ManagerVars", null, typeof(ManagerVars));
        Obj("SaveManager", null, typeof(SaveManager));
        GameObject sm = Obj("SoundManager", null, typeof(SoundManager));
        SoundManager s = sm.GetComponent<SoundManager>();
        s.listSound = new System.Collections.Generic.List<AudioClip>();
        foreach (string n in Enum.GetNames(typeof(SoundType))) s.listSound.Add(Clip(n));
        s.listMusic = new System.Collections.Generic.List<AudioClip>();
        foreach (string n in Enum.GetNames(typeof(MusicType))) s.listMusic.Add(Clip(n));
        for (int i = 0; i < s.audioSourceMusics.Length; i++)
            s.audioSourceMusics[i] = Obj("music" + i, sm, typeof(AudioSource)).GetComponent<AudioSource>();
        for (int i = 0; i < s.audioSourceEffects.Length; i++)
            s.audioSourceEffects[i] = Obj("effect" + i, sm, typeof(AudioSource)).GetComponent<AudioSource>();
        Obj("ManagerCloud", null, typeof(ManagerCloud));
        Obj("ManagerAchievments", null, typeof(ManagerAchievments));
        GameObject door = Obj("UIDoor", null, typeof(UIDoor));
        UIDoor d = door.GetComponent<UIDoor>();
        d.up = Obj("DoorUp", door, typeof(UISprite));
        d.down = Obj("DoorDown", door, typeof(UISprite));
        d.labelLoading = Label("LabelLoading", door, "Loading").gameObject;
    }

    public static AudioClip Clip(string name)
    {
        AudioClip c = new AudioClip();
        c.name = name;
        c.length = 2;   // a blank clip: a plain 2 s, so an effect stops playing some time after it was heard
        return c;
    }

    static UIFont latin, japanese, chinese, korean;

    static UIFont Font(string name)
    {
        return Engine.CreatePrefab(name).AddComponent<UIFont>();
    }

    // A label: TranslationCCText gives it the font of Japanese, Chinese, Korean and, when its text is a
    // TextManager key, translates it (ResizeFontTranslation then sizes it for the language).
    public static UILabel Label(string name, GameObject parent, string text)
    {
        if (latin == null)
        {
            latin = Font("FontLatin"); japanese = Font("FontJapanese"); chinese = Font("FontChinese"); korean = Font("FontKorean");
        }
        GameObject go = Obj(name, parent, typeof(UILabel));
        UILabel l = go.GetComponent<UILabel>();
        l.text = text;
        l.font = latin;
        TranslationCCText t = go.AddComponent<TranslationCCText>();
        t.FontJap = japanese; t.FontChinese = chinese; t.FontKorean = korean;
        t.translateMe = TextManager.translate.ContainsKey(text);
        if (t.translateMe) go.AddComponent<ResizeFontTranslation>();
        return l;
    }

    // An NGUI button: clicking it sends `message` (the player's `press MESSAGE`); its label shows labelKey.
    public static GameObject Button(string message, GameObject parent, string labelKey)
    {
        GameObject go = Obj(message, parent, typeof(ButtonMessage));
        go.GetComponent<ButtonMessage>().message = message;
        if (labelKey != null) Label(message, go, labelKey);
        return go;
    }
}

// What an NGUI button holds here: the message its click sends. `screen` lists the active ones.
public class ButtonMessage : MonoBehaviour
{
    public string message;
}
