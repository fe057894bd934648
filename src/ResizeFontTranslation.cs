/*
 * Adjusts a localized text object once for the device language. resize reads
 * Application.systemLanguage, and at most one language block runs because that value is a single
 * enum; the Chinese block accepts three variants. The block that runs multiplies localScale by its
 * percentage field divided by 100. For Japanese, Korean and Chinese it may also set an absolute
 * local y. Start calls resize, and the resized flag makes an earlier direct call the one that
 * counts.
 */
using UnityEngine;

public class ResizeFontTranslation : MonoBehaviour {
	
		/// <summary>
		/// Percentages where 100 means unchanged; for these five only values under 100 are applied,
		/// so 110 is ignored and 80 shrinks scale 1 to 0.8.
		/// </summary>
		public float JapaneseResize = 100;
		public float FrenchResize = 100;
		public float KoreanResize = 100;
		public float ChineseResize = 70;
		public float GermanResize = 100;
		
		/// <summary>
		/// -1.111111f means keep the current local y; any other value replaces y outright rather
		/// than offsetting it, so 0.5 moves y to 0.5 whatever it was.
		/// </summary>
		public float YJapanese =-1.111111f;
		public float YKorean = -1.111111f;
		public float YChinese = -1.111111f;
		
		/// <summary>
		/// Id, Tr, Hu and Ro are applied whenever they differ from 100, so they can enlarge as
		/// well; Pl, Da, Es, Fi, It, Nl, No, PtRbr and Sv are applied only below 100.
		/// </summary>
		public float IdResize = 100;
		public float PlResize = 100;
		public float TrResize = 100;
		public float DaResize = 100;
		public float EsResize = 100;
		public float FiResize = 100;
		public float HuResize = 100;
		public float ItResize = 100;
		public float NlResize = 100;
		public float NoResize = 100;
		public float PtRbrResize = 100;
		public float RoResize = 100;
		public float SvResize =100;
		
		/// <summary>
		/// El and Thh take any value other than 100, so Thh at 120 grows scale 0.5 to 0.6; Ru is
		/// applied only below 100.
		/// </summary>
		public float ElResize = 100;
		public float ThhResize = 120;
		public float RuResize = 100;
	
	/// <summary>
	/// Set by the first resize call so the multiplication is never compounded; nothing clears it,
	/// so a second call never re-applies the scaling.
	/// </summary>
	bool resized;
	
	/// <summary>
	/// Multiplies the current scale once: ChineseResize 70 on scale 1 gives 0.7, and a later
	/// call (Start after a direct call) changes nothing. Only x and y are scaled.
	/// </summary>
	public void resize()
	{
		if(resized) return;
		// Set before any language check, so a language with no block also counts as done.
		resized = true;
		if(Application.systemLanguage == SystemLanguage.French)
		{
			if(FrenchResize < 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(FrenchResize/100), transform.localScale.y*(FrenchResize/100), transform.localScale.z);
			}
		}
		
		if(Application.systemLanguage == SystemLanguage.Russian)
		{
			if(RuResize < 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(RuResize/100), transform.localScale.y*(RuResize/100), transform.localScale.z);
			}
		}
		
		if(Application.systemLanguage == SystemLanguage.Thai)
		{
			// Thai compares with != rather than < 100, so its default of 120 enlarges: scale 1
			// becomes 1.2.
			if(ThhResize != 100 )
			{
				transform.localScale = new Vector3(transform.localScale.x*(ThhResize/100), transform.localScale.y*(ThhResize/100), transform.localScale.z);
			}
		}
		
		if(Application.systemLanguage == SystemLanguage.Greek)
		{
			if(ElResize != 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(ElResize/100), transform.localScale.y*(ElResize/100), transform.localScale.z);
			}
		}
		
		if(Application.systemLanguage == SystemLanguage.Turkish)
		{
			if(TrResize != 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(TrResize/100), transform.localScale.y*(TrResize/100), transform.localScale.z);
			}
		}
		
		
		if(Application.systemLanguage == SystemLanguage.Indonesian)
		{
			if(IdResize != 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(IdResize/100), transform.localScale.y*(IdResize/100), transform.localScale.z);
			}
		}
		
		if(Application.systemLanguage == SystemLanguage.Polish)
		{
			if(PlResize < 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(PlResize/100), transform.localScale.y*(PlResize/100), transform.localScale.z);
			}
		}
		
		if(Application.systemLanguage == SystemLanguage.German)
		{
			if(GermanResize < 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(GermanResize/100), transform.localScale.y*(GermanResize/100), transform.localScale.z);
			}
		}
		
		if(Application.systemLanguage == SystemLanguage.Japanese)
		{			
				if(JapaneseResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(JapaneseResize/100), transform.localScale.y*(JapaneseResize/100), transform.localScale.z);
			    }
			
			    // The check is exact float equality, so the field must hold exactly -1.111111f to
			    // leave y alone.
			    if(YJapanese != -1.111111f)
			    {
				    transform.localPosition = new Vector3(transform.localPosition.x, YJapanese, transform.localPosition.z);
			    }			
		}
		
		
		if(Application.systemLanguage == SystemLanguage.Korean)
		{			
			if(KoreanResize < 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(KoreanResize/100), transform.localScale.y*(KoreanResize/100), transform.localScale.z);
			}
			
			if(YKorean != -1.111111f)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, YKorean, transform.localPosition.z);
			}			
		}
		
		// One block covers Chinese, ChineseSimplified and ChineseTraditional, all sharing
		// ChineseResize, so with its default of 70 these devices shrink x and y to 70 percent.
		if(Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified || Application.systemLanguage == SystemLanguage.ChineseTraditional)
		{			
			if(ChineseResize < 100)
			{
				transform.localScale = new Vector3(transform.localScale.x*(ChineseResize/100), transform.localScale.y*(ChineseResize/100), transform.localScale.z);
			}
			
			 if(YChinese != -1.111111f)
			{
				transform.localPosition = new Vector3(transform.localPosition.x, YChinese, transform.localPosition.z);
			}			
		}
		
		if(Application.systemLanguage == SystemLanguage.Danish)
		{
				if(DaResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(DaResize/100), transform.localScale.y*(DaResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Spanish)
		{
				if(EsResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(EsResize/100), transform.localScale.y*(EsResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Finnish)
		{
				if(FiResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(FiResize/100), transform.localScale.y*(FiResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Hungarian)
		{
				if(HuResize != 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(HuResize/100), transform.localScale.y*(HuResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Italian)
		{
				if(ItResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(ItResize/100), transform.localScale.y*(ItResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Dutch)
		{
				if(NlResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(NlResize/100), transform.localScale.y*(NlResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Norwegian)
		{
				if(NoResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(NoResize/100), transform.localScale.y*(NoResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Portuguese)
		{
				if(PtRbrResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(PtRbrResize/100), transform.localScale.y*(PtRbrResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Romanian)
		{
				if(RoResize != 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(RoResize/100), transform.localScale.y*(RoResize/100), transform.localScale.z);
			    }
		}
		
		if(Application.systemLanguage == SystemLanguage.Swedish)
		{
				if(SvResize < 100)
			    {
				    transform.localScale = new Vector3(transform.localScale.x*(SvResize/100), transform.localScale.y*(SvResize/100), transform.localScale.z);
			    }
		}
	}
	
	/// <summary>
	/// Start is the default trigger for the one-time adjustment; objects nobody resizes by hand
	/// still adapt here.
	/// </summary>
	void Start()
	{
		resize();
	}
}
