// The host: plays the part of Unity's player. It builds a scene, runs frames at 30 a second and feeds touches and keys.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

public class Host
{
    /// <summary>
    /// Holds the touches currently down, keyed by finger id. The sorted keys hand the engine its
    /// touches in id order, and each touch stays here between frames until its Ended frame has run.
    /// </summary>
    readonly SortedDictionary<int, Touch> fingers = new SortedDictionary<int, Touch>();
    /// <summary>
    /// Holds the keys pressed since the last frame. Frame clears the list after it runs, so each
    /// key is seen by exactly one frame.
    /// </summary>
    readonly List<KeyCode> keys = new List<KeyCode>();
    /// <summary>
    /// The engine's quit hook sets this. Once it is true, Wait stops stepping frames and Main stops
    /// reading commands.
    /// </summary>
    public bool HasQuit;

    /// <summary>
    /// Installs Scenes.Build as the engine's scene builder and a quit hook that sets HasQuit, then
    /// loads the named first scene.
    /// </summary>
    public Host(string scene)
    {
        Engine.SceneBuilder = Scenes.Build;
        Engine.Quit = () => { HasQuit = true; Debug.Log("quit"); };
        Engine.LoadScene(scene);
    }

    public void Frame()
    {
        // Copies the input into arrays before the frame, so the changes made below reach the
        // engine only at the next call.
        Engine.SetInput(new List<Touch>(fingers.Values).ToArray(), keys.ToArray());
        Engine.Frame();
        // Each phase lasts one frame. After the frame, Ended touches are dropped and every other
        // touch becomes Stationary with zero delta, so "down" followed by "wait 1" gives one Began
        // frame and then 29 Stationary ones.
        keys.Clear();
        // Loops over a copy, because the body removes and replaces dictionary entries.
        foreach (Touch t in new List<Touch>(fingers.Values))
            if (t.phase == TouchPhase.Ended) fingers.Remove(t.fingerId);
            else fingers[t.fingerId] = new Touch(t.fingerId, t.position, Vector2.zero, TouchPhase.Stationary);
    }

    public void Wait(float seconds)
    {
        // Rounds to whole frames at 30 a second: 0.5 s gives 15 frames, 0.01 s gives none, and a
        // negative time runs nothing.
        for (int i = Mathf.RoundToInt(seconds * 30); i > 0 && !HasQuit; i--) Frame();
    }

    // Positions are given from the top-left of the screen, as the printed rects are.
    static Vector2 At(float x, float y) { return new Vector2(x, Screen.height - y); }

    public void Down(int finger, float x, float y)
    {
        // Replaces any touch this finger already holds and runs one frame with it in the Began
        // phase.
        fingers[finger] = new Touch(finger, At(x, y), Vector2.zero, TouchPhase.Began);
        Frame();
    }

    public void Move(int finger, float x, float y)
    {
        Vector2 p = At(x, y);
        // The delta is the distance from the finger's last position. A finger that is not down
        // throws KeyNotFoundException, which Main reports as a bad command.
        fingers[finger] = new Touch(finger, p, p - fingers[finger].position, TouchPhase.Moved);
        Frame();
    }

    public void Up(int finger)
    {
        Touch t = fingers[finger];
        // The touch keeps its last position for its one Ended frame, and Frame then removes it.
        fingers[finger] = new Touch(finger, t.position, Vector2.zero, TouchPhase.Ended);
        Frame();
    }

    public void Tap(float x, float y)
    {
        // Presses and releases finger 9 at one point over two frames, replacing any finger 9 that
        // is already down.
        Down(9, x, y);
        Up(9);
    }

    public void Key(KeyCode key)
    {
        keys.Add(key);
        Frame();
    }

    // What the screen shows: the frame's GUI calls, then the active 3-D objects in the camera's view.
    public string Show()
    {
        var text = new StringBuilder();
        // Writes one line for each GUI call of the last frame, with rects rounded to whole pixels
        // and alpha to two decimals. Labels add their skin's font name when one is set.
        foreach (GuiCall call in Engine.GuiCalls)
            text.AppendLine(string.Format(CultureInfo.InvariantCulture, "{0} \"{1}\" at ({2:0},{3:0} {4:0}x{5:0}) alpha {6:0.##}{7}",
                call.Kind, call.Text, call.Rect.x, call.Rect.y, call.Rect.width, call.Rect.height, call.Alpha,
                call.Kind == "label" && call.Skin.label.font != null ? " font " + call.Skin.label.font.name : ""));
        Camera camera = Camera.main;
        // Without a main camera, only the GUI lines are printed.
        if (camera != null)
            foreach (GameObject go in Engine.SceneObjects())
            {
                if (!go.activeInHierarchy || go.renderer == null || !go.renderer.enabled) continue;
                Vector3 p = camera.WorldToScreenPoint(go.transform.position);
                // Keeps only points in front of the camera and inside the screen. It flips y to
                // the top-left origin, so on a 480-pixel-high screen a point at y 100 prints as
                // 380.
                if (p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height)
                    text.AppendLine(string.Format(CultureInfo.InvariantCulture, "object {0} at ({1:0},{2:0}) {3:0.#} m", go.name, p.x, Screen.height - p.y, p.z));
            }
        return text.ToString();
    }

    public bool Run(string line)
    {
        int hash = line.IndexOf('#');
        // Drops everything after a # and splits on whitespace. A blank or comment-only line does
        // nothing and counts as a known command.
        string[] w = (hash < 0 ? line : line.Substring(0, hash)).Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
        if (w.Length == 0) return true;
        // Parses arguments with the invariant culture, so decimals always use a dot. Finger
        // numbers are parsed as floats and then truncated.
        Func<int, float> f = i => float.Parse(w[i], CultureInfo.InvariantCulture);
        switch (w[0])
        {
            case "wait": Wait(f(1)); break;
            case "tap": Tap(f(1), f(2)); break;
            case "down": Down((int)f(1), f(2), f(3)); break;
            case "move": Move((int)f(1), f(2), f(3)); break;
            case "up": Up((int)f(1)); break;
            // Key names must match a KeyCode member, and an unknown name throws ArgumentException.
            case "key": Key((KeyCode)Enum.Parse(typeof(KeyCode), w[1])); break;
            case "background": Engine.Background(f(1)); Frame(); break;
            case "show": Console.Write(Show()); break;
            // An unrecognised command word returns false, so Main can report it.
            default: return false;
        }
        return true;
    }
}

public static class Program
{
    public static int Main(string[] args)
    {
        // Takes --screen WIDTHxHEIGHT, --dpi VALUE for both axes, and any other word as the first
        // scene. For example, "--screen 800x480" sets an 800 by 480 screen.
        string scene = "Intro";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--screen")
            {
                string[] size = args[++i].Split('x');
                Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
            }
            else if (args[i] == "--dpi") DisplayMetricsAndroid.XDPI = DisplayMetricsAndroid.YDPI = float.Parse(args[++i], CultureInfo.InvariantCulture);
            else scene = args[i];
        }
        // Keeps preferences in a file in the working directory.
        PlayerPrefs.path = "PlayerPrefs.txt";
        Engine.Loaded = name => Console.WriteLine("scene " + name);
        var host = new Host(scene);
        string line;
        while (!host.HasQuit && (line = Console.ReadLine()) != null)
        {
            // Format, index, argument and missing-finger errors print "bad command" and reading
            // goes on. Any other exception ends the program.
            try
            {
                if (!host.Run(line)) Console.WriteLine("unknown command: " + line);
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException || e is KeyNotFoundException)
            {
                Console.WriteLine("bad command: " + line);
            }
        }
        return 0;
    }
}
