using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's texts by key, from Resources/texts.txt, one "key=text" a line. Many scripts and the
/// labels (TranslationCCText) read them at any time, so they are loaded on first use.
/// </summary>
public class TextManager
{
    public static Dictionary<string, string> translate = load();

    static Dictionary<string, string> load()
    {
        Dictionary<string, string> texts = new Dictionary<string, string>();
        read(texts, "texts");
        // A language with its own file (e.g. texts_French) overrides the English texts key by key;
        // any other language shows English.
        read(texts, "texts_" + Application.systemLanguage);
        return texts;
    }

    static void read(Dictionary<string, string> texts, string name)
    {
        TextAsset file = Resources.Load(name) as TextAsset;
        if (file == null)
        {
            return;
        }
        foreach (string line in file.text.Split('\n'))
        {
            int eq = line.IndexOf('=');
            if (eq > 0)
            {
                texts[line.Substring(0, eq)] = line.Substring(eq + 1).TrimEnd('\r');
            }
        }
    }
}
