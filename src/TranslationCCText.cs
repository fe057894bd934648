/*
 * Adapts a UILabel at Start or when init is called. For Japanese, Chinese or Korean system
 * languages it swaps in the matching font if one is assigned. Then, when translateMe is set, it
 * replaces the text by looking it up in TextManager.translate.
 */
using UnityEngine;

public class TranslationCCText : MonoBehaviour {
	
	public UIFont FontJap;
	public UIFont FontChinese;
	public UIFont FontKorean;


	
	public bool translateMe = true;
	
	void Start () 
	{
		init();
	}
	
	public void init()
	{
	if(GetComponent<UILabel>() != null)
	{
		if(Application.systemLanguage == SystemLanguage.Japanese)
		{
			if(FontJap != null)
			{
				GetComponent<UILabel>().font = FontJap;
			}
		}
		else if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
	    {	
	    	if(FontChinese != null)
			{
				GetComponent<UILabel>().font = FontChinese;
			}
	    }
	    else if(Application.systemLanguage == SystemLanguage.Korean)
		{
			if(FontKorean != null) GetComponent<UILabel>().font = FontKorean;
		}
		
		if(translateMe)
		{	
			if(GetComponent<UILabel>() != null)
			{
				// The label's current text is the key, so a second init looks up the already
				// translated text.
				string key = GetComponent<UILabel>().text;
				GetComponent<UILabel>().text = TextManager.translate[key];
			}
		}
		}
	}
}
