/*
 * Starts the main menu, taps the Tutorial label and checks that the tutorial loads, shows its
 * continue prompt and logs no errors.
 */
using UnityEngine;
using Xunit;

public class HostTests
{
    [Fact]
    public void TappingTheTutorialLabelLoadsTheTutorial()
    {
        Host host = Play.Start("MainMenu");
        host.Wait(1);
        host.TapLabel("Tutorial");
        Assert.Equal("Tutorial", Application.loadedLevelName);
        host.Wait(3);
        Assert.Contains("label \"Tap here to continue\"", host.Show());
        Assert.Empty(Engine.Errors);
    }
}
