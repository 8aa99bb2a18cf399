/*
 * Plays the Tutorial scene through simulated touches and checks its messages, the stored
 * completion flags and the analytics lines logged. Logged sends log lines to a list and hands back
 * the old sink, which each test restores in a finally. Continue waits, then taps the continue
 * label, while OnScreen and Shoot turn a target's world position into GUI coordinates to aim and
 * fire. The last two tests check the training tank's distance and health and that tutorial
 * completion and the endless high score are stored apart.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class TutorialTests
{
    static List<string> Logged(out Action<string> prior)
    {
        var lines = new List<string>();
        prior = Engine.Log;
        Engine.Log = lines.Add;
        return lines;
    }

    static void Continue(Host host)
    {
        host.Wait(3);
        host.TapLabel("Tap here to continue");
    }

    // A little below the middle, as the shot leaves the muzzle above the sight.
    static Vector3 OnScreen(GameObject target)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(target.collider.bounds.center - Vector3.up * 0.3f);
        // WorldToScreenPoint counts y up from the bottom, GUI rects count down from the top; z
        // below zero means behind the camera.
        return new Vector3(p.x, Screen.height - p.y, p.z);
    }

    // A finger held just below the target puts the peephole on it; the other hand taps the shoot button.
    static void Shoot(Host host, GameObject target, StatusController status)
    {
        Vector3 p = OnScreen(target);
        // Finger 1 stays down while the shoot button is tapped, then lifts.
        host.Down(1, p.x, p.y + 67);
        Rect shoot = status.HudShootButtonRect;
        host.Tap(shoot.center.x, shoot.center.y);
        host.Up(1);
        host.Wait(3);
    }

    [Fact]
    public void APlayerPlaysTheTutorialThroughAndGoesBackToTheMenu()
    {
        Action<string> prior;
        List<string> log = Logged(out prior);
        try
        {
            Host host = Play.Start("Tutorial");
            var tutorial = Play.Find<TutorialController>();
            var status = Play.Find<StatusController>();
            Continue(host);
            Assert.StartsWith("Welcome to the desert soldier!", tutorial.messageText);
            Continue(host);
            Continue(host);
            host.Wait(1);
            Rect right = Play.Find<ViewController>().RightRegion;
            // A white square drawn over the right region, with its x and height, marks the area
            // being taught.
            Assert.Contains(Engine.GuiCalls, c => c.Text == "whiteSquareTexture" && c.Rect.x == right.x && c.Rect.height == right.height);
            host.Wait(1);
            // Holding a finger at the right side for ten seconds finishes the looking step, so the
            // firing message follows.
            host.Down(1, 950, 300);
            host.Wait(10);
            host.Up(1);
            Assert.Equal("To fire your weapon tap the shot button with your free hand. Try to shoot the parachute drop box in front of you.", tutorial.messageText);
            Continue(host);

            host.Wait(6);
            GameObject box = tutorial.trainingBoxes[0];
            Assert.True(box.active);
            Shoot(host, box, status);
            Assert.False(box.active);
            Continue(host);
            Continue(host);
            Continue(host);

            host.Wait(1);
            Rect select = status.HudSelectButtonRect;
            host.Down(2, select.center.x, select.center.y);
            // Swiping left from the select button by 1.1 of its width switches to the BZ weapon.
            host.Move(2, select.center.x - select.width * 1.1f, select.center.y);
            host.Up(2);
            host.Wait(1);
            Assert.Equal(WeaponsController.WeaponType.BZ, Play.Find<WeaponsController>().selectedWeapon);

            GameObject tank = tutorial.currentTank;
            host.Down(1, 900, 300);
            // Turns the view for at most 900 frames, until the tank is in front of the camera and
            // within 100 pixels of the screen's middle.
            for (int i = 0; i < 900 && (Mathf.Abs(OnScreen(tank).x - Screen.width / 2) > 100 || OnScreen(tank).z < 0); i++) host.Frame();
            host.Up(1);
            host.Wait(1);
            Shoot(host, tank, status);
            Assert.True(tank.GetComponent<TankBehaviour>().dead);

            Continue(host);
            Assert.Equal("Good job soldier! Try it now with a real mission.", tutorial.messageText);
            host.Wait(1);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.True(GeneralSettings.GetInstance().IsTutorialDone);
            Assert.True(GeneralSettings.GetInstance().IsTutorialCompleted);
            Assert.Contains("GA: Tutorial:Completed", log);
            // Finishing writes only the completed event and never the not-completed one.
            Assert.DoesNotContain("GA: Tutorial:Not Completed", log);
            Assert.Empty(Engine.Errors);
        }
        finally { Engine.Log = prior; }
    }

    [Fact]
    public void LeavingTheTutorialEarlyIsLoggedAsNotCompleted()
    {
        Action<string> prior;
        List<string> log = Logged(out prior);
        try
        {
            Host host = Play.Start("Tutorial");
            host.Wait(4);
            var status = Play.Find<StatusController>();
            host.Tap(status.HudPauseButtonRect.center.x, status.HudPauseButtonRect.center.y);
            // The pause button stops time by setting timeScale to 0.
            Assert.Equal(0, Time.timeScale);
            Rect home = status.ComputeHUDMiddlePauseControlButtonRect();
            host.Tap(home.center.x, home.center.y);
            Assert.Equal("MainMenu", Application.loadedLevelName);
            Assert.Contains("GA: Tutorial:Not Completed", log);
            Assert.False(GeneralSettings.GetInstance().IsTutorialCompleted);
        }
        finally { Engine.Log = prior; }
    }

    [Fact]
    public void TheTutorialsTankHasTheTutorialsHealthFortyMetresAway()
    {
        Host host = Play.Start("Tutorial");
        host.Wait(0.1f);
        var tutorial = Play.Find<TutorialController>();
        tutorial.SpawnTrainingTank();
        // Distance from the origin is 40 to one decimal place.
        Assert.Equal(40, tutorial.currentTank.transform.position.magnitude, 1);
        Assert.Equal(900, tutorial.currentTank.GetComponent<TankBehaviour>().health);
    }

    [Fact]
    public void TheTutorialsCompletionAndTheEndlessHighScoreAreKeptApart()
    {
        Play.Start("MainMenu");
        GeneralSettings settings = GeneralSettings.GetInstance();
        // Setting the high score leaves the completion flag false, and setting the flag leaves
        // 4500 unchanged.
        settings.EndlessHighscore = 1;
        Assert.False(settings.IsTutorialCompleted);
        settings.EndlessHighscore = 4500;
        settings.IsTutorialCompleted = true;
        Assert.Equal(4500, settings.EndlessHighscore);
    }
}
