using System.Collections;
using System.Reflection;
using UnityEngine;
using Xunit;

public class JoinsTests
{
    [Fact]
    public void AHummerSpawnsAfterItsDelayAndADeadOneGoesBackToItsOwnPool()
    {
        Host host = Play.Start("ClassicModeLevel8");
        var level = Play.Find<LevelController>();
        level.privateMinCount = level.privateMaxCount = level.tankMaxCount = 0;
        foreach (GameObject p in level.privatePool.Unavailable.ToArray()) p.GetComponent<PrivateBehaviour>().ApplyDamage(1000);
        host.Wait(level.hummerDelay + level.hummerMinTick - 1);
        Assert.Equal(0, level.GetEntityCountOf("Hummer"));
        host.Wait(level.hummerMaxTick - level.hummerMinTick + 2);
        Assert.Equal(1, level.GetEntityCountOf("Hummer"));
        GameObject hummer = level.hummerPool.Unavailable[0];
        Assert.Equal("Hummer", hummer.name);
        hummer.GetComponent<HummerBehaviour>().ApplyDamage(10000);
        host.Wait(12);
        Assert.Equal(0, level.GetEntityCountOf("Hummer"));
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
        foreach (Vector3 p in new[] { new Vector3(10, 0, 10), new Vector3(10, 0, -10), new Vector3(-10, 0, -10) })
            for (int i = 0; i <= northwest + 2; i++) level.ammoBoxPool.Spawn(p, Quaternion.identity);
        Vector3 big = level.ComputeBigEntitySpawnPosition();
        Vector3 small = level.ComputeSmallEntitySpawnPosition();
        Assert.True(big.x < 0 && big.z > 0, "big entity at " + big);
        Assert.True(small.x < 0 && small.z > 0, "small entity at " + small);
        level.ammoBoxPool.Spawn(new Vector3(small.x, 0, small.z), Quaternion.identity);
        level.UpdateEntitiesPerQuadrantCounts();
        Assert.Equal(northwest + 1, level.northwestEntitiesCount);
    }

    [Fact]
    public void TheTutorialsTankHasTheTutorialsHealthFortyMetresAway()
    {
        Host host = Play.Start("Tutorial");
        host.Wait(0.1f);
        var tutorial = Play.Find<TutorialController>();
        tutorial.SpawnTrainingTank();
        Assert.Equal(40, tutorial.currentTank.transform.position.magnitude, 1);
        Assert.Equal(900, tutorial.currentTank.GetComponent<TankBehaviour>().health);
    }

    [Fact]
    public void TheTutorialsCompletionAndTheEndlessHighScoreAreKeptApart()
    {
        Play.Start("MainMenu");
        GeneralSettings settings = GeneralSettings.GetInstance();
        settings.EndlessHighscore = 1;
        Assert.False(settings.IsTutorialCompleted);
        settings.EndlessHighscore = 4500;
        settings.IsTutorialCompleted = true;
        Assert.Equal(4500, settings.EndlessHighscore);
    }

    [Fact]
    public void AGrenadeShotDownAndThrownAgainHurtsWhenItLands()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(0.1f);
        var level = Play.Find<LevelController>();
        var player = Play.Find<StatusController>();
        GameObject shell = level.shellPool.Spawn(new Vector3(0, 15, 15), Quaternion.identity);
        shell.GetComponent<ShellBehaviour>().Hit();
        Assert.Equal(1, player.shellsDestroyed);
        Assert.Same(shell, level.shellPool.Spawn(new Vector3(0, 15, 15), Quaternion.identity));
        Assert.True(shell.renderer.enabled);
        float health = player.health;
        host.Wait(4);
        Assert.True(player.health < health);
        Assert.Equal(0, level.GetShellCount());
    }

    [Fact]
    public void AWinningScoreStoresItsStarsAndTheLevelSheetDrawsThem()
    {
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(0.1f);
        var player = Play.Find<StatusController>();
        player.Scores(600);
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
        Assert.Equal(3 * 12 - 2, Engine.GuiCalls.FindAll(c => c.Text == "classicModeButtonsStarNotAchievedTexture").Count);
        Assert.Empty(Engine.Errors);
    }
}
