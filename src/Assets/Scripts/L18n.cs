/*
 * Loads per-language text assets set in the inspector and serves translated strings through Get,
 * returning the input unchanged when no translation is stored. Awake first collects the assigned
 * assets into a list, then calls InitStringsList. GetLocalTexts picks the asset whose name equals
 * the system language's enum name. The translation dictionary and its flag are static, so every
 * instance reads the same strings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public partial class L18n : MonoBehaviour
{
	public TextAsset AfrikaansTexts;
	public TextAsset ArabicTexts;
	public TextAsset BasqueTexts;
	public TextAsset BelarusianTexts;
	public TextAsset BulgarianTexts;
	public TextAsset CatalanTexts;
	public TextAsset ChineseTexts;
	public TextAsset CzechTexts;
	public TextAsset DanishTexts;
	public TextAsset DutchTexts;
	public TextAsset EnglishTexts;
	public TextAsset EstonianTexts;
	public TextAsset FaroeseTexts;
	public TextAsset FinnishTexts;
	public TextAsset FrenchTexts;
	public TextAsset GermanTexts;
	public TextAsset GreekTexts;
	public TextAsset HebrewTexts;
	public TextAsset HugarianTexts;
	public TextAsset IcelandicTexts;
	public TextAsset IndonesianTexts;
	public TextAsset ItalianTexts;
	public TextAsset JapaneseTexts;
	public TextAsset KoreanTexts;
	public TextAsset LatvianTexts;
	public TextAsset LithuanianTexts;
	public TextAsset NorwegianTexts;
	public TextAsset PolishTexts;
	public TextAsset PortugueseTexts;
	public TextAsset RomanianTexts;
	public TextAsset RussianTexts;
	public TextAsset SerboCroatianTexts;
	public TextAsset SlovakTexts;
	public TextAsset SlovenianTexts;
	public TextAsset SpanishTexts;
	public TextAsset SwedishTexts;
	public TextAsset ThaiTexts;
	public TextAsset TurkishTexts;
	public TextAsset UkrainianTexts;
	public TextAsset VietnameseTexts;
	public TextAsset UnknownTexts;
	/// <summary>
	/// Private and not serialized, so it is built in the constructor to be non-null before Awake
	/// fills it.
	/// </summary>
	private List<TextAsset> Texts;

	[NonSerialized] private static bool isStringsInitialized;

    /// <summary>
    /// Static and shared by all instances, mapping source text to translated text.
    /// </summary>
    [NonSerialized]   static Dictionary<string, string> strings = new Dictionary<string, string>();

    public L18n()
    {
        this.Texts = new List<TextAsset>();
    }

	/// <summary>
	/// Adds only assigned assets, in field order. The Unity null comparison also skips destroyed or
	/// missing references. The list is never cleared, so a second call would add duplicates.
	/// </summary>
	private void InitTextsList()
	{
		if (null != AfrikaansTexts) Texts.Add(AfrikaansTexts);
		if (null != ArabicTexts) Texts.Add(ArabicTexts);
		if (null != BasqueTexts) Texts.Add(BasqueTexts);
		if (null != BelarusianTexts) Texts.Add(BelarusianTexts);
		if (null != BulgarianTexts) Texts.Add(BulgarianTexts);
		if (null != CatalanTexts) Texts.Add(CatalanTexts);
		if (null != ChineseTexts) Texts.Add(ChineseTexts);
		if (null != CzechTexts) Texts.Add(CzechTexts);
		if (null != DanishTexts) Texts.Add(DanishTexts);
		if (null != DutchTexts) Texts.Add(DutchTexts);
		if (null != EnglishTexts) Texts.Add(EnglishTexts);
		if (null != EstonianTexts) Texts.Add(EstonianTexts);
		if (null != FaroeseTexts) Texts.Add(FaroeseTexts);
		if (null != FinnishTexts) Texts.Add(FinnishTexts);
		if (null != FrenchTexts) Texts.Add(FrenchTexts);
		if (null != GermanTexts) Texts.Add(GermanTexts);
		if (null != GreekTexts) Texts.Add(GreekTexts);
		if (null != HebrewTexts) Texts.Add(HebrewTexts);
		if (null != HugarianTexts) Texts.Add(HugarianTexts);
		if (null != IcelandicTexts) Texts.Add(IcelandicTexts);
		if (null != IndonesianTexts) Texts.Add(IndonesianTexts);
		if (null != ItalianTexts) Texts.Add(ItalianTexts);
		if (null != JapaneseTexts) Texts.Add(JapaneseTexts);
		if (null != KoreanTexts) Texts.Add(KoreanTexts);
		if (null != LatvianTexts) Texts.Add(LatvianTexts);
		if (null != LithuanianTexts) Texts.Add(LithuanianTexts);
		if (null != NorwegianTexts) Texts.Add(NorwegianTexts);
		if (null != PolishTexts) Texts.Add(PolishTexts);
		if (null != PortugueseTexts) Texts.Add(PortugueseTexts);
		if (null != RomanianTexts) Texts.Add(RomanianTexts);
		if (null != RussianTexts) Texts.Add(RussianTexts);
		if (null != SerboCroatianTexts) Texts.Add(SerboCroatianTexts);
		if (null != SlovakTexts) Texts.Add(SlovakTexts);
		if (null != SlovenianTexts) Texts.Add(SlovenianTexts);
		if (null != SpanishTexts) Texts.Add(SpanishTexts);
		if (null != SwedishTexts) Texts.Add(SwedishTexts);
		if (null != ThaiTexts) Texts.Add(ThaiTexts);
		if (null != TurkishTexts) Texts.Add(TurkishTexts);
		if (null != UkrainianTexts) Texts.Add(UkrainianTexts);
		if (null != VietnameseTexts) Texts.Add(VietnameseTexts);
		if (null != UnknownTexts) Texts.Add(UnknownTexts);
	}

	/// <summary>
	/// Compares asset names with the SystemLanguage enum name, so an asset meant for French must be
	/// named exactly "French". It returns the first match in list order, or null if none matches.
	/// </summary>
	private TextAsset GetLocalTexts()
	{
		string lang = (Application.systemLanguage).ToString();
		foreach (TextAsset text in Texts)
		{
			if (text.name == lang)
			{
				return text;
			}
		}
		return null;
	}

	/// <summary>
	/// The order matters: the text list is filled before InitStringsList runs.
	/// </summary>
	public virtual void  Awake()
	{
		InitTextsList();
		InitStringsList();
	}

	/// <summary>
	/// A missing key falls back to the key itself, so untranslated text still shows. A null
	/// argument makes ContainsKey throw ArgumentNullException.
	/// </summary>
	public virtual string Get(string text)
	{
		return !strings.ContainsKey(text) ? text : strings[text];
	}
}
