/*
 * Keeps lifetime statistics in the shared GeneralSettings and reports achievements through Social.
 * Each report sets its matching "reported" flag only when the callback reports success, so an
 * achievement that failed is tried again on a later call. ReportTimePlayed and
 * CheckSoldierKillsAchievements add to running totals and check two thresholds each, while the
 * single-achievement methods report whenever their flag is still unset. The ReportMy methods store
 * stars, best scores and endless results and return whether a new best was set. Awake must run
 * before CheckSoldierKillsAchievements, which reads the StatusController on the same object.
 */
using System;
using UnityEngine;

[Serializable]
public class StatsController : MonoBehaviour
{
	// Thresholds
	public float littleTimeThreshold = 3600f;
	/// <summary>
	/// ReportTimePlayed adds seconds, so 3600 means one hour played and 36000 means ten hours.
	/// </summary>
	public float bigTimeThreshold = 36000f;
	public int littleKillsThreshold = 100;
	public int bigKillsThreshold = 1000;
	public float looserTime = 10f;
	public int healthyBuddyLevel = 3;
	public int untouchableLevel = 6;
	public int steelLevel = 9;
	public float shooterRatio = 0.5f;
	public float sniperRatio = 0.8f;
	public float peacemakerRatio = 0.1f;
	/// <summary>
	/// Holds ascending score thresholds, one for each star.
	/// </summary>
	public int[] starScores = new int[] { 200, 500, 1000 };

	// Achievement ids
	public string littleTimeAchievementId = "littleTimePlayed";
	public string bigTimeAchievementId = "bigTimePlayed";
	public string littleKillsAchievementId = "littleSoldiersKilled";
	public string bigKillsAchievementId = "bigSoldiersKilled";
	public string looserAchievementId = "looser";
	public string healthyBuddyAchievementId = "healthyBuddy";
	public string untouchableAchievementId = "untouchable";
	public string steelAchievementId = "steel";
	public string shooterAchievementId = "shooter";
	public string sniperAchievementId = "sniper";
	public string peacemakerAchievementId = "peacemaker";
	public string tankAKAchievementId = "tankAK";
	public string tankMGAchievementId = "tankMG";

	/// <summary>
	/// Holds the shared settings instance, fetched when the component is created.
	/// </summary>
	private GeneralSettings settings = GeneralSettings.GetInstance();
	private StatusController status;

	public virtual void Awake()
	{
		status = GetComponent(typeof(StatusController)) as StatusController;
	}

	public virtual void ReportTimePlayed(float seconds)
	{
		// Checks both thresholds on every call, so one call that crosses both reports both
		// achievements.
		settings.StatsTimePlayed += seconds;
		if (settings.StatsTimePlayed >= littleTimeThreshold && !settings.IsLittleTimeAchievementReported)
			Social.ReportProgress(littleTimeAchievementId, 100, success => { if (success) settings.IsLittleTimeAchievementReported = true; });
		if (settings.StatsTimePlayed >= bigTimeThreshold && !settings.IsBigTimeAchievementReported)
			Social.ReportProgress(bigTimeAchievementId, 100, success => { if (success) settings.IsBigTimeAchievementReported = true; });
	}

	public virtual void CheckSoldierKillsAchievements()
	{
		// Each call adds the whole current privateKills count to the lifetime total.
		settings.StatsSoldiersKilled += status.privateKills;
		if (settings.StatsSoldiersKilled >= littleKillsThreshold && !settings.IsLittleKillsAchievementReported)
			Social.ReportProgress(littleKillsAchievementId, 100, success => { if (success) settings.IsLittleKillsAchievementReported = true; });
		if (settings.StatsSoldiersKilled >= bigKillsThreshold && !settings.IsBigKillsAchievementReported)
			Social.ReportProgress(bigKillsAchievementId, 100, success => { if (success) settings.IsBigKillsAchievementReported = true; });
	}

	public virtual void ReportLooserAchievement()
	{
		if (!settings.IsLooserReported)
			Social.ReportProgress(looserAchievementId, 100, success => { if (success) settings.IsLooserReported = true; });
	}

	public virtual void ReportHealthyBuddyAchievement()
	{
		if (!settings.IsHealthyBuddyReported)
			Social.ReportProgress(healthyBuddyAchievementId, 100, success => { if (success) settings.IsHealthyBuddyReported = true; });
	}

	public virtual void ReportUntouchableAchievement()
	{
		if (!settings.IsUntouchableReported)
			Social.ReportProgress(untouchableAchievementId, 100, success => { if (success) settings.IsUntouchableReported = true; });
	}

	public virtual void ReportSteelAchievement()
	{
		if (!settings.IsSteelReported)
			Social.ReportProgress(steelAchievementId, 100, success => { if (success) settings.IsSteelReported = true; });
	}

	public virtual void ReportShooterAchievement()
	{
		if (!settings.IsShooterReported)
			Social.ReportProgress(shooterAchievementId, 100, success => { if (success) settings.IsShooterReported = true; });
	}

	public virtual void ReportSniperAchievement()
	{
		if (!settings.IsSniperReported)
			Social.ReportProgress(sniperAchievementId, 100, success => { if (success) settings.IsSniperReported = true; });
	}

	public virtual void ReportPeacemakerAchievement()
	{
		if (!settings.IsPeacemakerReported)
			Social.ReportProgress(peacemakerAchievementId, 100, success => { if (success) settings.IsPeacemakerReported = true; });
	}

	public virtual void ReportTankAKAchievement()
	{
		if (!settings.IsTankDestroyedByAKReported)
			Social.ReportProgress(tankAKAchievementId, 100, success => { if (success) settings.IsTankDestroyedByAKReported = true; });
	}

	public virtual void ReportTankMGAchievement()
	{
		if (!settings.IsTankDestroyedMGReported)
			Social.ReportProgress(tankMGAchievementId, 100, success => { if (success) settings.IsTankDestroyedMGReported = true; });
	}

	// Each answers true when the value is a new best
	public virtual bool ReportMyScore(int level, int score)
	{
		// Counts the thresholds the score reaches, capped by maxStarNumber. With thresholds 200,
		// 500 and 1000, a score of 600 earns 2 stars.
		int stars = 0;
		while (stars < starScores.Length && stars < settings.maxStarNumber && score >= starScores[stars])
			stars++;
		// Stored stars only ever rise.
		if (stars > settings.GetLevelStars(level))
			settings.SetLevelStars(level, stars);
		// A score equal to the stored best is not a new best.
		if (score <= settings.GetLevelHighScore(level))
			return false;
		settings.SetLevelHighScore(level, score);
		return true;
	}

	public virtual bool ReportMyEndlessScore(int score)
	{
		if (score <= settings.EndlessHighscore)
			return false;
		settings.EndlessHighscore = score;
		return true;
	}

	public virtual bool ReportMyEndlessTime(float seconds)
	{
		// Truncates seconds before comparing, so 90.9 counts as 90, and an equal time returns
		// false.
		if ((int)seconds <= settings.EndlessHighSurvivalTime)
			return false;
		settings.EndlessHighSurvivalTime = (int)seconds;
		return true;
	}
}
