/*
 * Runs whole levels in the host and checks their outcomes: wins, losses, score screens, pause, HUD
 * drawing, spawning, pools, and the saved settings and achievements. Tests read back what was
 * drawn from the engine's recorded GUI calls, split by kind into textures and labels, and tap a
 * texture at the centre of its last drawn rectangle. Achievements are read from the Social API's
 * in-memory store. Log lines are captured by swapping Engine.Log, which each such test sets back
 * to Console.WriteLine in a finally block. Several tests set level fields such as counts and
 * timers directly to reach an ending quickly.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Xunit;

// Level play, driven by frames and touches on the host's scenes.
public class LevelTests
{
    static List<GuiCall> Textures(string name) { return Engine.GuiCalls.FindAll(c => c.Kind == "texture" && c.Text == name); }

    static void TapTexture(Host host, string name)
    {
        // Last() throws when the texture was not drawn, so a missing button fails the test at the
        // tap.
        Rect r = Textures(name).Last().Rect;
        host.Tap(r.x + r.width / 2, r.y + r.height / 2);
    }

    static string[] Labels() { return Engine.GuiCalls.FindAll(c => c.Kind == "label").Select(c => c.Text).ToArray(); }

    static void KillPrivates(LevelController level)
    {
        // 1000 damage to every soldier currently out of the pool; the copy keeps the loop valid if
        // the list changes.
        foreach (GameObject p in level.privatePool.Unavailable.ToArray()) p.GetComponent<PrivateBehaviour>().ApplyDamage(1000);
    }

    static string[] Achievements()
    {
        string[] ids = null;
        // The callback runs inside LoadAchievements here, so ids is set before the method returns.
        Social.LoadAchievements(a => ids = a.Select(x => x.id).ToArray());
        return ids;
    }

    static List<string> Logs()
    {
        var lines = new List<string>();
        // Every later engine log line goes into the returned list until Engine.Log is set back.
        Engine.Log = lines.Add;
        return lines;
    }

    [Fact]
    public void ADeathmatchIsWonWhenItsPrivatesAreSpentAndTheNextButtonOpensTheNextLevel()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(1);
        Assert.NotNull(Play.Label("Level 1"));
        host.Wait(3.5f);
        Assert.NotNull(Play.Label("Defeat all enemies"));
        var level = Play.Find<LevelController>();
        var player = Play.Find<StatusController>();
        // Level 1 has two soldiers at this point.
        Assert.Equal(2, level.GetEntityCountOf("Private"));
        // Kills every soldier present once a second, up to 40 times, until the win is flagged.
        for (int i = 0; i < 40 && !player.isAWin; i++)
        {
            KillPrivates(level);
            host.Wait(1);
        }
        Assert.True(player.isAWin);
        host.Wait(7);
        Assert.Contains("Mission Accomplished (Level 1)", Labels());
        Assert.Contains("600 x 10", Labels());
        Assert.Contains("Soldiers killed :", Labels());
        GeneralSettings settings = GeneralSettings.GetInstance();
        // Winning level 1 unlocks level 2, stores 600 as its best score and gives it 2 stars.
        Assert.Equal(2, settings.MaxLevelReached);
        Assert.Equal(600, settings.GetLevelHighScore(1));
        Assert.Equal(2, settings.GetLevelStars(1));
        // The win screen has one home button and one restart button, and its resume texture opens
        // the next level.
        Assert.Single(Textures("hudHomeButtonTexture"));
        Assert.Single(Textures("hudRestartButtonTexture"));
        TapTexture(host, "hudResumeButtonTexture");
        Assert.Equal("ClassicModeLevel2", Application.loadedLevelName);
        Assert.Empty(Engine.Errors);
    }

    [Fact]
    public void ASurvivalLevelShowsTheTimeAndIsWonAtItsTime()
    {
        Host host = Play.Start("ClassicModeLevel3");
        var level = (SurvivalLevelController)Play.Find<LevelController>();
        host.Wait(11.5f);
        Assert.NotNull(Play.Label("Survive until 1:30"));
        // At 11.5 s the clock shows 0:11 against the 1:30 goal.
        Assert.NotNull(Play.Label("0:11"));
        // The goal is cut to 15 s: at 14.5 s the level is not yet won, and by 20.5 s the win
        // screen is up.
        level.suvivalTime = 15;
        host.Wait(3);
        Assert.False(Play.Find<StatusController>().isAWin);
        host.Wait(6);
        Assert.Contains("Mission Accomplished (Level 3)", Labels());
        Assert.DoesNotContain("Time played :", Labels());
        // Winning level 3 makes 4 the highest level reached.
        Assert.Equal(4, GeneralSettings.GetInstance().MaxLevelReached);
    }

    [Fact]
    public void EndlessModeSpawnsWithoutEndAndItsDeathSavesNewBestsOnly()
    {
        Host host = Play.Start("EndlessMode");
        host.Wait(1);
        Assert.NotNull(Play.Label("Endless Mode"));
        var level = Play.Find<LevelController>();
        for (int i = 0; i < 3; i++) { KillPrivates(level); host.Wait(3); }
        // privateCount is above 1000, so the endless level keeps a large count to spawn from.
        Assert.True(level.privateCount > 1000);
        var player = Play.Find<StatusController>();
        int score = player.score;
        Assert.True(score >= 300);
        player.ApplyExplosiveDamage(1000);
        host.Wait(7);
        string[] labels = Labels();
        Assert.Contains("Game Over", labels);
        // The score screen flags the new best, and the time label carries 0:1… for about ten
        // seconds of play.
        Assert.Contains(score + "       (HIGH SCORE!)", labels);
        Assert.Contains("0:1", labels.First(l => l.EndsWith("(NEW HIGHEST SURVIVAL TIME!)")));
        GeneralSettings settings = GeneralSettings.GetInstance();
        Assert.Equal(score, settings.EndlessHighscore);
        // 1 s plus three 3-second waits gives about 10 s survived before death.
        Assert.InRange(settings.EndlessHighSurvivalTime, 10, 11);
        TapTexture(host, "hudRestartButtonTexture");
        host.Wait(1);
        Play.Find<StatusController>().ApplyExplosiveDamage(1000);
        host.Wait(5);
        // After a restart, a quick second death beats neither best, so no label mentions HIGH and
        // the stored score is unchanged.
        Assert.DoesNotContain(Labels(), l => l.Contains("HIGH"));
        Assert.Equal(score, settings.EndlessHighscore);
    }

    [Fact]
    public void TheHudFollowsHealthAmmoScoreAndDamageAndMirrorsForTheLeftHanded()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(0.1f);
        var player = Play.Find<StatusController>();
        var weapons = Play.Find<WeaponsController>();
        float health = Textures("hudHealthBarTexture")[0].Rect.width, ammo = Textures("hudAmmoBarTexture")[0].Rect.width;
        // 50 damage from a point at x 10 halves health, and blood shows down the right side only.
        player.ApplyDamage(50, new Vector3(10, 1.6f, 0));
        weapons.AKAmmo /= 2;
        player.Scores(100);
        host.Frame();
        // Bar widths are compared to whole pixels: both the health bar and the ammo bar are at
        // half width.
        Assert.Equal(health / 2, Textures("hudHealthBarTexture")[0].Rect.width, 0);
        Assert.Equal(ammo / 2, Textures("hudAmmoBarTexture")[0].Rect.width, 0);
        Assert.NotNull(Play.Label("100"));
        Rect blood = Textures("hudBloodTexture").Single().Rect;
        Assert.True(blood.x > Screen.width * 0.8f && blood.height >= Screen.height - 1, "blood at " + blood);
        Assert.Empty(Textures("hudFlahsTexture"));
        // Explosive damage draws blood on all four sides plus a flash, which is gone two seconds
        // later.
        player.ApplyExplosiveDamage(1);
        host.Frame();
        Assert.Equal(4, Textures("hudBloodTexture").Count);
        Assert.Single(Textures("hudFlahsTexture"));
        host.Wait(2);
        Assert.Empty(Textures("hudFlahsTexture"));
        // Left-handed, the shoot button moves into the right half and the select button sits left
        // of it.
        GeneralSettings.GetInstance().IsLeftHandedEnabled = true;
        Engine.LoadScene("ClassicModeLevel1");
        host.Wait(0.1f);
        Assert.True(Textures("hudShootButtonTexture")[0].Rect.x > Screen.width / 2);
        Assert.True(Textures("hudSelectButtonTexture")[0].Rect.xMax < Textures("hudShootButtonTexture")[0].Rect.x);
    }

    [Fact]
    public void TheRadarShowsLivePrivatesTanksAndHummersAndAHummerHoldsOffTheWin()
    {
        Host host = Play.Start("ClassicModeLevel8");
        host.Wait(0.5f);
        var level = Play.Find<LevelController>();
        level.tankPool.Spawn(new Vector3(0, 0, 70), Quaternion.identity);
        level.SpawnHummer();
        host.Frame();
        // One radar point per soldier, plus one each for the tank and the hummer.
        Assert.Equal(level.GetEntityCountOf("Private") + 2, Textures("hudRadarPointTexture").Count);
        KillPrivates(level);
        level.tankPool.Unavailable[0].GetComponent<TankBehaviour>().ApplyDamage(10001);
        // With the soldiers and tank dead and both counts zeroed, only the hummer remains: one
        // point and no win until it dies.
        level.privateCount = level.tankCount = 0;
        host.Wait(1);
        Assert.Single(Textures("hudRadarPointTexture"));
        Assert.False(Play.Find<StatusController>().isAWin);
        level.hummerPool.Unavailable[0].GetComponent<HummerBehaviour>().ApplyDamage(10001);
        host.Frame();
        Assert.True(Play.Find<StatusController>().isAWin);
    }

    [Fact]
    public void SentToTheBackgroundALevelComesBackPausedWithItsClockStillUntilResumed()
    {
        Host host = Play.Start("ClassicModeLevel3");
        // After 5 s of play the app goes to the background and comes back paused. The clock then
        // reads 0:04 through two more seconds and 0:06 two seconds after resuming.
        host.Run("wait 5");
        host.Run("background 1");
        Assert.Single(Textures("hudPauseOverlayTexture"));
        host.Run("wait 2");
        Assert.Contains("0:04", Labels());
        TapTexture(host, "hudResumeButtonTexture");
        host.Run("wait 2");
        Assert.Contains("0:06", Labels());
    }

    [Fact]
    public void PauseStopsTimeAfterTheFirstSecondsAndItsButtonsResumeRestartAndGoHome()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(1);
        // Tapped at 1 s, the pause button does nothing and timeScale stays 1.
        TapTexture(host, "hudPauseButtonTexture");
        Assert.Equal(1, Time.timeScale);
        host.Wait(3);
        // At 4 s it pauses: timeScale becomes 0 and timeSinceLevelLoad stops.
        TapTexture(host, "hudPauseButtonTexture");
        Assert.Equal(0, Time.timeScale);
        float t = Time.timeSinceLevelLoad;
        host.Wait(1);
        Assert.Equal(t, Time.timeSinceLevelLoad);
        Assert.Single(Textures("hudPauseOverlayTexture"));
        TapTexture(host, "hudResumeButtonTexture");
        Assert.Equal(1, Time.timeScale);
        // An application pause brings up the same overlay.
        Engine.ApplicationPause(true);
        host.Frame();
        Assert.Single(Textures("hudPauseOverlayTexture"));
        // Restart reloads the level with time running and its clock near 0.
        TapTexture(host, "hudRestartButtonTexture");
        Assert.Equal(1, Time.timeScale);
        Assert.True(Time.timeSinceLevelLoad < 0.1f);
        host.Wait(4);
        // Escape pauses as well, without leaving the level.
        host.Key(KeyCode.Escape);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal("ClassicModeLevel1", Application.loadedLevelName);
        TapTexture(host, "hudHomeButtonTexture");
        // Home loads the main menu with timeScale back at 1.
        Assert.Equal("MainMenu", Application.loadedLevelName);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void TenSecondsWithoutAmmoEndTheLevelAndRestartPlaysItAgain()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(0.1f);
        Play.Find<WeaponsController>().AKAmmo = 0;
        // At 9 s without ammo the player is alive, and at 10.5 s he has died.
        host.Wait(9);
        var player = Play.Find<StatusController>();
        Assert.False(player.isDied);
        host.Wait(1.5f);
        Assert.True(player.isDied);
        host.Wait(7);
        string[] labels = Labels();
        Assert.Contains("Game Over (Level 1) - No Ammo", labels);
        foreach (string line in new[] { "Score :", "Time played :", "Accuracy :", "Grenades destroyed :", "Kills in the air :", "Soldiers killed :" })
            Assert.Contains(line, labels);
        // Level 1's score screen lists no tank line.
        Assert.DoesNotContain("Tanks destroyed :", labels);
        Assert.Contains(labels, l => l.StartsWith("0:1"));
        // A loss offers no resume button.
        Assert.Empty(Textures("hudResumeButtonTexture"));
        TapTexture(host, "hudRestartButtonTexture");
        Assert.Equal("ClassicModeLevel1", Application.loadedLevelName);
        Assert.False(Play.Find<StatusController>().isDied);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void OnATabletTheScoreScreenStartsNearTheTopAndItsLinesStandTheContentMarginBelowTheHeader()
    {
        Host host = Play.Start("ClassicModeLevel1", 2048, 1536);
        host.Wait(1);
        var player = Play.Find<StatusController>();
        player.ApplyExplosiveDamage(1000);
        host.Wait(2);
        Rect header = Play.Label("Game Over (Level 1)").Rect;
        Assert.InRange(header.y, 0, Screen.height / 4);
        // The first content line starts hudScoreTopContentMargin of screen height below the
        // header, within a pixel. For example, a margin of 0.05 on a 1536-high screen gives 76.8
        // px.
        Assert.Equal(header.yMax + player.hudScoreTopContentMargin * Screen.height, Play.Label("Score :").Rect.y, 1);
    }

    [Fact]
    public void AmmoLoadedBeforeTheTenSecondsKeepsThePlayerInTheLevel()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(0.1f);
        Play.Find<WeaponsController>().AKAmmo = 0;
        host.Wait(5);
        // 30 rounds arrive after 5 s without ammo, so 11 s after the ammo ran out the player still
        // lives.
        Play.Find<StatusController>().LoadAmmo(WeaponsController.WeaponType.AK, 30);
        host.Wait(6);
        Assert.False(Play.Find<StatusController>().isDied);
    }

    [Fact]
    public void AQuickDeathKeepsStatsAndReportsTheLooserOnceAndTankKillsReportTheirWeapon()
    {
        Host host = Play.Start("ClassicModeLevel4");
        List<string> log = Logs();
        try
        {
            host.Wait(1);
            var level = Play.Find<LevelController>();
            KillPrivates(level);
            GameObject tank = level.tankPool.Spawn(new Vector3(0, 0, 70), Quaternion.identity);
            // 101 blows of 100 damage; the tank kill is then reported as the tankMG achievement.
            for (int i = 0; i <= 100; i++) tank.GetComponent<TankBehaviour>().ApplyDamage(100);
            Play.Find<StatusController>().ApplyExplosiveDamage(1000);
            host.Wait(9);
            Assert.Contains("Tanks destroyed :", Labels());
            GeneralSettings settings = GeneralSettings.GetInstance();
            // 1 to 2 s of play are saved, and a single soldier killed.
            Assert.InRange(settings.StatsTimePlayed, 1, 2);
            Assert.Equal(1, settings.StatsSoldiersKilled);
            Assert.True(settings.IsLooserReported);
            Assert.Contains(log, l => l.StartsWith("GA: TimePlayed:Classic 1"));
            Assert.Contains("looser", Achievements());
            Assert.Contains("tankMG", Achievements());
            ((System.Collections.IDictionary)typeof(Social).GetField("achievements", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
            TapTexture(host, "hudRestartButtonTexture");
            host.Wait(1);
            Play.Find<StatusController>().ApplyExplosiveDamage(1000);
            host.Frame();
            // looser is reported once: after the restart and a second quick death, it is absent
            // from the emptied store.
            Assert.DoesNotContain("looser", Achievements());
        }
        finally { Engine.Log = Console.WriteLine; }
    }

    [Fact]
    public void WinningTheThirdLevelAtFullHealthReportsHealthyBuddyAndAccuracyItsAchievements()
    {
        Host host = Play.Start("ClassicModeLevel3");
        host.Wait(0.1f);
        var player = Play.Find<StatusController>();
        // Healing by the maximum puts health at full.
        player.Heal(player.maxHealth);
        // A one-second survival goal wins the level a second later.
        Play.Find<SurvivalLevelController>().suvivalTime = 1;
        host.Wait(1);
        Assert.True(player.isAWin);
        string[] ids = Achievements();
        Assert.Contains("healthyBuddy", ids);
        Assert.Contains("peacemaker", ids);
        Assert.True(GeneralSettings.GetInstance().IsHealthyBuddyReported);
    }

    [Fact]
    public void ALevelRestartedFromTheScoreScreenAfterTheAdLapseAsksForAnAdAndPlaysOnUnpaused()
    {
        List<string> log = Logs();
        try
        {
            Host host = Play.Start("ClassicModeLevel1");
            // 31 s of play before dying, past the ad lapse.
            host.Wait(31);
            Play.Find<StatusController>().ApplyExplosiveDamage(1000);
            host.Wait(7);
            log.Clear();
            TapTexture(host, "hudRestartButtonTexture");
            host.Wait(1);
            // The restart asks RevMob for an ad, which the stub logs as not shown; the level then
            // runs unpaused with about a second played.
            Assert.Contains("RevMob: no ad was shown", log);
            Assert.Equal(1, Time.timeScale);
            Assert.InRange(Time.timeSinceLevelLoad, 0.9f, 1.1f);
            Assert.Empty(Textures("hudPauseOverlayTexture"));
        }
        finally { Engine.Log = Console.WriteLine; }
    }

    [Fact]
    public void AnOldDeviceGetsPlainGraphics()
    {
        int processors = SystemInfo.processorCount;
        // With one processor, the level drops the sun flare, hides Piedras and uses the
        // Mobile/Diffuse ground shader, and the menu picks Super simple.
        SystemInfo.processorCount = 1;
        // processorCount and the quality level are global, so the finally block restores both for
        // later tests, setting quality back to level 4.
        try
        {
            Play.Start("ClassicModeLevel1");
            Assert.Null(GameObject.Find("Sun").light.flare);
            Assert.False(GameObject.Find("Piedras").renderer.enabled);
            Assert.Equal("Mobile/Diffuse", GameObject.Find("Ground").renderer.material.shader.name);
            Play.Start("MainMenu");
            Assert.Equal("Super simple", QualitySettings.names[QualitySettings.GetQualityLevel()]);
        }
        finally { SystemInfo.processorCount = processors; QualitySettings.SetQualityLevel(4, true); }
    }

    [Fact]
    public void AHummerSpawnsAfterItsDelayAndADeadOneGoesBackToItsOwnPool()
    {
        Host host = Play.Start("ClassicModeLevel8");
        var level = Play.Find<LevelController>();
        // No soldiers and no tanks, so only hummers can spawn.
        level.privateMinCount = level.privateMaxCount = level.tankMaxCount = 0;
        KillPrivates(level);
        // One second before the earliest time, hummerDelay + hummerMinTick, there is no hummer; by
        // hummerDelay + hummerMaxTick + 1 there is one.
        host.Wait(level.hummerDelay + level.hummerMinTick - 1);
        Assert.Equal(0, level.GetEntityCountOf("Hummer"));
        host.Wait(level.hummerMaxTick - level.hummerMinTick + 2);
        Assert.Equal(1, level.GetEntityCountOf("Hummer"));
        GameObject hummer = level.hummerPool.Unavailable[0];
        Assert.Equal("Hummer", hummer.name);
        hummer.GetComponent<HummerBehaviour>().ApplyDamage(10000);
        host.Wait(12);
        Assert.Equal(0, level.GetEntityCountOf("Hummer"));
        // Once dead, the hummer goes back to hummerPool, not tankPool, and the next hummer spawn
        // reuses it.
        Assert.DoesNotContain(hummer, level.tankPool.Unavailable);
        Assert.Same(hummer, level.hummerPool.Spawn(Vector3.forward * 70, Quaternion.identity));
        Assert.Same(hummer.GetComponent<HummerBehaviour>(), Play.Find<HummerBehaviour>());
    }

    [Fact]
    public void ASpawnLandsInTheQuadrantThatHadTheFewestAndIsCountedThere()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(0.1f);
        var level = Play.Find<LevelController>();
        level.UpdateEntitiesPerQuadrantCounts();
        int northwest = level.northwestEntitiesCount;
        // Adds northwest + 3 boxes to each of the other three quadrants (+x+z, +x−z and −x−z),
        // leaving −x+z with the fewest.
        foreach (Vector3 p in new[] { new Vector3(10, 0, 10), new Vector3(10, 0, -10), new Vector3(-10, 0, -10) })
            for (int i = 0; i <= northwest + 2; i++) level.ammoBoxPool.Spawn(p, Quaternion.identity);
        Vector3 big = level.ComputeBigEntitySpawnPosition();
        Vector3 small = level.ComputeSmallEntitySpawnPosition();
        Assert.True(big.x < 0 && big.z > 0, "big entity at " + big);
        Assert.True(small.x < 0 && small.z > 0, "small entity at " + small);
        level.ammoBoxPool.Spawn(new Vector3(small.x, 0, small.z), Quaternion.identity);
        // The box placed at the chosen spot raises the northwest count by exactly one.
        level.UpdateEntitiesPerQuadrantCounts();
        Assert.Equal(northwest + 1, level.northwestEntitiesCount);
    }

    [Fact]
    public void AWinningScoreStoresItsStarsAndTheLevelSheetDrawsThem()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(0.1f);
        var player = Play.Find<StatusController>();
        player.Scores(600);
        // 600 points wins level 1 with 2 stars.
        player.Win("ClassicModeLevel2", 1);
        GeneralSettings settings = GeneralSettings.GetInstance();
        Assert.Equal(2, settings.GetLevelStars(1));
        settings.IsTutorialDone = true;
        ((IList)typeof(ClassicLevelButton).GetField("buttons", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Clear();
        Engine.LoadScene("MainMenu");
        host.Wait(1);
        host.TapLabel("Classic Mode");
        host.Wait(1);
        Assert.Equal(2, Engine.GuiCalls.FindAll(c => c.Text == "classicModeButtonsStarAchievedTexture").Count);
        // Twelve levels with three stars each, two of them achieved, leave 34 empty stars.
        Assert.Equal(3 * 12 - 2, Engine.GuiCalls.FindAll(c => c.Text == "classicModeButtonsStarNotAchievedTexture").Count);
        Assert.Empty(Engine.Errors);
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
        // A freed copy is handed back first.
        Assert.Same(first, pool.Spawn(Vector3.zero, Quaternion.identity));
        var spawned = new HashSet<GameObject> { first };
        // size more spawns each give a distinct object, raising the active count to active + size
        // + 1.
        for (int i = 0; i < pool.size; i++)
            Assert.True(spawned.Add(pool.Spawn(Vector3.zero, Quaternion.identity)));
        Assert.Equal(active + pool.size + 1, pool.GetActiveCount());
    }

    [Fact]
    public void StatsAnswerTrueAndStoreOnlyANewBest()
    {
        Play.Start("ClassicModeLevel1");
        StatsController stats = Play.Find<StatsController>();
        GeneralSettings settings = GeneralSettings.GetInstance();
        // Returns true only for a new best: 500 beats nothing stored, while a repeated 500 or a
        // lower 400 does not.
        Assert.True(stats.ReportMyScore(2, 500));
        Assert.False(stats.ReportMyScore(2, 500));
        Assert.False(stats.ReportMyScore(2, 400));
        Assert.Equal(500, settings.GetLevelHighScore(2));
        // Endless scores follow the same rule: 300 is stored, and 200 is refused.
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
        // Reported time adds up: littleTimeThreshold − 1 leaves the flag unset, and one more
        // second reaches the threshold and reports the achievement at 100 percent.
        stats.ReportTimePlayed(stats.littleTimeThreshold - 1);
        Assert.False(settings.IsLittleTimeAchievementReported);
        stats.ReportTimePlayed(1);
        Assert.True(settings.IsLittleTimeAchievementReported);
        IAchievement[] achievements = null;
        Social.LoadAchievements(a => achievements = a);
        Assert.Contains(achievements, a => a.id == stats.littleTimeAchievementId && a.percentCompleted == 100);
    }
}
