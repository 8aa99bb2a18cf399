/*
 * Runs a level that announces its number and objective on Init, then checks every frame for the
 * win condition and passes nextLevel and level to player.Win.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class DeathmatchLevelController : LevelController
{
    public DeathmatchLevelController() : base()
    {
    }

    public override void Init()
    {
        l18n = this.GetComponent(typeof(L18n)) as L18n;
        player.Notify(l18n.Get("Level") + " " + level);
        player.Notify(l18n.Get("Defeat all enemies"));
    }

    public virtual void Update()
    {
        // The win needs both counters at zero and an empty radar list, so enemies still on the
        // field block it.
        if ((privateCount == 0 && tankCount == 0) && player.HudRadarPointRects.Count == 0)
            player.Win(nextLevel, level);
    }
}
