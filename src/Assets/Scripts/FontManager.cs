/*
 * Chooses font assets and point sizes from four tiers set by the screen's pixel count (width times
 * height), using three ascending cutoffs; every getter reads the current resolution on each
 * access. For example, 800x600 gives 480000, which is not below midCutoff, so the medium tier
 * applies (littleMedFont, size 20).
 */
using System;
using UnityEngine;

[Serializable]
public class FontManager : MonoBehaviour
{
	public Font littleLowFont;
	public Font bigLowFont;
	public Font littleMidLowFont;
	public Font bigMidLowFont;
	public Font littleMedFont;
	public Font bigMedFont;
	public Font littleHighFont;
	public Font bigHighFont;
	/// <summary>
	/// Each cutoff is an exclusive upper bound, so 640x390 (exactly 249600) already falls in the
	/// mid-low tier.
	/// </summary>
	public int midLowCutoff = 249600;
	public int midCutoff = 480000;

	public int highCutoff = 1880064;
	public virtual Font littleFont
	{
		get
		{
			return ((Screen.width * Screen.height < highCutoff) ? ((Screen.width * Screen.height < midCutoff) ? ((Screen.width * Screen.height < midLowCutoff) ? littleLowFont : littleMidLowFont) : littleMedFont) : littleHighFont);
		}
	}

	public virtual Font bigFont
	{
		get
		{
			return ((Screen.width * Screen.height < highCutoff) ? ((Screen.width * Screen.height < midCutoff) ? ((Screen.width * Screen.height < midLowCutoff) ? bigLowFont : bigMidLowFont) : bigMedFont) : bigHighFont);
		}
	}

	public virtual float littleFontSize
	{
		get
		{
			// 1920x1080 gives 2073600, at or above highCutoff, so this returns 42.
			return ((Screen.width * Screen.height < highCutoff) ? ((Screen.width * Screen.height < midCutoff) ? ((Screen.width * Screen.height < midLowCutoff) ? 16 : 18) : 20) : 42);
		}
	}

	public virtual float bigFontSize
	{
		get
		{
			return ((Screen.width * Screen.height < highCutoff) ? ((Screen.width * Screen.height < midCutoff) ? ((Screen.width * Screen.height < midLowCutoff) ? 24 : 34) : 44) : 72);
		}
	}
}
