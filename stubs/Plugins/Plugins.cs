// Stand-ins for the phone plug-ins: GameAnalytics (GA, GA_Design), RevMob ads and DisplayMetricsAndroid. No network, no device.
using System.Collections.Generic;
using UnityEngine;

// GameAnalytics' component: keeps its settings; activating it logs a line.
public class GA : MonoBehaviour
{
    public string PublicKey;
    public string PrivateKey;
    public string Build;
    public bool IncludeSystemSpecs;
    public bool ArchiveData;

    public void Activate()
    {
        Debug.Log("GA: activated, build " + Build);
    }
}

// GameAnalytics' design events: each is logged.
public static class GA_Design
{
    public static void NewEvent(string eventName)
    {
        Debug.Log("GA: " + eventName);
    }

    public static void NewEvent(string eventName, float eventValue)
    {
        Debug.Log("GA: " + eventName + " " + eventValue);
    }
}

// RevMob: no ad network is reachable, so no ad is ever shown; the listener object hears that it failed.
public class RevMob
{
    readonly string listener;

    RevMob(string listener)
    {
        this.listener = listener;
    }

    public static RevMob Start(Dictionary<string, string> appIds)
    {
        return new RevMob(null);
    }

    public static RevMob Start(Dictionary<string, string> appIds, string gameObjectName)
    {
        return new RevMob(gameObjectName);
    }

    public void ShowFullscreen()
    {
        Debug.Log("RevMob: no ad was shown");
        GameObject target = listener == null ? null : GameObject.Find(listener);
        if (target != null) target.SendMessage("AdDidFail", "Fullscreen");
    }
}

// The device's display: pixels from the screen, dots per inch set by the host.
public static class DisplayMetricsAndroid
{
    public static int WidthPixels { get { return Screen.width; } }
    public static int HeightPixels { get { return Screen.height; } }
    public static float XDPI { get; set; } = 160;
    public static float YDPI { get; set; } = 160;
}
