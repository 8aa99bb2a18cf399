/*
 * Declares the state that every level controller shares. It holds the level number and the next
 * scene, and the spawn counts, distances, ticks and time lapses for privates, tanks, hummers and
 * boxes. It also holds the entity pools with the templates they are made from, and the tutorial's
 * message, arrow and region state. Scenes fills part of this state when it builds a scene. The
 * virtual methods are empty in this class.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public partial class LevelController
{
    /// <summary>
    /// Scenes sets this to 0 for endless and tutorial scenes and to 1 to 12 for classic levels.
    /// </summary>
    public int level;
    /// <summary>
    /// Holds the scene name after this one: the next ClassicModeLevel, or MainMenu after level 12.
    /// </summary>
    public string nextLevel;
    public L18n l18n;
    public StatusController player;
    public GameObject playerObject;
    public GeneralSettings settings;
    public float startTime;
    public bool isTutorial;

    public int northeastEntitiesCount;
    public int southeastEntitiesCount;
    public int southwestEntitiesCount;
    public int northwestEntitiesCount;

    public float smallEntitiesMinDistance;
    public float smallEntitiesMaxDistance;
    public float smallEntitiesMinHeight;
    public float smallEntitiesMaxHeight;
    public float bigEntitiesMinDistance;
    public float bigEntitiesMaxDistance;

    /// <summary>
    /// For classic deathmatch levels these counts come from the table in Scenes, and the tutorial
    /// sets the private and tank counts to 0.
    /// </summary>
    public int privateCount;
    public int privateMinCount;
    public int privateMaxCount;
    public float privateProgressTimeLapse;
    public float privateMinProgress;
    public float privateMinTick;
    public float privateMaxTick;

    public int tankCount;
    public int tankMaxCount;
    /// <summary>
    /// Scenes sets this to 30 for every classic level.
    /// </summary>
    public float tankDelay;
    public float tankMinTick;
    public float tankMaxTick;

    public int hummerCount;
    public int hummerMaxCount;
    public float hummerDelay;
    public float hummerMinTick;
    public float hummerMaxTick;

    public int healthBoxCount;
    public float healthBoxMinTimeLapse;
    public float healthBoxMaxTimeLapse;
    public float healthBoxMinHealPoints;
    public float healthBoxMaxHealPoints;

    /// <summary>
    /// The tutorial zeroes all three ammo box counts and the health box count.
    /// </summary>
    public int ammoAKBoxCount;
    public float ammoAKBoxMinTimeLapse;
    public float ammoAKBoxMaxTimeLapse;
    public float ammoAKBoxMinBullets;
    public float ammoAKBoxMaxBullets;
    public int ammoMGBoxCount;
    public float ammoMGBoxMinTimeLapse;
    public float ammoMGBoxMaxTimeLapse;
    public float ammoMGBoxMinBullets;
    public float ammoMGBoxMaxBullets;
    public int ammoBZBoxCount;
    public float ammoBZBoxMinTimeLapse;
    public float ammoBZBoxMaxTimeLapse;
    public float ammoBZBoxMinBullets;
    public float ammoBZBoxMaxBullets;

    /// <summary>
    /// When a scene is built, Scenes fills each PoolPrefab field with an EntityPool that carries a
    /// template and a size, and leaves the plain Pool fields unset.
    /// </summary>
    public EntityPool parachutePoolPrefab;
    public EntityPool ammoBoxPoolPrefab;
    public EntityPool healthBoxPoolPrefab;
    public EntityPool privatePoolPrefab;
    public EntityPool tankPoolPrefab;
    public EntityPool shellPoolPrefab;
    public EntityPool hummerPoolPrefab;
    public EntityPool parachutePool;
    public EntityPool ammoBoxPool;
    public EntityPool healthBoxPool;
    public EntityPool privatePool;
    public EntityPool tankPool;
    public EntityPool shellPool;
    public EntityPool hummerPool;

    /// <summary>
    /// The same templates are also stored in the matching pools, so privateSoldier is the object
    /// held by privatePoolPrefab.prefab.
    /// </summary>
    public GameObject privateSoldier;
    public GameObject tank;
    public GameObject hummer;
    public GameObject healthBox;
    public GameObject ammoBox;
    public List<GameObject> trainingBoxes;
    public float fieldOfViewIPhone;
    public Type sounds;

    // Tutorial
    public Texture arrowsTexture;
    public FontManager fonts;
    /// <summary>
    /// When the tutorial is built, Art gives this controller's null Texture and GUISkin fields
    /// placeholders named after the fields, while other modes leave them null.
    /// </summary>
    public GUISkin messageSkin;
    public GUISkin tapSkin;
    public ViewController view;
    public WeaponsController weapons;
    public GameObject weaponsObject;
    public float weaponsOriginHeight;
    public Rect messageRect;
    public Rect tapRect;
    public Vector2 messageRectCenter;
    public string tapMessage;
    public string messageText;
    public float messageTimestamp;
    public bool messageEnabled;
    public bool messageIsOnFadeOut;
    public Arrow arrow;
    public GameObject box;
    public GameObject trainingBox;
    public GameObject currentTank;
    public Quaternion startRotation;
    public float startAngle;
    public bool showLeftRegion;
    public bool showRightRegion;
    public Texture whiteSquareTexture;

    /// <summary>
    /// These are empty in this class, and derived controllers can override them.
    /// </summary>
    public virtual void OnDestroy()
    {
    }

    public virtual void SpawnTrainingBox()
    {
    }

    public virtual void SpawnTrainingTank()
    {
    }

    public virtual void DrawRectangle(Rect rect, float opacity)
    {
    }

    public virtual void OnGUI()
    {
    }

    public virtual void Update()
    {
    }
}
