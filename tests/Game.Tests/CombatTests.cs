/*
 * Plays combat scenes through the host. Each test starts a level scene at a given screen size,
 * clears it of soldiers, and places enemies, boxes and grenades straight from the level's pools.
 * It then drives fingers and frames and checks health, ammo, score, settings and what was drawn.
 * The static properties call Play.Find again on every read. Aiming goes through AimAt, which turns
 * a world point into the finger position whose peephole lands on it, while Shoot taps the HUD
 * shoot button or holds it with finger 2. Drawn and Count read back the engine's recorded GUI
 * calls and its active scene objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using static WeaponsController.WeaponType;

// Combat as a player meets it: the host's levels, touches and frames; things placed as the level places them.
public class CombatTests
{
    static LevelController Level { get { return Play.Find<LevelController>(); } }
    static StatusController Player { get { return Play.Find<StatusController>(); } }
    static WeaponsController Weapons { get { return Play.Find<WeaponsController>(); } }

    // A level with no soldier in the sky and none to come: a test places its own.
    static Host Start(string scene, int width = 960, int height = 640)
    {
        Host host = Play.Start(scene, width, height);
        // The level is read only after a tenth of a second of play, and any soldiers it has
        // dropped by then are cleared below.
        host.Wait(0.1f);
        Level.privateMinCount = Level.privateMaxCount = 0;
        // ToArray copies the list first, because Unspawn takes the soldier out of Unavailable
        // while the loop walks it.
        foreach (GameObject p in Level.privatePool.Unavailable.ToArray())
        {
            p.GetComponent<PrivateBehaviour>().ReleaseParachute();
            Level.privatePool.Unspawn(p);
        }
        return host;
    }

    static GameObject Spawn(EntityPool pool, Vector3 at)
    {
        // Places a pooled object at an exact point with no rotation, bypassing the level's own
        // choice of spawn position.
        return pool.Spawn(at, Quaternion.identity);
    }

    // Finger 1 put (or moved) where the peephole (normal mode, a phone's: 1.5 of its size above the finger) centres on a point.
    static void AimAt(Host host, Vector3 point, bool move = false)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(point);
        // A screen point's y counts up from the bottom but a touch's y counts down from the top,
        // so y is flipped and then pushed down by 1.5 peephole sizes of screen height. For
        // example, on a 640-high screen with peepholeIPhoneSize 0.1 and the point at screen y 400,
        // the finger goes to 640 - 400 + 96 = 336.
        float y = Screen.height - s.y + 1.5f * Weapons.peepholeIPhoneSize * Screen.height;
        // With move, finger 1 stays down and slides, which the grenade loop needs to follow a
        // falling target; without it the finger is put down afresh.
        if (move) host.Move(1, s.x, y); else host.Down(1, s.x, y);
    }

    static void ShootAt(Host host, Vector3 point, float seconds = 1)
    {
        AimAt(host, point);
        Shoot(host);
        // Finger 1 stays down for the whole wait so the aim holds while the shot flies, and
        // lifting it afterwards leaves the next aim free to put it down again.
        host.Wait(seconds);
        host.Up(1);
    }

    static void Shoot(Host host, bool hold = false)
    {
        Rect b = Player.HudShootButtonRect;
        // Taps the centre of the shoot button rectangle that StatusController reports; with hold,
        // finger 2 stays there until the test lifts it with Up(2).
        if (hold) host.Down(2, b.center.x, b.center.y); else host.Tap(b.center.x, b.center.y);
    }

    static void Switch(Host host, WeaponsController.WeaponType weapon)
    {
        // Sets the selection directly rather than by swiping, then gives it a second of frames to
        // take effect before any shot.
        Weapons.selectedWeapon = weapon;
        host.Wait(1);
    }

    /// <summary>
    /// Returns the last recorded GUI call with that text, or null when there is none; for a texture
    /// call the text is the texture's name.
    /// </summary>
    static GuiCall Drawn(string texture) { return Engine.GuiCalls.FindLast(c => c.Text == texture); }
    /// <summary>
    /// Only active objects count, so unspawned pooled copies are skipped.
    /// </summary>
    static int Count(string name) { return Engine.SceneObjects().Count(go => go.name == name && go.activeInHierarchy); }
    static GeneralSettings Settings { get { return GeneralSettings.GetInstance(); } }
    /// <summary>
    /// Yaw in degrees from the camera's forward vector: 0 when looking along +z and 90 along +x,
    /// because Atan2 takes x before z.
    /// </summary>
    static float Heading { get { Vector3 f = Camera.main.transform.forward; return Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg; } }

    [Fact]
    public void AFingerHeldAtTheRightEdgeTurnsTheViewFasterThanNearerInAndItCoastsAfterLifting()
    {
        Host host = Start("ClassicModeLevel1");
        // On a 960-wide screen, x 760 is 280 px right of centre and the later x 950 is 470 px. The
        // later hold must turn more than three times as far in the same 0.3 s.
        host.Down(1, 760, 320);
        host.Wait(0.3f);
        float inner = Heading;
        host.Up(1);
        host.Wait(1);
        // After the finger lifts, the view keeps turning for a while and then stops: the heading
        // at one second equals the heading half a second later to two places.
        float coasted = Heading;
        host.Wait(0.5f);
        Assert.Equal(coasted, Heading, 2);
        Assert.True(coasted > inner && inner > 0);
        host.Down(1, 950, 320);
        host.Wait(0.3f);
        Assert.True(Heading - coasted > 3 * inner);
        host.Up(1);
        // A finger near the top edge tilts the view upward.
        host.Down(1, 480, 10);
        host.Wait(0.3f);
        Assert.True(Camera.main.transform.forward.y > 0.1f);
    }

    [Fact]
    public void InBeginnerModeThePadAppearsUnderTheFingerAndItsStickTurnsTheViewAndMovesThePeephole()
    {
        Host host = Start("ClassicModeLevel1", 2048, 1536);
        host.Down(1, 1024, 700);
        Rect pad = Drawn("hudViewPadTexture").Rect;
        Assert.Equal(new Vector2(1024, 700), pad.center);
        // The peephole starts at the screen centre (1024, 768), not under the finger.
        Assert.Equal(new Vector2(1024, 768), Drawn("AKPeepholeTexture").Rect.center);
        // Moving the finger 226 px right deflects the pad's stick, which turns the view and shifts
        // the peephole right.
        host.Move(1, 1250, 700);
        host.Wait(0.5f);
        Assert.True(Heading > 5);
        Assert.True(Drawn("AKPeepholeTexture").Rect.center.x > 1050);
        Assert.True(Drawn("hudViewPadStickTexture").Rect.center.x > pad.center.x);
    }

    [Fact]
    public void TurnedAQuarterRoundTheWeaponKeepsUpSoARoundLandsOnThePeepholesLine()
    {
        Host host = Start("ClassicModeLevel7");
        // Holding at x 955, close to the right edge, for a second and then letting the view coast
        // turns it by about a quarter turn, 75 to 105 degrees.
        host.Down(1, 955, 320);
        host.Wait(1);
        host.Up(1);
        host.Wait(1);
        Assert.InRange(Heading, 75, 105);
        host.Down(1, 400, 520);
        Vector2 peephole = Drawn("AKPeepholeTexture").Rect.center;
        Vector3 eye = Camera.main.transform.position;
        // The peephole's line of sight: its GUI centre, flipped to screen y and cast 20 units out,
        // minus the eye position.
        Vector3 line = Camera.main.ScreenToWorldPoint(new Vector3(peephole.x, Screen.height - peephole.y, 20)) - eye;
        Shoot(host);
        host.Wait(1);
        Vector3 dust = Engine.SceneObjects().First(go => go.name == "Dust").transform.position - eye;
        // The dust's offset sideways from that line, measured along up × line, must stay within a
        // quarter unit.
        Assert.InRange(Vector3.Dot(dust, Vector3.Cross(Vector3.up, line).normalized), -0.25f, 0.25f);
    }

    [Fact]
    public void TheAKFiresAShotATapTheMachineGunWhileHeldTheBazookaARocketWithAFlashAndNoAmmoGreysTheButton()
    {
        Host host = Start("ClassicModeLevel7");
        WeaponsController w = Weapons;
        // With one round left, the first tap fires it and leaves 0; the second tap finds none, and
        // the button is then drawn at alpha 0.4.
        w.AKAmmo = 1;
        Shoot(host);
        Assert.Equal(0, w.AKAmmo);
        Assert.Equal(1, Count("AKBullet"));
        host.Wait(0.5f);
        Shoot(host);
        Assert.Equal(0.4f, Drawn("hudShootButtonTexture").Alpha);
        Switch(host, MG);
        // The MG is fired by holding finger 2 on the button rather than tapping.
        Shoot(host, true);
        host.Wait(0.15f);
        Assert.Equal(180, w.MGAmmo);
        host.Wait(0.85f);
        float held = w.MGAmmo;
        host.Up(2);
        host.Wait(0.5f);
        // The whole hold uses 5 to 9 rounds, and at most one more is used after the button goes up
        // at the one-second mark.
        Assert.InRange(180 - w.MGAmmo, 5, 9);
        Assert.InRange(held - w.MGAmmo, 0, 1);
        Switch(host, BZ);
        Shoot(host);
        // BZAmmo drops to 7 at once, while the Rocket object is counted half a second later along
        // with the light's intensity of 5 to 6.
        Assert.Equal(7, w.BZAmmo);
        host.Wait(0.5f);
        Assert.Equal(1, Count("Rocket"));
        Assert.InRange(w.shootLight.light.intensity, 5, 6);
    }

    [Fact]
    public void InBeginnerModeThePeepholeIsPulledOntoANearSoldierButNotForTheBazooka()
    {
        Host host = Start("ClassicModeLevel7", 2048, 1536);
        // Screen point (1054, 790) lies 30 px right of and 22 px above the centre (1024, 768), 20
        // units deep, near enough for the pull.
        GameObject soldier = Spawn(Level.privatePool, Camera.main.ScreenToWorldPoint(new Vector3(1054, 790, 20)));
        host.Wait(0.1f);
        Vector3 s = Camera.main.WorldToScreenPoint(soldier.transform.position);
        // The peephole's x matches the soldier's screen x to whole pixels, so it left the centre
        // for the soldier.
        Assert.Equal(s.x, Drawn("AKPeepholeTexture").Rect.center.x, 0);
        Shoot(host);
        host.Wait(0.5f);
        Assert.True(soldier.GetComponent<PrivateBehaviour>().dead);
        Spawn(Level.privatePool, Camera.main.ScreenToWorldPoint(new Vector3(1054, 790, 20)));
        Switch(host, BZ);
        // With BZ selected, the peephole stays at the screen centre even though a soldier stands
        // at the same spot.
        Assert.Equal(new Vector2(1024, 768), Drawn("BZPeepholeTexture").Rect.center);
    }

    [Fact]
    public void TheMachineGunAndTheBazookaAreAnnouncedOnTheFirstLevelThatHasThemOnly()
    {
        Host host = Start("ClassicModeLevel3");
        host.Wait(0.5f);
        Assert.NotNull(Play.Label("The machine gun is available for the first time"));
        // LoadScene swaps scenes inside the same host without calling Start, so levels 3, 6 and 7
        // run in turn; level 7 shows its plain title instead.
        Engine.LoadScene("ClassicModeLevel6");
        host.Wait(0.5f);
        Assert.NotNull(Play.Label("The bazooka is available for the first time"));
        Engine.LoadScene("ClassicModeLevel7");
        host.Wait(0.5f);
        Assert.NotNull(Play.Label("Level 7"));
    }

    [Fact]
    public void ASwipeRightPastTheThresholdBringsInTheMachineGunThroughItsAnimationsAndOnlyAWeaponWithAmmoComesIn()
    {
        Host host = Start("ClassicModeLevel7");
        // Swipes use finger 2 on the HUD select button: half a button width stays short of the
        // threshold, and a full width goes past it.
        Rect r = Player.HudSelectButtonRect;
        host.Down(2, r.center.x, r.center.y);
        Assert.NotNull(Drawn("hudSelectLeftArrowTexture"));
        host.Move(2, r.center.x + r.width / 2, r.center.y);
        // As soon as the finger moves, the left arrow is no longer drawn and the MG thumbnail is
        // part-way in, wider than a quarter of the button and narrower than three quarters.
        Assert.Null(Drawn("hudSelectLeftArrowTexture"));
        Assert.InRange(Drawn("hudSelectMGThumbnail").Rect.width, r.width / 4 + 1, r.width * 3 / 4 - 1);
        host.Up(2);
        host.Wait(0.2f);
        Assert.Equal(AK, Weapons.currentWeapon);
        host.Down(2, r.center.x, r.center.y);
        host.Move(2, r.center.x + r.width, r.center.y);
        host.Up(2);
        host.Wait(0.2f);
        Assert.Equal(MG, Weapons.currentWeapon);
        // Right after the switch, the MG thumbnail is drawn at hudSelectDisabledAlpha, and 0.8 s
        // later at full alpha.
        Assert.Equal(Player.hudSelectDisabledAlpha, Drawn("hudSelectMGThumbnail").Alpha);
        host.Wait(0.8f);
        Assert.Equal(1, Drawn("hudSelectMGThumbnail").Alpha);
        // With AK and BZ emptied, a swipe left leaves MG in hand.
        Weapons.AKAmmo = Weapons.BZAmmo = 0;
        host.Down(2, r.center.x, r.center.y);
        host.Move(2, r.center.x - r.width, r.center.y);
        host.Up(2);
        host.Wait(1);
        Assert.Equal(MG, Weapons.currentWeapon);
    }

    [Fact]
    public void AnAKBulletSparksOnATankAndRaisesDustFromTheGroundAndEachHitCountsTowardAccuracy()
    {
        Host host = Start("ClassicModeLevel4");
        // A tank 30 units ahead; the shot aims 1.2 units up, at its body.
        var tank = Spawn(Level.tankPool, new Vector3(0, 0, 30)).GetComponent<TankBehaviour>();
        float health = tank.health;
        ShootAt(host, new Vector3(0, 1.2f, 30));
        Assert.InRange(health - tank.health, 60, 80);
        Assert.Equal(1, Count("Sparks"));
        // hitRatio is hits over shots: one hit of one shot gives 1, and then a shot into the
        // ground makes it one of two, 0.5.
        Assert.Equal(1, Weapons.hitRatio);
        ShootAt(host, new Vector3(5, 0, 30));
        Assert.Equal(1, Count("Dust"));
        Assert.Equal(0.5f, Weapons.hitRatio);
    }

    [Fact]
    public void ARocketExplodesWhereItHitsAndHurtsTheSoldierAndOpensTheBoxBesideIt()
    {
        Host host = Start("ClassicModeLevel6");
        var soldier = Spawn(Level.privatePool, new Vector3(0, 0, 20)).GetComponent<PrivateBehaviour>();
        // The box stands 1.2 units beside the soldier, not in the rocket's path.
        GameObject box = Spawn(Level.ammoBoxPool, new Vector3(1.2f, 0, 20));
        Switch(host, BZ);
        // Two seconds give the rocket time to fly 20 units and burst.
        ShootAt(host, new Vector3(0, 1, 20), 2);
        Assert.True(soldier.dead);
        Assert.False(box.active);
        Assert.Equal(1, Count("Explosion"));
        // The one rocket hit two things, soldier and box, so hitRatio reaches 2: a hit is counted
        // per object struck, not per shot.
        Assert.Equal(2, Weapons.hitRatio);
        host.Wait(1);
        // The explosion object is gone a second later.
        Assert.Equal(0, Count("Explosion"));
    }

    [Fact]
    public void ASoldierDropsByParachuteDiesToAnAKShotInTheAirAndScoresAndOneOnTheGroundThrowsGrenades()
    {
        Host host = Start("ClassicModeLevel1");
        // One soldier starts 8 units up and is still falling; the other starts 1.5 up and lands
        // within 0.6 s, and its parachute goes.
        var flying = Spawn(Level.privatePool, new Vector3(0, 8, 20)).GetComponent<PrivateBehaviour>();
        var landed = Spawn(Level.privatePool, new Vector3(-4, 1.5f, 20)).GetComponent<PrivateBehaviour>();
        // Each spawned soldier has a parachute from parachutePool, so two are active.
        Assert.Equal(2, Level.parachutePool.GetActiveCount());
        host.Wait(0.6f);
        Assert.Equal(0, landed.transform.position.y);
        Assert.Equal(1, Level.parachutePool.GetActiveCount());
        ShootAt(host, flying.transform.position + new Vector3(0, -1, 0), 0.5f);
        Assert.True(flying.dead && flying.isFlying);
        Assert.Equal(0, Level.parachutePool.GetActiveCount());
        // One kill, counted as made in the air, is worth 100 points.
        Assert.Equal(new[] { 1, 1, 100 }, new[] { Player.privateKills, Player.flyingKills, Player.score });
        host.Wait(10);
        // Ten seconds on, the landed soldier either has a grenade in play or one has already hurt
        // the player.
        Assert.True(Level.GetShellCount() > 0 || Player.health < 100);
    }

    [Fact]
    public void AGrenadeThatLandsHurtsWithBloodOnAllSidesAndAFlashAndOneShotDownCountsAsDestroyed()
    {
        Host host = Start("ClassicModeLevel1");
        Spawn(Level.shellPool, new Vector3(0, 0, 15));
        while (Player.health == 100) host.Frame();
        Assert.InRange(100 - Player.health, 15, 20);
        // Blood is drawn four times, one for each side, together with the flash texture.
        Assert.Equal(4, Engine.GuiCalls.Count(c => c.Text == "hudBloodTexture"));
        Assert.NotNull(Drawn("hudFlahsTexture"));
        // A fresh Start reloads the level so the second half begins at full health.
        host = Start("ClassicModeLevel1");
        GameObject grenade = Spawn(Level.shellPool, new Vector3(0, 0, 20));
        // Finger 1 must be down before AimAt can slide it.
        host.Down(1, 480, 400);
        // Up to 60 tries: each one slides finger 1 onto the grenade's current position and taps
        // shoot, until a grenade is counted destroyed.
        for (int i = 0; i < 60 && Player.shellsDestroyed == 0; i++)
        {
            AimAt(host, grenade.transform.position, true);
            Shoot(host);
        }
        Assert.Equal(1, Player.shellsDestroyed);
        host.Wait(3);
        // Health is still 100 three seconds later, so the grenade that was shot down did no harm.
        Assert.Equal(100, Player.health);
    }

    [Fact]
    public void ATankSmokesBelowHalfHealthExplodesAndScoresToAnAKLastBlowThenDrivesInAndFiresWhenNear()
    {
        Host host = Start("ClassicModeLevel4");
        GameObject go = Spawn(Level.tankPool, new Vector3(0, 0, 30));
        var tank = go.GetComponent<TankBehaviour>();
        // Half the tank's health plus one takes it below half, which starts its smoke.
        go.SendMessage("ApplyDamage", tank.health / 2 + 1);
        Assert.True(GameObject.Find("Tank-smoke").GetComponent<ParticleSystem>().isPlaying);
        // The tank's health is read when the message is sent, so this leaves exactly 10. For
        // example, from 1000 the first blow leaves 499 and this one removes 489.
        go.SendMessage("ApplyDamage", tank.health - 10);
        ShootAt(host, go.transform.position + Vector3.up);
        Assert.True(tank.dead);
        Assert.Equal(new[] { 1, 1000 }, new[] { Player.tanksDestroyed, Player.score });
        Assert.True(Count("Tank-explosion") > 0);
        // An AK last blow sets the AK report flag and not the MG one.
        Assert.True(Settings.IsTankDestroyedByAKReported && !Settings.IsTankDestroyedMGReported);
        go = Spawn(Level.tankPool, new Vector3(0, 0, 45));
        Quaternion heading = go.transform.rotation;
        float waited = 0;
        // Polls in half-second steps for up to 120 s until a TankBullet appears.
        for (; waited < 120 && Count("TankBullet") == 0; waited += 0.5f) host.Wait(0.5f);
        Assert.True(waited < 120);
        // By then the tank has driven from 45 units out to within 40, and it has turned.
        Assert.True(go.transform.position.magnitude < 40);
        Assert.NotEqual(heading, go.transform.rotation);
    }

    [Fact]
    public void ATanksShotFliesToThePlayerAndHurtsHimByTheTanksDamageAndLeavesNoShell()
    {
        Host host = Start("ClassicModeLevel4");
        var tank = Spawn(Level.tankPool, new Vector3(0, 0, 35)).GetComponent<TankBehaviour>();
        // Up to 120 × 30 = 3600 single frames, waiting for the tank's shot.
        for (int i = 0; i < 120 * 30 && Count("TankBullet") == 0; i++) host.Frame();
        float health = Player.health;
        Assert.Equal(1, Count("TankBullet"));
        host.Wait(2);
        // Within two seconds the shot has reached the player, taking between the tank's minimum
        // and maximum damage, and the bullet is gone.
        Assert.InRange(health - Player.health, tank.minShootDamage, tank.maxShootDamage);
        Assert.Equal(0, Count("TankBullet"));
    }

    [Fact]
    public void ARocketThatBurstsOnAHummerDamagesItByTheRocketsDamage()
    {
        Host host = Start("ClassicModeLevel8");
        var hummer = Spawn(Level.hummerPool, new Vector3(0, 0, 30)).GetComponent<HummerBehaviour>();
        float health = hummer.health;
        Switch(host, BZ);
        ShootAt(host, hummer.transform.position + Vector3.up, 2);
        // The rocket takes 1000 to 1250 health from the hummer.
        Assert.InRange(health - hummer.health, 1000, 1250);
    }

    [Fact]
    public void AHummerOnTheEighthLevelHitsThePlayerDirectlyAndDiesAndScoresLikeATank()
    {
        Host host = Start("ClassicModeLevel8");
        GameObject go = Spawn(Level.hummerPool, new Vector3(0, 0, 30));
        // Leaves the hummer 10 health for the final AK shot.
        go.SendMessage("ApplyDamage", go.GetComponent<HummerBehaviour>().health - 10);
        ShootAt(host, go.transform.position + Vector3.up);
        Assert.True(go.GetComponent<HummerBehaviour>().dead);
        // The hummer counts in tanksDestroyed and scores 1000, as a tank does.
        Assert.Equal(new[] { 1, 1000 }, new[] { Player.tanksDestroyed, Player.score });
        Spawn(Level.hummerPool, new Vector3(0, 0, 38));
        float waited = 0;
        // Waits up to 60 s for the first hit on the player, which must take 30 to 65 health.
        for (; waited < 60 && Player.health == 100; waited += 0.5f) host.Wait(0.5f);
        Assert.InRange(100 - Player.health, 30, 65);
        Assert.NotNull(Drawn("hudBloodTexture"));
    }

    [Fact]
    public void AHealthBoxShotHealsUpToTheMaximumAndEachAmmoBoxLoadsItsWeaponUpToItsMaximum()
    {
        Host host = Start("ClassicModeLevel6");
        // AK 40 + 30 and BZ 6 + 4 would go past 60 and 8 and are held there, while MG 170 + 4 ends
        // at 174. The two 30-point health boxes leave health at 150.
        Weapons.AKAmmo = 40;
        Weapons.MGAmmo = 170;
        Weapons.BZAmmo = 6;
        foreach (int x in new[] { -4, 4 }) Spawn(Level.healthBoxPool, new Vector3(x, 0, 30)).GetComponent<HealthBoxBehaviour>().healPoints = 30;
        foreach (var kind in new[] { MG, BZ, AK })
        {
            // Spaces the three boxes 2 units apart by their enum value; each shot below aims at
            // one of these boxes.
            var box = Spawn(Level.ammoBoxPool, new Vector3(2 * (int)kind - 2, 0, 30)).GetComponent<AmmoBoxBehaviour>();
            box.ammoType = kind;
            box.ammoPoints = kind == AK ? 30 : 4;
        }
        foreach (int x in new[] { -4, 4, 0, 2, -2 }) ShootAt(host, new Vector3(x, 0, 30));
        Assert.Equal(new[] { 150f, 60, 174, 8 }, new[] { Player.health, Weapons.AKAmmo, Weapons.MGAmmo, Weapons.BZAmmo });
        Assert.Equal(0, Level.healthBoxPool.GetActiveCount() + Level.ammoBoxPool.GetActiveCount());
        var shown = new System.Collections.Generic.HashSet<string>();
        // Polls up to 1800 frames, collecting each distinct label containing "(+", until four have
        // been seen.
        for (int i = 0; i < 60 * 30 && shown.Count < 4; i++, host.Frame())
            shown.UnionWith(Engine.GuiCalls.Where(c => c.Text.Contains("(+")).Select(c => c.Text));
        // Compared in sorted order, so the order in which the messages appeared does not matter.
        Assert.Equal(new[] { "AK ammo loaded! (+30)", "BZ ammo loaded! (+4)", "Healed! (+30 HP)", "MG ammo loaded! (+4)" }, shown.OrderBy(t => t));
    }

    [Fact]
    public void AMachineGunLastBlowCountsForItsTankAchievementAndARocketsForNeither()
    {
        Host host = Start("ClassicModeLevel6");
        // Two tanks at x −6 and x 2, each left at 10 health by the next line.
        GameObject first = Spawn(Level.tankPool, new Vector3(-6, 0, 30)), second = Spawn(Level.tankPool, new Vector3(2, 0, 30));
        foreach (GameObject tank in new[] { first, second }) tank.SendMessage("ApplyDamage", tank.GetComponent<TankBehaviour>().health - 10);
        Switch(host, BZ);
        ShootAt(host, first.transform.position + Vector3.up, 2);
        Assert.True(first.GetComponent<TankBehaviour>().dead);
        // A rocket's last blow sets neither report flag.
        Assert.False(Settings.IsTankDestroyedByAKReported || Settings.IsTankDestroyedMGReported);
        Switch(host, MG);
        AimAt(host, second.transform.position + Vector3.up);
        Shoot(host, true);
        host.Wait(1);
        Assert.True(second.GetComponent<TankBehaviour>().dead);
        // A one-second held MG burst finishes the second tank and sets only the MG flag.
        Assert.True(Settings.IsTankDestroyedMGReported && !Settings.IsTankDestroyedByAKReported);
    }

    [Fact]
    public void AGrenadeShotDownAndThrownAgainHurtsWhenItLands()
    {
        // Uses Play.Start directly rather than Start, so the level's own soldiers stay.
        Host host = Play.Start("ClassicModeLevel1");
        host.Wait(0.1f);
        GameObject shell = Spawn(Level.shellPool, new Vector3(0, 15, 15));
        // Hit counts the grenade as destroyed at once.
        shell.GetComponent<ShellBehaviour>().Hit();
        Assert.Equal(1, Player.shellsDestroyed);
        // The next spawn from the shell pool hands back the same object, drawn again.
        Assert.Same(shell, Spawn(Level.shellPool, new Vector3(0, 15, 15)));
        Assert.True(shell.renderer.enabled);
        float health = Player.health;
        // Four seconds later the reused grenade has landed and hurt the player, and no shell
        // remains.
        host.Wait(4);
        Assert.True(Player.health < health);
        Assert.Equal(0, Level.GetShellCount());
    }

    static GameObject ParachuteOver(GameObject entity, Vector3 delta)
    {
        // Finds an active parachute whose position equals the entity's position plus delta;
        // returns null if there is none.
        return Level.parachutePool.Unavailable.Find(p => p.transform.position == entity.transform.position + delta);
    }

    [Fact]
    public void ViewPointElevationStaysBetweenItsLimits()
    {
        // Judging by the checks below, 30 and 1 are the upper and lower elevation limits.
        var point = new ViewPoint(30, 1);
        // MoveY past either limit clamps YAngle to that limit.
        point.MoveY(100);
        Assert.Equal(30, point.YAngle);
        point.MoveY(-100);
        Assert.Equal(1, point.YAngle);
    }

    [Fact]
    public void ViewPointVectorLooksAlongZAtZeroAndAlongXAtNinety()
    {
        var point = new ViewPoint(30, 0);
        // At XZAngle 0 the vector of length 10 points along +z, and at 90 along +x, within 1e-4.
        Assert.True(Vector3.Distance(new Vector3(0, 0, 10), point.GetAsVector(10)) < 1e-4f);
        point.XZAngle = 90;
        Assert.True(Vector3.Distance(new Vector3(10, 0, 0), point.GetAsVector(10)) < 1e-4f);
    }

    [Fact]
    public void PrivateFallsUnderAParachuteLandsAndDiesOnceBackToItsPool()
    {
        Host host = Play.Start("ClassicModeLevel1");
        GameObject flying = Spawn(Level.privatePool, new Vector3(0, 6, 20));
        GameObject landing = Spawn(Level.privatePool, new Vector3(5, 1, 20));
        var soldier = flying.GetComponent<PrivateBehaviour>();
        host.Wait(0.5f);
        // Half a second in, the falling soldier has a parachute at parachuteDelta from it, and the
        // landed one has none.
        GameObject parachute = ParachuteOver(flying, soldier.parachuteDelta);
        Assert.NotNull(parachute);
        Assert.InRange(flying.transform.position.y, 0.1f, 5.9f);
        Assert.Equal(0, landing.transform.position.y);
        Assert.Null(ParachuteOver(landing, soldier.parachuteDelta));
        int kills = Player.privateKills, flyingKills = Player.flyingKills, score = Player.score;
        // 70 damage kills a soldier, and the second blow on the dead one adds nothing. Three blows
        // therefore make two kills, one of them in the air, and twice the soldier's score.
        soldier.ApplyDamage(70);
        soldier.ApplyDamage(70);
        landing.GetComponent<PrivateBehaviour>().ApplyDamage(70);
        Assert.True(soldier.dead);
        Assert.False(parachute.active);
        Assert.Equal(kills + 2, Player.privateKills);
        Assert.Equal(flyingKills + 1, Player.flyingKills);
        Assert.Equal(score + 2 * (int)soldier.score, Player.score);
        // unspawnDelay after death, the body is inactive and out of the pool's Unavailable list.
        host.Wait(soldier.unspawnDelay + 0.1f);
        Assert.False(flying.active);
        Assert.DoesNotContain(flying, Level.privatePool.Unavailable);
    }

    [Fact]
    public void HealthBoxThatIsHitHealsThePlayerAndGoesBackToItsPool()
    {
        Host host = Play.Start("ClassicModeLevel1");
        GameObject box = Spawn(Level.healthBoxPool, new Vector3(0, 3, 10));
        var health = box.GetComponent<HealthBoxBehaviour>();
        health.healPoints = 20;
        host.Wait(0.2f);
        // Health is set after the box is in place, so the 20-point heal shows as 50 → 70.
        Player.health = 50;
        health.Hit();
        Assert.Equal(70, Player.health);
        Assert.False(box.active);
        Assert.DoesNotContain(box, Level.healthBoxPool.Unavailable);
    }
}
