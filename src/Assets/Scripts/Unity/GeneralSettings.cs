/*
 * Keeps the game's player settings, level progress, statistics and achievement flags in Unity's
 * PlayerPrefs, behind one shared object that GetInstance creates on first use. Stored properties
 * look up their key on every get and fall back to a fixed default when the key is absent. Their
 * setters write the value and call PlayerPrefs.Save at once. Booleans are kept as the ints 1 and
 * 0, and per-level scores and stars use keys built from the level number. Pad sensitivity is the
 * one stored value cached in memory, and device checks such as the tablet test supply the
 * beginner-mode default.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;





[System.Serializable]
public class GeneralSettings
{
	/// <summary>
	/// Holds the shared object; it is assigned only when null, so after the first GetInstance call
	/// it is never replaced.
	/// </summary>
	[NonSerialized]
	private static GeneralSettings instance;
	
	/// <summary>
	/// Each string below names a PlayerPrefs entry; changing one means data saved under the old key
	/// is no longer read, and that setting falls back to its default.
	/// </summary>
	private string AUDIO_KEY = "audio";
	private string MUSIC_KEY = "music";
	private string BLOOD_KEY = "redBlood";
	private string LEFTHANDED_KEY = "leftHanded";
	private string BEGINNERMODE_KEY = "beginnerMode";
	private string ENDLESSSCORE_KEY = "endlessScore";
	private string ENDLESSTIME_KEY = "endlessTime";
	private string TOTALTIME_KEY = "totalTime";
	private string TOTAL_LAUNCHES_KEY = "totalLaunches";
	private string ASKFORREVIEW_OK_PRESSED_KEY = "askForReviewOKPressed";
	private string ASKFORREVIEW_LAST_SHOWN_TIME_KEY = "askForReviewLastShownTime";
	private string REACHEDLEVEL_KEY = "reachedLevel";
	private string TUTORIAL_KEY = "tutorialDone";
	private string STATS_TIMEPLAYED_KEY = "statsTimePlayed";
	private string LITTLE_TIME_ACHIEVEMENT_KEY = "statsLittleTimePlayedAchievement";
	private string BIG_TIME_ACHIEVEMENT_KEY = "statsBigTimePlayedAchievement";
	private string STATS_SOLDIERS_KILLED_KEY = "statsSoldiersKilled";
	private string LITTLE_KILLS_ACHIEVEMENT_KEY = "statsLittleKillsAchievement";
	private string BIG_KILLS_ACHIEVEMENT_KEY = "statsBigKillsAchievement";
	private string SLEDGEHAMMER_ACHIEVEMENT_KEY = "trollSeldgAchievement";
	private string TANK_AK_ACHIEVEMENT_KEY = "tankAKLoolAchievement";
	private string TANK_MG_ACHIEVEMENT_KEY = "tankMGGYAYAYAchievement";
	private string HEALTHY_BUDDY_ACHIEVEMENT_KEY = "healthyBuddyAchievement";
	private string UNTOUCHABLE_ACHIEVEMENT_KEY = "untouchableAchievement";
	private string STEEL_ACHIEVEMENT_KEY = "steelAchievement";
	private string SHOOTER_ACHIEVEMENT_KEY = "shooterAchievement";
	private string PEACEMAKER_ACHIEVEMENT_KEY = "peacemakerAchievement";
	private string SNIPER_ACHIEVEMENT_KEY = "snippppperAchievement";
	private string LOOSER_ACHIEVEMENT_KEY = "looserAchievement";
	private string TUTORIAL_COMPLETED_KEY = "tutorialCompleted";

	
	// RevMob settings
	public Dictionary<string, string> revMobAppIDs = new Dictionary<string, string>();
	/// <summary>
	/// These ad fields are not written to PlayerPrefs, so they start at these values whenever the
	/// object is created and live only in memory.
	/// </summary>
	public bool shouldShowRevMobAd = true;
	public float timeWhenAdLastShown = 0;
	public float timeBetweenAds = 30;

	
	private string FIRST_TIME_WITH_MG_KEY = "firstTimeWithMG";
	private string FIRST_TIME_WITH_BZ_KEY = "firstTimeWithBZ";

	// app version
	public string version = "1.1";

	
	// Settings for ad services
	public readonly string tapgageInterstitialAdSlotId = "236";
	public readonly string tapgageOfferWallSlotId = "237";



	public readonly int totalNumberOfLevels = 12;
	public readonly int maxStarNumber = 3;

	/// <summary>
	/// Private, so objects can only be obtained through GetInstance; it fills the ID table under
	/// the keys "Android" and "IOS".
	/// </summary>
	private GeneralSettings()
	{
		revMobAppIDs["Android"] = "YOUR_REVMOB_ANDROID_APP_ID";
		revMobAppIDs["IOS"] = "YOUR_REVMOB_IOS_APP_ID";
	}

	/// <summary>
	/// Lazy creation: the first call builds the object and every later call returns that same
	/// object.
	/// </summary>
	public static GeneralSettings GetInstance()
	{
		if (instance == null)
			instance = new GeneralSettings();

		return instance;
	}

	public GA gameAnalyticsScript;

	#region raw settings

	// audio
	public virtual bool IsAudioEnabled
	{
		// An absent key counts as enabled because the || short-circuits to true; once a value is
		// saved, only 1 reads as true, so 0 or any other number reads false.
		get { return !PlayerPrefs.HasKey (AUDIO_KEY) || PlayerPrefs.GetInt (AUDIO_KEY) == 1; }
		set
		{
			// The bool is stored as 1 or 0, and Save writes the preferences to disk right away
			// instead of leaving them pending.
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(AUDIO_KEY, intValue);
			PlayerPrefs.Save();
		}
	}

	// music
	public virtual bool IsMusicEnabled
	{
		get { return !PlayerPrefs.HasKey (MUSIC_KEY) || PlayerPrefs.GetInt (MUSIC_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(MUSIC_KEY, intValue);
			PlayerPrefs.Save();
		}
	}

	// blood
	public virtual bool IsRedBloodEnabled
	{
		get { return !PlayerPrefs.HasKey (BLOOD_KEY) || PlayerPrefs.GetInt (BLOOD_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(BLOOD_KEY, intValue);
			PlayerPrefs.Save();
		}
	}

	// left handed
	public virtual bool IsLeftHandedEnabled
	{
		// Unlike audio, music and blood, this flag defaults to false: HasKey must be true before
		// the stored value is even compared with 1.
		get { return PlayerPrefs.HasKey (LEFTHANDED_KEY) && PlayerPrefs.GetInt (LEFTHANDED_KEY) == 1; }
		set 
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(LEFTHANDED_KEY, intValue);
			PlayerPrefs.Save();
		}
	}

	// beginner mode
	public virtual bool IsBeginnerModeEnabled
	{
		get 
		{ 
			// default is true for tablets and false for all other devices
			if (!PlayerPrefs.HasKey (BEGINNERMODE_KEY)) {
				if(IsTabletOrDesktopComputer)
					return true;
				else
					return false;
			} else {
				return PlayerPrefs.GetInt (BEGINNERMODE_KEY) == 1;
			}
		}
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(BEGINNERMODE_KEY, intValue);
			PlayerPrefs.Save();
		}
	}

	// highscore in endless mode
	public virtual int EndlessHighscore
	{
		// Returns 0 when nothing has been stored; the setter stores whatever it is given, so any
		// comparison with the previous best has to be done by the caller beforehand.
		get { return PlayerPrefs.HasKey (ENDLESSSCORE_KEY) ? PlayerPrefs.GetInt (ENDLESSSCORE_KEY) : 0; }
		set 
		{ 
			PlayerPrefs.SetInt(ENDLESSSCORE_KEY, value);
			PlayerPrefs.Save();
		}
	}

	// survival time best score in endless mode
	public virtual int EndlessHighSurvivalTime
	{
		get { return PlayerPrefs.HasKey (ENDLESSTIME_KEY) ? PlayerPrefs.GetInt (ENDLESSTIME_KEY) : 0; }
		set 
		{ 
			PlayerPrefs.SetInt(ENDLESSTIME_KEY, value);
			PlayerPrefs.Save();
		}
	}


	// highest scores in level mode
	private string GetLevelHighScoreKey(int level)
	{
		// Builds the key by concatenation, e.g. level 4 gives "level4Score"; there is no range
		// check, so 0 or a negative level simply makes its own key.
		return "level" + level.ToString () + "Score";
	}
	public virtual int GetLevelHighScore (int level)
	{
		string levelHighScoreKey = GetLevelHighScoreKey (level);
		return PlayerPrefs.HasKey (levelHighScoreKey) ? PlayerPrefs.GetInt (levelHighScoreKey) : 0;
	}
	public virtual void SetLevelHighScore (int level, int highScore)
	{
		string levelHighScoreKey = GetLevelHighScoreKey (level);
		PlayerPrefs.SetInt (levelHighScoreKey, highScore);
		PlayerPrefs.Save();
	}


	// achieved stars in level mode
	private string GetLevelStarsKey(int level)
	{
		// Same pattern with another suffix, e.g. level 4 gives "level4StarsAchieved", so a level's
		// score and stars never share an entry.
		return "level" + level.ToString () + "StarsAchieved";
	}
	public virtual int GetLevelStars (int level)
	{
		string levelStarsKey = GetLevelStarsKey (level);
		return PlayerPrefs.HasKey (levelStarsKey) ? PlayerPrefs.GetInt (levelStarsKey) : 0;
	}
	/// <summary>
	/// Stores the count as given; nothing here clamps it to maxStarNumber.
	/// </summary>
	public virtual void SetLevelStars (int level, int stars)
	{
		string levelStarsKey = GetLevelStarsKey (level);
		PlayerPrefs.SetInt (levelStarsKey, stars);
		PlayerPrefs.Save();
	}

	// total time played
	public virtual int TotalTimePlayed
	{
		get { return PlayerPrefs.HasKey (TOTALTIME_KEY) ? PlayerPrefs.GetInt (TOTALTIME_KEY) : 0; }
		set 
		{ 
			PlayerPrefs.SetInt(TOTALTIME_KEY, value);
			PlayerPrefs.Save();
		}
	}


	// total app launches
	public virtual int TotalLaunches
	{
		get { return PlayerPrefs.HasKey (TOTAL_LAUNCHES_KEY) ? PlayerPrefs.GetInt (TOTAL_LAUNCHES_KEY) : 0; }
		set 
		{ 
			PlayerPrefs.SetInt(TOTAL_LAUNCHES_KEY, value);
			PlayerPrefs.Save();
		}
	}


	// whether ask-for-review was pressed with OK, client's review was submitted
	public virtual bool AskForReviewOkPressed
	{
		get { return PlayerPrefs.HasKey (ASKFORREVIEW_OK_PRESSED_KEY) && PlayerPrefs.GetInt (ASKFORREVIEW_OK_PRESSED_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(ASKFORREVIEW_OK_PRESSED_KEY, intValue);
			PlayerPrefs.Save();
		}
	}

	// last time when ask-for-review was shown, in seconds
	public virtual float AskForReviewLastShownTime
	{
		// Kept with SetFloat and GetFloat, and reads 0 when the prompt has never been recorded.
		get { return PlayerPrefs.HasKey (ASKFORREVIEW_LAST_SHOWN_TIME_KEY) ? PlayerPrefs.GetFloat (ASKFORREVIEW_LAST_SHOWN_TIME_KEY) : 0; }
		set 
		{ 
			PlayerPrefs.SetFloat(ASKFORREVIEW_LAST_SHOWN_TIME_KEY, value);
			PlayerPrefs.Save();
		}
	}

	// maximum level reached in level mode
	public virtual int MaxLevelReached
	{
		// Defaults to 1 rather than 0, so with no saved progress the reached level is the first
		// one.
		get { return PlayerPrefs.HasKey (REACHEDLEVEL_KEY) ? PlayerPrefs.GetInt (REACHEDLEVEL_KEY) : 1; }
		set 
		{ 
			PlayerPrefs.SetInt(REACHEDLEVEL_KEY, value);
			PlayerPrefs.Save();
		}
	}

	// flag indicating whether the player has completed the tutorial

	public virtual bool IsTutorialDone
	{
		get { return PlayerPrefs.HasKey (TUTORIAL_KEY) && PlayerPrefs.GetInt (TUTORIAL_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(TUTORIAL_KEY, intValue);
			PlayerPrefs.Save();
		}
	}



	
	// statistics: total time played
	public virtual float StatsTimePlayed
	{
		// Kept as a float so fractional time can accumulate; reads 0 before anything is stored.
		get { return PlayerPrefs.HasKey (STATS_TIMEPLAYED_KEY) ? PlayerPrefs.GetFloat (STATS_TIMEPLAYED_KEY) : 0; }
		set
		{
			PlayerPrefs.SetFloat (STATS_TIMEPLAYED_KEY, value);
			PlayerPrefs.Save ();
		}
	}
	/// <summary>
	/// Like the other achievement flags below, this reads false until a 1 has been stored under its
	/// key, so it can be checked before reporting to avoid doing it twice.
	/// </summary>
	public virtual bool IsLittleTimeAchievementReported
	{
		get { return PlayerPrefs.HasKey (LITTLE_TIME_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (LITTLE_TIME_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (LITTLE_TIME_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsBigTimeAchievementReported
	{
		get { return PlayerPrefs.HasKey (BIG_TIME_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (BIG_TIME_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (BIG_TIME_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}



	// statistics: soldiers killed
	public virtual int StatsSoldiersKilled
	{
		get { return PlayerPrefs.HasKey (STATS_SOLDIERS_KILLED_KEY) ? PlayerPrefs.GetInt (STATS_SOLDIERS_KILLED_KEY) : 0; }
		set
		{
			PlayerPrefs.SetInt (STATS_SOLDIERS_KILLED_KEY, value);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsLittleKillsAchievementReported
	{
		get { return PlayerPrefs.HasKey (LITTLE_KILLS_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (LITTLE_KILLS_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (LITTLE_KILLS_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsBigKillsAchievementReported
	{
		get { return PlayerPrefs.HasKey (BIG_KILLS_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (BIG_KILLS_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (BIG_KILLS_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}

	public virtual bool IsSledgehammerReported
	{
		get { return PlayerPrefs.HasKey (SLEDGEHAMMER_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (SLEDGEHAMMER_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (SLEDGEHAMMER_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsTankDestroyedByAKReported
	{
		get { return PlayerPrefs.HasKey (TANK_AK_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (TANK_AK_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (TANK_AK_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsTankDestroyedMGReported
	{
		get { return PlayerPrefs.HasKey (TANK_MG_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (TANK_MG_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (TANK_MG_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsHealthyBuddyReported
	{
		get { return PlayerPrefs.HasKey (HEALTHY_BUDDY_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (HEALTHY_BUDDY_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (HEALTHY_BUDDY_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsUntouchableReported
	{
		get { return PlayerPrefs.HasKey (UNTOUCHABLE_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (UNTOUCHABLE_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (UNTOUCHABLE_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsSteelReported
	{
		get { return PlayerPrefs.HasKey (STEEL_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (STEEL_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (STEEL_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsShooterReported
	{
		get { return PlayerPrefs.HasKey (SHOOTER_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (SHOOTER_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (SHOOTER_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsPeacemakerReported
	{
		get { return PlayerPrefs.HasKey (PEACEMAKER_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (PEACEMAKER_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (PEACEMAKER_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsSniperReported
	{
		get { return PlayerPrefs.HasKey (SNIPER_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (SNIPER_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (SNIPER_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsLooserReported
	{
		get { return PlayerPrefs.HasKey (LOOSER_ACHIEVEMENT_KEY) && PlayerPrefs.GetInt (LOOSER_ACHIEVEMENT_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (LOOSER_ACHIEVEMENT_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}
	public virtual bool IsTutorialCompleted
	{
		get { return PlayerPrefs.HasKey (TUTORIAL_COMPLETED_KEY) && PlayerPrefs.GetInt (TUTORIAL_COMPLETED_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt (TUTORIAL_COMPLETED_KEY, intValue);
			PlayerPrefs.Save ();
		}
	}

	#endregion

	#region service settings

	// GameAnalytics settings
	public virtual string GameAnalyticsGameKey
	{
		// Returns a fixed string on every call; the service settings are not read from
		// PlayerPrefs.
		get { return "YOUR_GAMEANALYTICS_GAME_KEY"; }
	}
	public virtual string GameAnalyticsSecretKey
	{
		get { return "YOUR_GAMEANALYTICS_SECRET_KEY"; }
	}
	
	// Tapgage settings
	public virtual string TapgageAppID
	{
		get { return "YOUR_TAPGAGE_APP_ID"; }
	}

	#endregion

	#region virtual settings

	public virtual bool IsAndroidTablet
	{
		// Divides width pixels by XDPI and height pixels by YDPI and calls the device a tablet
		// when the smaller result is at least 5, e.g. 1200/240 = 5 and 1920/240 = 8 gives min 5,
		// true, while 1080/480 is well under 5, false.
		get { return Mathf.Min (DisplayMetricsAndroid.WidthPixels / DisplayMetricsAndroid.XDPI, DisplayMetricsAndroid.HeightPixels / DisplayMetricsAndroid.YDPI) >= 5; }
	}

	public virtual bool IsTabletOrDesktopComputer
	{
		// Only the Android size test feeds this; as it is virtual, an override also changes the
		// beginner-mode default.
		get { return IsAndroidTablet; }
	}

	public virtual bool IsOldDevice
	{
		get 
		{
			// A single reported processor core, or a count of zero, marks the device as old.
			if (SystemInfo.processorCount <= 1)
				return true;
			else
				return false;
		}
	}

	public virtual bool IsFirstTimeWithMG
	{
		// Defaults to true, so the first-time state holds until something stores false.
		get { return !PlayerPrefs.HasKey (FIRST_TIME_WITH_MG_KEY) || PlayerPrefs.GetInt (FIRST_TIME_WITH_MG_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(FIRST_TIME_WITH_MG_KEY, intValue);
			PlayerPrefs.Save();
		}
	}
	
	public virtual bool IsFirstTimeWithBZ
	{
		get { return !PlayerPrefs.HasKey (FIRST_TIME_WITH_BZ_KEY) || PlayerPrefs.GetInt (FIRST_TIME_WITH_BZ_KEY) == 1; }
		set
		{
			int intValue = value ? 1 : 0;
			PlayerPrefs.SetInt(FIRST_TIME_WITH_BZ_KEY, intValue);
			PlayerPrefs.Save();
		}
	}

	private readonly string PAD_SENSITIVITY_KEY = "padSensitivity";
	/// <summary>
	/// Cache for PadSensitivity; any value at or below 0, including this initial -1, means nothing
	/// is loaded and makes the next get read PlayerPrefs.
	/// </summary>
	private float tempPadSensitivity = -1;

	public virtual void ResetTempPadSensitivity()
	{
		// Leaves the saved value untouched; 0 only empties the cache so the next get reloads from
		// PlayerPrefs.
		tempPadSensitivity = 0;
	}
	public virtual float PadSensitivity
	{
		get 
		{
			if (tempPadSensitivity <= 0) 
			{
				// A saved value is cached and returned, but if it is 0 or below, the cache still
				// counts as empty and it is read again on every get.
				if(PlayerPrefs.HasKey(PAD_SENSITIVITY_KEY))
				{
					tempPadSensitivity = PlayerPrefs.GetFloat(PAD_SENSITIVITY_KEY);
				}
				else
				{
					// With nothing saved, the default 1 is cached, so later gets skip PlayerPrefs
					// until a reset.
					tempPadSensitivity = 1;
					return tempPadSensitivity;
				}
			}
			return tempPadSensitivity;
		}
		set 
		{ 
			// Updates the cache and the saved value together, e.g. setting 1.5 makes every get
			// return 1.5 without touching PlayerPrefs until ResetTempPadSensitivity is called.
			tempPadSensitivity = value;
			PlayerPrefs.SetFloat(PAD_SENSITIVITY_KEY, tempPadSensitivity);
			PlayerPrefs.Save();
		}
	}

	#endregion
}
