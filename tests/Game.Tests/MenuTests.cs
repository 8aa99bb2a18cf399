/*
 * Tests the intro, main menu, level and settings sheets, saved settings, translations, fonts and
 * the social layer by running scenes through a Host and reading back what was drawn, logged and
 * saved. Helpers such as Menu and NewRun reset static state by reflection so each test starts from
 * known settings and an emptied level-button list. Logs swaps the engine's log sink for a list and
 * restores it, and Value finds a setting's displayed value by position beside its name label. All
 * of this shares static engine state, so each test rebuilds what it needs first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

public class MenuTests
{
    /// <summary>
    /// Reflection flags for the private static fields and caches that these tests reset between
    /// runs.
    /// </summary>
    const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;

    // The menu on a new run, after the given settings were saved (level buttons read them when the menu is built).
    static Host Menu(Action<GeneralSettings> saved = null)
    {
        // Play.Start gives a new PlayerPrefs file, so the callback below writes into otherwise
        // empty settings.
        Host host = Play.Start("Intro");
        if (saved != null) saved(GeneralSettings.GetInstance());
        // Clearing the settings instance here makes the menu read the values just written back
        // from the file, as a fresh launch would.
        NewRun(0);
        ((IList)typeof(ClassicLevelButton).GetField("buttons", Static).GetValue(null)).Clear();
        // The level buttons live in a static list that outlives scenes, so it is emptied first and
        // the menu fills it anew.
        Engine.LoadScene("MainMenu");
        host.Wait(1);
        return host;
    }

    // A new start of the game: settings read afresh from the file, the clock at the given time.
    static void NewRun(float time)
    {
        typeof(GeneralSettings).GetField("instance", Static).SetValue(null, null);
        // Assigning the path to itself runs its setter again on the same file, unlike Play.Start,
        // which picks a new file.
        PlayerPrefs.path = PlayerPrefs.path;
        // Time.time and the engine's fixedTime are both set so the two clocks agree at the start
        // of the run.
        typeof(Time).GetProperty("time").SetValue(null, time);
        typeof(Engine).GetField("fixedTime", Static).SetValue(null, time);
    }

    /// <summary>
    /// Runs the action with every log line sent to a list; the finally puts the old sink back even
    /// if the action throws.
    /// </summary>
    static List<string> Logs(Action action)
    {
        var lines = new List<string>();
        Action<string> log = Engine.Log;
        Engine.Log = lines.Add;
        try { action(); } finally { Engine.Log = log; }
        return lines;
    }

    static bool Drawn(string text) { return Engine.GuiCalls.Exists(c => c.Text == text); }

    /// <summary>
    /// The setting names in the order the settings sheet draws them; the tests below compare values
    /// in this same order.
    /// </summary>
    static readonly string[] Keys = { "Blood :", "Audio Effects :", "Music :", "Left-handed mode :", "Beginner mode :" };

    // The value shown beside a setting's name.
    static GuiCall Value(string key)
    {
        Rect r = Play.Label(key).Rect;
        // The first label on the same row (equal y) that starts at or right of the name's right
        // edge, so the lookup depends on draw order.
        return Engine.GuiCalls.Find(c => c.Kind == "label" && c.Rect.y == r.y && c.Rect.x >= r.xMax);
    }

    static void Tap(Host host, GuiCall call) { host.Tap(call.Rect.center.x, call.Rect.center.y); }

    static void TapBack(Host host) { Tap(host, Engine.GuiCalls.Find(c => c.Text == "backButtonTexture")); }

    /// <summary>
    /// With MaxLevelReached 3, levels 1 to 3 open and 4 stays locked, as the level-sheet test
    /// asserts.
    /// </summary>
    static void Done(GeneralSettings s) { s.IsTutorialDone = true; s.MaxLevelReached = 3; }

    [Fact]
    public void IntroFadesEachImageInTurnThenShowsLoadingAndTheMenu()
    {
        Host host = Play.Start("Intro");
        var shown = new List<string>();
        bool faded = false;
        // Runs at most 300 frames, stopping as soon as the Intro scene is left.
        for (int frame = 0; frame < 300 && Application.loadedLevelName == "Intro"; frame++)
        {
            host.Frame();
            foreach (GuiCall c in Engine.GuiCalls)
            {
                // Records each text the first time it is drawn with any opacity, so the list gives
                // the order of appearance.
                if (!shown.Contains(c.Text) && c.Alpha > 0) shown.Add(c.Text);
                // An alpha strictly between 0.2 and 0.8 shows the game logo was seen part way
                // through a fade rather than cut in.
                faded |= c.Text == "logo-game" && c.Alpha > 0.2f && c.Alpha < 0.8f;
            }
        }
        Assert.Equal(new[] { "logo-studio", "logo-game", "Loading..." }, shown);
        Assert.True(faded && Application.loadedLevelName == "MainMenu");
    }

    [Fact]
    public void IntroTouchFadesOutEarlyAndEscapeSkipsToTheMenu()
    {
        Host host = Play.Start("Intro");
        host.Wait(2.5f);
        host.Tap(400, 300);
        host.Wait(0.5f);
        // Half a second after the tap the first drawn item is at mid opacity, showing the touch
        // started an early fade-out.
        Assert.InRange(Engine.GuiCalls[0].Alpha, 0.3f, 0.7f);
        host.Wait(0.7f);
        Assert.Equal("MainMenu", Application.loadedLevelName);
        // Escape on a new intro loads the menu with no wait at all.
        Play.Start("Intro").Key(KeyCode.Escape);
        Assert.Equal("MainMenu", Application.loadedLevelName);
    }

    [Fact]
    public void MainMenuFadesInLocksModesUntilTheTutorialAndOpensSettings()
    {
        Host host = null;
        // Exactly these two lines are logged during start-up and the first frame.
        List<string> logs = Logs(() => { host = Play.Start("MainMenu"); host.Frame(); });
        Assert.Equal(new[] { "GA: activated, build 1.1", "Auth ok" }, logs);
        GA ga = Play.Find<GA>();
        GeneralSettings s = GeneralSettings.GetInstance();
        // On a fresh PlayerPrefs file this is the first launch, so TotalLaunches is 1.
        Assert.Equal(new object[] { s.GameAnalyticsGameKey, s.GameAnalyticsSecretKey, "1.1", 1 }, new object[] { ga.PublicKey, ga.PrivateKey, ga.Build, s.TotalLaunches });
        Assert.True(Play.Label("Tutorial").Alpha < 0.1f);
        float web = Engine.GuiCalls.Find(c => c.Text == "webTitleImage").Rect.x;
        host.Wait(1);
        Assert.True(Engine.GuiCalls.Find(c => c.Text == "webTitleImage").Rect.x < web && Drawn("titleImage"));
        // Classic and Endless are drawn at 0.4 while the tutorial is not done; tapping them below
        // neither loads a scene nor opens the level sheet.
        Assert.Equal(new[] { 0.4f, 0.4f, 1f, 1f }, new[] { "Classic Mode", "Endless Mode", "Tutorial", "Settings & Info" }.Select(t => Play.Label(t).Alpha));
        host.TapLabel("Endless Mode");
        host.TapLabel("Classic Mode");
        host.Wait(1);
        Assert.True(Application.loadedLevelName == "MainMenu" && !Drawn("1"));
        host.TapLabel("Settings & Info");
        host.Wait(1);
        Assert.True(Drawn("Blood :"));
        host.Key(KeyCode.Escape);
        Assert.True(host.HasQuit);
    }

    [Fact]
    public void TheTutorialDoneOpensEndlessMode()
    {
        Menu(Done).TapLabel("Endless Mode");
        Assert.Equal("EndlessMode", Application.loadedLevelName);
    }

    [Fact]
    public void AnAdIsAskedForOnceFromTheSecondLaunchWithinTwoMinutes()
    {
        const string ad = "RevMob: no ad was shown";
        // A time of 0 or more starts a new run at that clock before loading the menu; a negative
        // time reloads the menu in the same run.
        Func<float, List<string>> launch = time => Logs(() => { if (time >= 0) NewRun(time); Engine.LoadScene("MainMenu"); Engine.Frame(); });
        Play.Start("Intro");
        // Launch 1: no ad; launch 2 at time 0: ad; a reload in the same run: no second ad; a new
        // run at 121 seconds: no ad, being past two minutes.
        Assert.DoesNotContain(ad, launch(0));
        Assert.Contains(ad, launch(0));
        Assert.DoesNotContain(ad, launch(-1));
        Assert.DoesNotContain(ad, launch(121));
        // Four menu loads, including the one without a new run, give four launches.
        Assert.Equal(4, GeneralSettings.GetInstance().TotalLaunches);
    }

    [Fact]
    public void LevelSheetShowsTwelveLevelsInRowsOfFourAndOpensOnlyThoseReached()
    {
        Host host = Menu(Done);
        host.TapLabel("Classic Mode");
        host.Wait(0.25f);
        // A quarter second after opening, the sheet is mid fade-in.
        Assert.InRange(Play.Label("1").Alpha, 0.3f, 0.7f);
        host.Wait(1);
        GuiCall one = Play.Label("1"), four = Play.Label("4"), five = Play.Label("5"), twelve = Play.Label("12");
        // 4 shares row 1, 5 starts a row under 1 and 12 is in 4's column, so twelve levels sit in
        // three rows of four.
        Assert.True(four.Rect.y == one.Rect.y && five.Rect.x == one.Rect.x && five.Rect.y > one.Rect.y && twelve.Rect.x == four.Rect.x);
        Assert.Equal(new[] { 1f, 0.15f }, new[] { Play.Label("3").Alpha, four.Alpha });
        // Tapping locked level 4 loads nothing; the back button then returns to the fully opaque
        // menu.
        host.TapLabel("4");
        TapBack(host);
        host.Wait(1);
        Assert.True(!Drawn("1") && Play.Label("Classic Mode").Alpha == 1);
        host.TapLabel("Classic Mode");
        host.Wait(1);
        host.TapLabel("3");
        Assert.Equal("ClassicModeLevel3", Application.loadedLevelName);
    }

    // Waits on the stars' drawing under the level buttons.
    [Fact]
    public void SettingsSheetFlipsAndSavesEachSettingAndLeadsToTheCredits()
    {
        Host host = Menu();
        host.TapLabel("Settings & Info");
        host.Wait(1);
        // Every drawn rect ends within the screen height; the text labels a failing rect.
        Assert.All(Engine.GuiCalls, c => Assert.True(c.Rect.yMax <= Screen.height, c.Text));
        // One tap on each value flips it once, so each result is the opposite of the default.
        foreach (string key in Keys) Tap(host, Value(key));
        Assert.Equal(new[] { "Green", "Off", "Off", "On", "On" }, Keys.Select(k => Value(k).Text));
        Assert.Equal(new[] { 0, 0, 0, 1, 1 }, new[] { "redBlood", "audio", "music", "leftHanded", "beginnerMode" }.Select(PlayerPrefs.GetInt));
        MainMenuController menu = Play.Find<MainMenuController>();
        Assert.True(menu.audio.mute && menu.shellSound.mute);
        Rect slider = Engine.GuiCalls.Find(c => c.Kind == "slider").Rect;
        // Dragging to three quarters of the slider's width sets 1.25.
        host.Down(1, slider.x + slider.width * 0.75f, slider.center.y);
        host.Up(1);
        Assert.Equal("1.25", Engine.GuiCalls.Find(c => c.Kind == "slider").Text);
        host.TapLabel("Credits");
        Assert.Equal("Credits", Application.loadedLevelName);
        // The pad sensitivity has reached PlayerPrefs by the time the Credits scene has loaded.
        Assert.Equal(1.25f, PlayerPrefs.GetFloat("padSensitivity"), 2);
        // After eleven seconds the menu is back, since the next tap finds the Settings & Info
        // label.
        host.Wait(11);
        host.TapLabel("Settings & Info");
        host.Wait(1);
        TapBack(host);
        host.Wait(1);
        Assert.True(!Drawn("Blood :") && Drawn("Tutorial"));
    }

    [Fact]
    public void QuittingSavesThePadSensitivityThatTheSettingsSheetKeepsUntilItIsDestroyed()
    {
        Host host = Menu();
        host.TapLabel("Settings & Info");
        host.Wait(1);
        Rect slider = Engine.GuiCalls.Find(c => c.Kind == "slider").Rect;
        // The text commands do what Down and Up do in the test above.
        host.Run(string.Format("down 1 {0} {1}", slider.x + slider.width * 0.75f, slider.center.y));
        host.Run("up 1");
        TapBack(host);
        host.Run("key Escape");
        Assert.True(host.HasQuit);
        // A new run reads the settings from the file, so 1.25 must have been written before
        // quitting.
        NewRun(0);
        Assert.Equal(1.25f, GeneralSettings.GetInstance().PadSensitivity, 2);
    }

    [Fact]
    public void SettingsLevelsAndStatisticsAreThereOnTheNextRun()
    {
        Host host = Menu(s => { s.IsRedBloodEnabled = s.IsAudioEnabled = s.IsMusicEnabled = false; s.IsLeftHandedEnabled = true; s.PadSensitivity = 0.7f;
            Done(s); s.SetLevelStars(2, 3); s.EndlessHighscore = 500; s.StatsSoldiersKilled = 40; s.IsTutorialCompleted = true; });
        host.TapLabel("Settings & Info");
        host.Wait(1);
        // Beginner mode was not set, so it shows its default Off at the default DPI.
        Assert.Equal(new[] { "Green", "Off", "Off", "On", "Off" }, Keys.Select(k => Value(k).Text));
        Assert.Equal("0.7", Engine.GuiCalls.Find(c => c.Kind == "slider").Text);
        GeneralSettings g = GeneralSettings.GetInstance();
        Assert.Equal(new[] { 3, 3, 500, 40 }, new[] { g.MaxLevelReached, g.GetLevelStars(2), g.EndlessHighscore, g.StatsSoldiersKilled });
    }

    [Fact]
    public void DefaultsWhereNothingWasSavedWithBeginnerModeForATabletOnly()
    {
        try
        {
            foreach (float dpi in new[] { 160f, 100f })
            {
                // 160 DPI gives beginner mode Off and 100 DPI gives On; the finally restores 160
                // for the other tests.
                DisplayMetricsAndroid.XDPI = DisplayMetricsAndroid.YDPI = dpi;
                Host host = Menu();
                host.TapLabel("Settings & Info");
                host.Wait(1);
                Assert.Equal(new[] { "Normal", "On", "On", "Off", dpi == 100 ? "On" : "Off" }, Keys.Select(k => Value(k).Text));
                Assert.Equal("1", Engine.GuiCalls.Find(c => c.Kind == "slider").Text);
            }
        }
        finally { DisplayMetricsAndroid.XDPI = DisplayMetricsAndroid.YDPI = 160; }
    }

    static void Language(string lang)
    {
        // Clearing the cached strings and resetting the flag makes the next lookup load the new
        // language.
        Environment.SetEnvironmentVariable("LANG", lang);
        ((IDictionary)typeof(L18n).GetField("strings", Static).GetValue(null)).Clear();
        typeof(L18n).GetField("isStringsInitialized", Static).SetValue(null, false);
    }

    [Fact]
    public void TextsComeInThePlayersLanguageOrElseInEnglish()
    {
        string lang = Environment.GetEnvironmentVariable("LANG");
        try
        {
            Language("es_ES.UTF-8");
            Host host = Menu();
            Assert.True(Drawn("Modo clásico"));
            host.TapLabel("Ajustes e información");
            host.Wait(1);
            Assert.True(Drawn("Sangre :") && Value("Música :").Text == "Sí");
            Play.Start("Tutorial").Wait(3);
            Assert.True(Drawn("Toca aquí para continuar"));
            Play.Start("ClassicModeLevel1").Wait(0.5f);
            Assert.True(Drawn("Nivel 1"));
            Language("fr_FR.UTF-8");
            Play.Start("MainMenu").Wait(1);
            // For French the menu shows English.
            Assert.True(Drawn("Classic Mode"));
        }
        finally { Language(lang); }
    }

    [Fact]
    public void FontsFollowTheScreensPixelCountInFourBands()
    {
        // Pixel counts 153600, 384000, 786432 and 3145728 fall in the bands Low, MidLow, Med and
        // High in turn.
        foreach (var (w, h, band, little, big) in new[] { (480, 320, "Low", 16, 24), (800, 480, "MidLow", 18, 34), (1024, 768, "Med", 20, 44), (2048, 1536, "High", 42, 72) })
        {
            Play.Start("MainMenu", w, h).Frame();
            FontManager f = Play.Find<FontManager>();
            // The big font is read from the Tutorial label's skin, the little font and both sizes
            // from the FontManager.
            Assert.Equal("big" + band + "Font little" + band + "Font " + little + " " + big, Play.Label("Tutorial").Skin.label.font.name + " " + f.littleFont.name + " " + f.littleFontSize + " " + f.bigFontSize);
        }
    }

    [Fact]
    public void SocialGameReportsItsAchievementAndSharesTheSettingsKeys()
    {
        Play.Start("Intro");
        SocialGame social = SocialGame.GetInstance();
        List<string> logs = Logs(() => social.ProcessAuthentication(true));
        Assert.Equal("Authenticated, checking achievements", logs[0]);
        // Only the first and third lines are checked; the line between them is not.
        Assert.Equal("Successfully reported achievement progress", logs[2]);
        Social.LoadAchievements(all => Assert.Contains(all, a => a.id == "Achievement01" && a.completed));
        Assert.Equal(new[] { "Failed to authenticate" }, Logs(() => social.ProcessAuthentication(false)));
        social.IsRedBloodEnabled = false;
        // Setting these on the social object is checked through GeneralSettings below, so the two
        // share the stored values.
        social.EndlessHighscore = social.EndlessHighSurvivalTime = social.TotalTimePlayed = social.MaxLevelReached = 5;
        GeneralSettings s = GeneralSettings.GetInstance();
        Assert.Equal(new[] { 0, 5, 5, 5, 5 }, new[] { s.IsRedBloodEnabled ? 1 : 0, s.EndlessHighscore, s.EndlessHighSurvivalTime, s.TotalTimePlayed, s.MaxLevelReached });
    }

    [Theory]
    [InlineData("es_ES.UTF-8", "Logros")]
    [InlineData("fr_FR.UTF-8", "Achievements")]
    public void L18nTranslatesFromTheLanguagesTextOrKeepsTheEnglishKey(string lang, string expected)
    {
        string before = Environment.GetEnvironmentVariable("LANG");
        try
        {
            Language(lang);
            Play.Start("ClassicModeLevel1");
            // Spanish has a translation for the key; for French the English key itself comes back.
            Assert.Equal(expected, Play.Find<L18n>().Get("Achievements"));
        }
        finally { Language(before); }
    }
}
