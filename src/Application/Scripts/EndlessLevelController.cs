/*
 * Sets up an endless level by pushing the enemy and box counters very high and switching the
 * player into endless mode with a survival-time HUD.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public class EndlessLevelController : LevelController
{
    public EndlessLevelController() : base()
    {
    }

    public override void Init()
    {
        // All six counters get 9999999, so zero-based checks like the deathmatch win check stay
        // false in any normal run.
        privateCount = 9999999;
        tankCount = 9999999;
        healthBoxCount = 9999999;
        ammoAKBoxCount = 9999999;
        ammoMGBoxCount = 9999999;
        ammoBZBoxCount = 9999999;
        l18n = this.GetComponent(typeof(L18n)) as L18n;
        player.Notify(l18n.Get("Endless Mode"));
        player.hudSurviveTimeEnabled = true;
        player.levelIsEndless = true;
    }
}
