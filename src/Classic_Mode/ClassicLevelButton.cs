/*
 * Lays out, draws and handles taps for a grid of level-select buttons, each showing its level
 * number with a row of star icons beneath it. The static layout and texture fields are shared by
 * every button and must be set before any button is constructed, because the constructor computes
 * screen rects from them. The constructor also registers each button in a static list. OnGUIDraw
 * and OnUpdate walk that list, drawing every button and checking taps until one button loads a
 * level.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


[Serializable]
public class ClassicLevelButton
{
    [NonSerialized] public static Texture defaultTexture;
    [NonSerialized] public static Texture pressedTexture;
    [NonSerialized] public static GUISkin defaultSkin;
    [NonSerialized] public static GUISkin pressedSkin;
    [NonSerialized] public static float buttonSize;
    [NonSerialized] public static float leftMargin;
    [NonSerialized] public static float topMargin;
    [NonSerialized] public static float padding;
    [NonSerialized] public static int rowItems;
    [NonSerialized] public static Texture starNotAchievedTexture;
    [NonSerialized] public static Texture starAchievedTexture;
    [NonSerialized] public static float starSize;
    [NonSerialized] public static float starLeftMargin;
    [NonSerialized] public static float starTopMargin;
    [NonSerialized] public static float starPadding;
    [NonSerialized]
    static List<ClassicLevelButton> buttons = new List<ClassicLevelButton>();

    GeneralSettings settings;
    bool enabled;
    Rect rect;
    bool isHover;
    GUISkin skin;
    int level;
    Rect[] starRects;
    int starsAchieved;

    public ClassicLevelButton(int lvl)
    {
        this.settings = GeneralSettings.GetInstance();
        this.level = lvl;
        // Levels above the highest level reached stay locked: they are drawn faded and ignore
        // touches.
        this.enabled = this.level <= this.settings.MaxLevelReached;
        int starNumber = this.settings.maxStarNumber;
        this.starRects = new Rect[starNumber];
        // The button rect must be computed first, because each star rect is placed relative to it.
        this.ComputeRect();
        for (int i = 0; i < starNumber; ++i)
        {
            this.starRects[i] = this.ComputeStarRect(i);
        }
        this.starsAchieved = this.settings.GetLevelStars(this.level);
        buttons.Add(this);
    }

    public static void OnGUIDraw()
    {
        foreach (ClassicLevelButton button in buttons)
        {
            button.Draw();
        }
    }

    public static void OnUpdate()
    {
        foreach (ClassicLevelButton button in buttons)
        {
            if (button.Update())
            {
                // After a button starts loading its level, no later button is checked.
                break;
            }
        }
    }

    void ComputeRect()
    {
        float size = buttonSize * Screen.height;
        float left = leftMargin * Screen.width;
        float top = topMargin * Screen.height;
        float padx = padding * Screen.width;
        // Levels are 1-based. With rowItems 5, level 7 gives posRow 1 and posCol 1, which is the
        // second button of the second row. The gap is scaled by screen width on both axes.
        int posRow = (this.level - 1) % rowItems;
        int posCol = (this.level - 1) / rowItems;
        float posx = left + posRow * size + posRow * padx;
        float posy = top + posCol * size + posCol * padx;
        this.rect = new Rect(posx, posy, size, size);
    }

    Rect ComputeStarRect(int rowStar)
    {
        float size = starSize * Screen.height;
        float left = starLeftMargin * Screen.width;
        float top = starTopMargin * Screen.height;
        // starPadding is added as raw pixels, while the other star values are scaled by the screen
        // size. The stars sit starTopMargin below the button's bottom edge.
        float posx = this.rect.x + left + rowStar * starPadding;
        float posy = this.rect.y + this.rect.height + top;
        return new Rect(posx, posy, size, size);
    }

    public virtual bool Update()
    {
        if (this.enabled)
        {
            // Hover is only tracked for enabled buttons, so locked buttons always draw with the
            // default texture and skin.
            this.isHover = MainMenuController.isTouchIn(this.rect);
            if (MainMenuController.isUpTouchIn(this.rect) && this.enabled)
            {
                Application.LoadLevel("ClassicModeLevel" + this.level);
                return true;
            }
        }
        return false;
    }

    public virtual void Draw()
    {
        float originalAlpha = GUI.color.a;
        GUISkin originalSkin = GUI.skin;
        // Locked buttons are capped at 0.15 alpha, so they stay only faintly visible, and they
        // never exceed the current GUI alpha.
        float alpha = !this.enabled ? Mathf.Min(0.15f, originalAlpha) : originalAlpha;
        Color tempColor = GUI.color;
        tempColor.a = alpha;
        GUI.color = tempColor;
        GUI.skin = !this.isHover ? defaultSkin : pressedSkin;
        Texture t = !this.isHover ? defaultTexture : pressedTexture;
        GUI.DrawTexture(this.rect, t);
        GUI.Label(this.rect, "" + this.level);
        for (int i = 0; i < this.starRects.Length; i++)
        {
            // The first starsAchieved stars are drawn filled and the rest are drawn empty.
            GUI.DrawTexture(this.starRects[i], i < this.starsAchieved ? starAchievedTexture : starNotAchievedTexture);
        }
        // The skin and alpha are restored so later GUI calls in the same pass are unaffected.
        GUI.skin = originalSkin;
        tempColor.a = originalAlpha;
        GUI.color = tempColor;
    }
}
