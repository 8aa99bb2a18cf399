/*
 * Survival variant of the level: Init announces the level and a target time formatted as m:ss (for
 * example, 65 seconds shows as 1:05), and Update calls the player's Win once the level has run
 * that long.
 */
using System;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class SurvivalLevelController : LevelController
{
    public SurvivalLevelController() : base()
    {
        suvivalTime = 10;
    }

    public override void Init()
    {
        float minutes = Mathf.Floor(suvivalTime / 60);
        float seconds = Mathf.Floor(suvivalTime - minutes * 60);
        string surviveTimeStr = ((seconds >= 10)) ? minutes + ":" + seconds : minutes + ":0" + seconds;
        // Requires an L18n component on the same GameObject.
        l18n = this.GetComponent(typeof(L18n)) as L18n;
        player.Notify(l18n.Get("Level") + " " + level);
        player.Notify(l18n.Get("Survive until") + " " + surviveTimeStr);
        player.levelIsSurvival = true;
        player.hudSurviveTimeEnabled = true;
    }

    public virtual void Update()
    {
        if (!(Time.timeSinceLevelLoad < suvivalTime))
            player.Win(nextLevel, level);
    }
}
