/*
 * Keeps one lazily created instance that, after platform sign-in succeeds, loads achievements and
 * then reports progress on one achievement. It also wraps player settings and records stored in
 * PlayerPrefs. Each setter writes an int and saves at once, and each getter returns a default when
 * its key is absent.
 */
using UnityEngine;
using System;
using UnityEngine.SocialPlatforms;



[System.Serializable]
public class SocialGame
{
	[NonSerialized]
	private static SocialGame instance;
	
	private bool HAS_SHOOTER_ACH = false;
	private string BLOOD_KEY = "redBlood";
	private string ENDLESSSCORE_KEY = "endlessScore";
	private string ENDLESSTIME_KEY = "endlessTime";
	private string TOTALTIME_KEY = "totalTime";
	private string REACHEDLEVEL_KEY = "reachedLevel";


	private SocialGame()
	{
	}

	public static SocialGame GetInstance()
	{
		if (instance == null)
			instance = new SocialGame();

		return instance;
	}

	/// <summary>
	/// Takes the sign-in result; on success it starts loading achievements, and that load calls
	/// ProcessLoadedAchievements when done.
	/// </summary>
	public virtual void ProcessAuthentication(bool success) {
		if (success) {
			Debug.Log ("Authenticated, checking achievements");
			Social.LoadAchievements(ProcessLoadedAchievements);

		}
		else
			Debug.Log ("Failed to authenticate");
	}
	
	/// <summary>
	/// The loaded array is used only to log its count.
	/// </summary>
	public virtual void ProcessLoadedAchievements (IAchievement[] achievements) {
		if (achievements.Length == 0)
			Debug.Log ("Error: no achievements found");
		else
			Debug.Log ("Got " + achievements.Length + " achievements");

		
		// Reports 100 percent for this one ID whatever was loaded, even when no achievements were
		// found.
		Social.ReportProgress("Achievement01", 100.0f, result => {
			if (result)
				Debug.Log ("Successfully reported achievement progress");
			else
				Debug.Log ("Failed to report achievement");
		});
	}



	
	#region wrappers

	private bool HasShooterAchievement
	{
		get { return false; }
	}
	
	public virtual bool IsRedBloodEnabled
	{
		// A missing key reads as true, so red blood is on by default; any stored value other than
		// 1 reads as off.
		get { return !PlayerPrefs.HasKey (BLOOD_KEY) || PlayerPrefs.GetInt (BLOOD_KEY) == 1; }
		set
		{
			// Stored as an int because PlayerPrefs has no bool type: true is 1 and false is 0.
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(BLOOD_KEY, intValue);
			PlayerPrefs.Save();
		}
	}

	public virtual int EndlessHighscore
	{	
		get { return PlayerPrefs.HasKey (ENDLESSSCORE_KEY) ? PlayerPrefs.GetInt (ENDLESSSCORE_KEY) : 0; }
		set 
		{ 
			PlayerPrefs.SetInt(ENDLESSSCORE_KEY, value);
			PlayerPrefs.Save();
		}
	}
	
	public virtual int EndlessHighSurvivalTime{
		get { return PlayerPrefs.HasKey (ENDLESSTIME_KEY) ? PlayerPrefs.GetInt (ENDLESSTIME_KEY) : 0; }
		set 
		{ 
			PlayerPrefs.SetInt(ENDLESSTIME_KEY, value);
			PlayerPrefs.Save();
		}
	}

	public virtual int TotalTimePlayed{
		get { return PlayerPrefs.HasKey (TOTALTIME_KEY) ? PlayerPrefs.GetInt (TOTALTIME_KEY) : 0; }
		set 
		{ 
			PlayerPrefs.SetInt(TOTALTIME_KEY, value);
			PlayerPrefs.Save();
		}
	}
	
	public virtual int MaxLevelReached
	{
		// Defaults to 1 when unset, while the other stored counters default to 0.
		get { return PlayerPrefs.HasKey (REACHEDLEVEL_KEY) ? PlayerPrefs.GetInt (REACHEDLEVEL_KEY) : 1; }
		set 
		{ 
			PlayerPrefs.SetInt(REACHEDLEVEL_KEY, value);
			PlayerPrefs.Save();
		}
	}

	#endregion
}
