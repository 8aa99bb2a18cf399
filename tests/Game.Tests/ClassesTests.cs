using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

public class ClassesTests
{
    static GameObject ParachuteOver(LevelController level, GameObject entity, Vector3 delta)
    {
        return level.parachutePool.Unavailable.Find(p => p.transform.position == entity.transform.position + delta);
    }

    [Fact]
    public void PoolSpawnReusesAFreedCopyAndMakesANewOneWhenNoneIsFree()
    {
        Play.Start("ClassicModeLevel1");
        EntityPool pool = Play.Find<LevelController>().healthBoxPool;
        int active = pool.GetActiveCount();
        GameObject first = pool.Spawn(new Vector3(1, 5, 10), Quaternion.identity);
        Assert.True(first.active);
        Assert.Equal(new Vector3(1, 5, 10), first.transform.position);
        pool.Unspawn(first);
        Assert.False(first.active);
        Assert.Equal(active, pool.GetActiveCount());
        Assert.Same(first, pool.Spawn(Vector3.zero, Quaternion.identity));
        var spawned = new HashSet<GameObject> { first };
        for (int i = 0; i < pool.size; i++)
            Assert.True(spawned.Add(pool.Spawn(Vector3.zero, Quaternion.identity)));
        Assert.Equal(active + pool.size + 1, pool.GetActiveCount());
    }

    [Fact]
    public void ViewPointElevationStaysBetweenItsLimits()
    {
        var point = new ViewPoint(30, 1);
        point.MoveY(100);
        Assert.Equal(30, point.YAngle);
        point.MoveY(-100);
        Assert.Equal(1, point.YAngle);
    }

    [Fact]
    public void ViewPointVectorLooksAlongZAtZeroAndAlongXAtNinety()
    {
        var point = new ViewPoint(30, 0);
        Assert.True(Vector3.Distance(new Vector3(0, 0, 10), point.GetAsVector(10)) < 1e-4f);
        point.XZAngle = 90;
        Assert.True(Vector3.Distance(new Vector3(10, 0, 0), point.GetAsVector(10)) < 1e-4f);
    }

    static void StartIn(string lang)
    {
        var flags = BindingFlags.NonPublic | BindingFlags.Static;
        typeof(L18n).GetField("isStringsInitialized", flags).SetValue(null, false);
        ((Dictionary<string, string>)typeof(L18n).GetField("strings", flags).GetValue(null)).Clear();
        Environment.SetEnvironmentVariable("LANG", lang);
        if (lang != null) Play.Start("ClassicModeLevel1");
    }

    [Theory]
    [InlineData("es_ES.UTF-8", "Logros")]
    [InlineData("fr_FR.UTF-8", "Achievements")]
    public void L18nTranslatesFromTheLanguagesTextOrKeepsTheEnglishKey(string lang, string expected)
    {
        string before = Environment.GetEnvironmentVariable("LANG");
        try
        {
            StartIn(lang);
            Assert.Equal(expected, Play.Find<L18n>().Get("Achievements"));
        }
        finally
        {
            StartIn(null);
            Environment.SetEnvironmentVariable("LANG", before);
        }
    }

    [Fact]
    public void StatsAnswerTrueAndStoreOnlyANewBest()
    {
        Play.Start("ClassicModeLevel1");
        StatsController stats = Play.Find<StatsController>();
        GeneralSettings settings = GeneralSettings.GetInstance();
        Assert.True(stats.ReportMyScore(2, 500));
        Assert.False(stats.ReportMyScore(2, 500));
        Assert.False(stats.ReportMyScore(2, 400));
        Assert.Equal(500, settings.GetLevelHighScore(2));
        Assert.True(stats.ReportMyEndlessScore(300));
        Assert.False(stats.ReportMyEndlessScore(200));
        Assert.Equal(300, settings.EndlessHighscore);
    }

    [Fact]
    public void StatsReportATimeAchievementOncePastItsThreshold()
    {
        Play.Start("ClassicModeLevel1");
        StatsController stats = Play.Find<StatsController>();
        GeneralSettings settings = GeneralSettings.GetInstance();
        stats.ReportTimePlayed(stats.littleTimeThreshold - 1);
        Assert.False(settings.IsLittleTimeAchievementReported);
        stats.ReportTimePlayed(1);
        Assert.True(settings.IsLittleTimeAchievementReported);
        IAchievement[] achievements = null;
        Social.LoadAchievements(a => achievements = a);
        Assert.Contains(achievements, a => a.id == stats.littleTimeAchievementId && a.percentCompleted == 100);
    }

    [Fact]
    public void PrivateFallsUnderAParachuteLandsAndDiesOnceBackToItsPool()
    {
        Host host = Play.Start("ClassicModeLevel1");
        LevelController level = Play.Find<LevelController>();
        StatusController player = Play.Find<StatusController>();
        GameObject flying = level.privatePool.Spawn(new Vector3(0, 6, 20), Quaternion.identity);
        GameObject landing = level.privatePool.Spawn(new Vector3(5, 1, 20), Quaternion.identity);
        var soldier = flying.GetComponent<PrivateBehaviour>();
        host.Wait(0.5f);
        GameObject parachute = ParachuteOver(level, flying, soldier.parachuteDelta);
        Assert.NotNull(parachute);
        Assert.InRange(flying.transform.position.y, 0.1f, 5.9f);
        Assert.Equal(0, landing.transform.position.y);
        Assert.Null(ParachuteOver(level, landing, soldier.parachuteDelta));
        int kills = player.privateKills, flyingKills = player.flyingKills, score = player.score;
        soldier.ApplyDamage(70);
        soldier.ApplyDamage(70);
        landing.GetComponent<PrivateBehaviour>().ApplyDamage(70);
        Assert.True(soldier.dead);
        Assert.False(parachute.active);
        Assert.Equal(kills + 2, player.privateKills);
        Assert.Equal(flyingKills + 1, player.flyingKills);
        Assert.Equal(score + 2 * (int)soldier.score, player.score);
        host.Wait(soldier.unspawnDelay + 0.1f);
        Assert.False(flying.active);
        Assert.DoesNotContain(flying, level.privatePool.Unavailable);
    }

    [Fact]
    public void HealthBoxThatIsHitHealsThePlayerAndGoesBackToItsPool()
    {
        Host host = Play.Start("ClassicModeLevel1");
        LevelController level = Play.Find<LevelController>();
        StatusController player = Play.Find<StatusController>();
        GameObject box = level.healthBoxPool.Spawn(new Vector3(0, 3, 10), Quaternion.identity);
        var health = box.GetComponent<HealthBoxBehaviour>();
        health.healPoints = 20;
        host.Wait(0.2f);
        player.health = 50;
        health.Hit();
        Assert.Equal(70, player.health);
        Assert.False(box.active);
        Assert.DoesNotContain(box, level.healthBoxPool.Unavailable);
    }
}
