/*
 * Draws on-screen arrows pointing at a spot. Constructing an arrow registers it and starts its
 * fade-in, and Hide starts its fade-out. The static OnGUIDraw, run during OnGUI, draws each arrow
 * and drops those fully faded out. The static size, texture and lapses are shared by all arrows.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class Arrow {
    [System.NonSerialized] public static float fadeInLapse;
    [System.NonSerialized] public static float fadeOutLapse;
    [System.NonSerialized] public static float size;
    [System.NonSerialized] public static Texture texture;
    [System.NonSerialized] static List<Arrow> arrows = new List<Arrow>();

    private Vector2 point;
    private float distance;
    private float angle;
    private float timestamp;
    private bool isOnFadeOut;

    /* x and y: fractions of the screen from its bottom-left; distance: a fraction of the screen;
       angle: degrees, 0 to the right, counter-clockwise */
    public Arrow(float x, float y, float distance, float angle) {
        point = new Vector2(x, y);
        this.distance = distance;
        this.angle = angle;
        timestamp = Time.time;
        arrows.Add(this);
    }

    public virtual void Hide() {
        if (!isOnFadeOut) {
            isOnFadeOut = true;
            timestamp = Time.time;
        }
    }

    public virtual float alpha {
        get {
            if (isOnFadeOut)
                return fadeOutLapse <= 0 ? 0 : 1 - Mathf.Clamp01((Time.time - timestamp) / fadeOutLapse);
            return fadeInLapse <= 0 ? 1 : Mathf.Clamp01((Time.time - timestamp) / fadeInLapse);
        }
    }

    public static void OnGUIDraw() {
        // A copy is iterated because arrows are removed inside the loop.
        foreach (Arrow arrow in arrows.ToArray()) {
            if (arrow.isOnFadeOut && arrow.alpha <= 0)
                arrows.Remove(arrow);
            else
                arrow.Draw();
        }
    }

    public virtual void Draw() {
        float side = size * Screen.height;
        // GUI y grows downward, so the sine is negated and point.y is flipped below.
        Vector2 direction = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), -Mathf.Sin(angle * Mathf.Deg2Rad));
        Vector2 target = new Vector2(point.x * Screen.width, (1 - point.y) * Screen.height);
        // The arrow sits distance screen heights back from its target. For example, an angle of 0,
        // point (0.5, 0.5) and distance 0.1 on an 800x600 screen give target (400, 300) and center
        // (340, 300).
        Vector2 center = target - direction * (distance * Screen.height);

        Matrix4x4 tmp = GUI.matrix;
        Color tmpColor = GUI.color;
        GUI.color = new Color(tmpColor.r, tmpColor.g, tmpColor.b, alpha);
        GUIUtility.RotateAroundPivot(-angle, center);
        GUI.DrawTexture(new Rect(center.x - side / 2, center.y - side / 2, side, side), texture);
        // The matrix and colour are restored so later GUI draws are neither rotated nor faded.
        GUI.matrix = tmp;
        GUI.color = tmpColor;
    }
}
