using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Starts a scene with the host's scene code, from fresh settings, its own PlayerPrefs file and a set random seed.
public static class Play
{
    /// <summary>
    /// Each start gets its own PlayerPrefs file (a new GUID in the temp folder), no settings
    /// instance and seed 7, so runs repeat and share nothing.
    /// </summary>
    public static Host Start(string scene, int width = 960, int height = 640)
    {
        Screen.SetResolution(width, height, true);
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".txt");
        typeof(GeneralSettings).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        UnityEngine.Random.seed = 7;
        Time.timeScale = 1;
        // Cleared so assertions on Engine.Errors only see this run's errors.
        Engine.Errors.Clear();
        return new Host(scene);
    }

    public static T Find<T>() where T : UnityEngine.Object
    {
        return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
    }

    public static GuiCall Label(string text)
    {
        return Engine.GuiCalls.Find(c => c.Kind == "label" && c.Text == text);
    }

    // Taps the middle of the rect that a label was drawn in.
    public static void TapLabel(this Host host, string text)
    {
        Rect r = Label(text).Rect;
        host.Tap(r.x + r.width / 2, r.y + r.height / 2);
    }
}
