using System.Linq;
using UnityEngine;
using Xunit;

// Combat as a player meets it: a level from the host's scenes, touches and frames; things are placed as the level would place them.
public class CombatTests
{
    static LevelController Level { get { return Play.Find<LevelController>(); } }
    static StatusController Player { get { return Play.Find<StatusController>(); } }
    static WeaponsController Weapons { get { return Play.Find<WeaponsController>(); } }

    // Starts a level with no soldier in the sky, and no more to come, so that a test places its own.
    static Host Start(string scene, int width = 960, int height = 640)
    {
        Host host = Play.Start(scene, width, height);
        host.Wait(0.1f);
        Level.privateMinCount = Level.privateMaxCount = 0;
        foreach (GameObject p in Level.privatePool.Unavailable.ToArray()) Level.privatePool.Unspawn(p);
        return host;
    }

    static GameObject Spawn(EntityPool pool, Vector3 at)
    {
        GameObject go = pool.Spawn(at, Quaternion.identity);
        go.name = pool.prefab.name;
        return go;
    }

    // Finger 1 held where the peephole (normal mode, a phone's: 1.5 of its size above the finger) centres on a point.
    static void AimAt(Host host, Vector3 point)
    {
        Vector3 s = Camera.main.WorldToScreenPoint(point);
        host.Down(1, s.x, Screen.height - s.y + 1.5f * Weapons.peepholeIPhoneSize * Screen.height);
    }

    static void Shoot(Host host)
    {
        Rect b = Player.HudShootButtonRect;
        host.Tap(b.center.x, b.center.y);
    }

    static GuiCall Drawn(string texture) { return Engine.GuiCalls.FindLast(c => c.Text == texture); }
    static int Count(string name) { return Engine.SceneObjects().Count(go => go.name == name && go.activeInHierarchy); }
    static float Heading { get { Vector3 f = Camera.main.transform.forward; return Mathf.Atan2(f.x, f.z) * Mathf.Rad2Deg; } }

    [Fact]
    public void AFingerHeldAtTheRightEdgeTurnsTheViewFasterThanNearerInAndItCoastsAfterLifting()
    {
        Host host = Start("ClassicModeLevel1");
        host.Down(1, 760, 320);
        host.Wait(0.3f);
        float inner = Heading;
        host.Up(1);
        host.Wait(1);
        float coasted = Heading;
        host.Wait(0.5f);
        Assert.Equal(coasted, Heading);
        Assert.True(coasted > inner && inner > 0, inner + " then " + coasted);
        host.Down(1, 950, 320);
        host.Wait(0.3f);
        Assert.True(Heading - coasted > 3 * inner, "edge " + (Heading - coasted) + " inner " + inner);
        host.Up(1);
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
        Assert.Equal(new Vector2(1024, 768), Drawn("AKPeepholeTexture").Rect.center);
        host.Move(1, 1250, 700);
        host.Wait(0.5f);
        Assert.True(Heading > 5, "heading " + Heading);
        Assert.True(Drawn("AKPeepholeTexture").Rect.center.x > 1050);
        Assert.True(Drawn("hudViewPadStickTexture").Rect.center.x > pad.center.x);
    }
}
