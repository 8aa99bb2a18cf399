/*
 * Runs a level's enemy and pickup spawning. Awake links the player's StatusController, calls the
 * Init hook that subclasses override, lowers rendering cost on old devices, instantiates the
 * entity pools and starts one coroutine per spawnable kind. Each spawner waits, then asks for a
 * spawn position in whichever quadrant around the origin holds the fewest active entities: small
 * entities go on a raised ring, big ones on a wider ring at ground level. The allowed number of
 * privates grows with time since startTime, while the other kinds spawn on timers. Each kind has a
 * budget counter that every spawn decrements, and that kind stops spawning once its counter
 * reaches zero.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Boo.Lang.Runtime;
using UnityEngine;
using UnityScript.Lang;

[Serializable]
public partial class LevelController : MonoBehaviour
{
    /// <summary>
    /// Defaults for the tuning fields: times are in seconds, and distances and heights are world
    /// units measured from the origin. privateCount, healthBoxCount and ammoAKBoxCount are total
    /// spawn budgets, not limits on how many are alive at once.
    /// </summary>
    public LevelController() : base()
    {
        nextLevel = "MainMenu";
        smallEntitiesMinDistance = 17.5f;
        smallEntitiesMaxDistance = 25;
        smallEntitiesMinHeight = 18;
        smallEntitiesMaxHeight = 25;
        bigEntitiesMaxDistance = 75;
        bigEntitiesMinDistance = 65;
        privateCount = 20;
        privateMinCount = 1;
        privateMaxCount = 20;
        privateProgressTimeLapse = 300;
        privateMinProgress = 0.1f;
        privateMinTick = 2;
        privateMaxTick = 5;
        tankMaxCount = 3;
        tankDelay = 90f;
        tankMinTick = 15;
        tankMaxTick = 60;
        hummerMaxCount = 3;
        hummerDelay = 90f;
        hummerMinTick = 15;
        hummerMaxTick = 60;
        healthBoxCount = 5;
        healthBoxMinTimeLapse = 50;
        healthBoxMaxTimeLapse = 180;
        healthBoxMinHealPoints = 25;
        healthBoxMaxHealPoints = 40;
        ammoAKBoxCount = 2;
        ammoAKBoxMinTimeLapse = 40;
        ammoAKBoxMaxTimeLapse = 120;
        ammoAKBoxMinBullets = 30;
        ammoAKBoxMaxBullets = 50;
        ammoMGBoxMinTimeLapse = 60;
        ammoMGBoxMaxTimeLapse = 120;
        ammoMGBoxMinBullets = 80;
        ammoMGBoxMaxBullets = 100;
        ammoBZBoxMinTimeLapse = 120;
        ammoBZBoxMaxTimeLapse = 140;
        ammoBZBoxMinBullets = 4;
        ammoBZBoxMaxBullets = 8;
        // settings is read in Awake for the device checks and again at each spawn for the audio
        // setting.
        settings = GeneralSettings.GetInstance();
        trainingBoxes = new List<GameObject>();
        fieldOfViewIPhone = 30f;
        sounds = typeof(GameObject);
    }

    public virtual void Awake()
    {
        this.useGUILayout = false;
        // player must be set before Init runs, because Init overrides such as the survival one
        // notify and flag the player.
        player = playerObject.GetComponent(typeof(StatusController)) as StatusController;
        player.levelNumber = level;
        player.levelIsEndless = false;
        // startTime is the zero point of the privateProgress ramp.
        startTime = Time.time;
        // Init runs before the pools below are instantiated, so an override must not touch any
        // pool or spawn anything.
        Init();
        // Phones get a narrower field of view than tablets and desktops.
        if (!settings.IsTabletOrDesktopComputer)
            Camera.main.fieldOfView = fieldOfViewIPhone;
        // On old devices the sun's lens flare is removed, the object named Piedras is hidden, and
        // bumped-diffuse materials fall back to plain diffuse.
        if (settings.IsOldDevice)
        {
            Light[] lights = (Light[])GameObject.FindObjectsOfType(typeof(Light));
            Light sun = null;
            // If several lights are named Sun, the last one found is used.
            for (int i = 0; i < lights.Length; i++)
                if (lights[i].gameObject.name == "Sun")
                    sun = lights[i];
            if (sun)
                sun.flare = null;
            var bumpedShader = Shader.Find("Mobile/Bumped Diffuse");
            var diffuseShader = Shader.Find("Mobile/Diffuse");
            var gameObjects = (GameObject[])GameObject.FindObjectsOfType(typeof(GameObject));
            // The Weapons object and its direct children are skipped, so they keep their bumped
            // shader; deeper descendants are not skipped.
            for (int i = 0; i < gameObjects.Length; i++)
                if (gameObjects[i].name == "Piedras")
                    gameObjects[i].renderer.enabled = false;
                else if (gameObjects[i].name == "Weapons")
                    continue;
                else if (gameObjects[i].transform.parent && gameObjects[i].transform.parent.gameObject.name == "Weapons")
                    continue;
                else if (gameObjects[i].renderer && gameObjects[i].renderer.material.shader == bumpedShader)
                    gameObjects[i].renderer.material.shader = diffuseShader;
        }
        // The spawners below read these pool instances, so the coroutines are started only after
        // all pools exist.
        parachutePool = (EntityPool)GameObject.Instantiate(parachutePoolPrefab);
        ammoBoxPool = (EntityPool)GameObject.Instantiate(ammoBoxPoolPrefab);
        healthBoxPool = (EntityPool)GameObject.Instantiate(healthBoxPoolPrefab);
        privatePool = (EntityPool)GameObject.Instantiate(privatePoolPrefab);
        tankPool = (EntityPool)GameObject.Instantiate(tankPoolPrefab);
        shellPool = (EntityPool)GameObject.Instantiate(shellPoolPrefab);
        hummerPool = (EntityPool)GameObject.Instantiate(hummerPoolPrefab);
        // None of the seven spawner loops ever exits on its own.
        StartCoroutine_Auto(PrivateSpawner());
        StartCoroutine_Auto(TankSpawner());
        StartCoroutine_Auto(HummerSpawner());
        StartCoroutine_Auto(HealthBoxSpawner());
        StartCoroutine_Auto(AKAmmoBoxSpawner());
        StartCoroutine_Auto(MGAmmoBoxSpawner());
        StartCoroutine_Auto(BZAmmoBoxSpawner());
    }

    /// <summary>
    /// Hook for subclasses, called from Awake after player is set and before any pool exists; empty
    /// here.
    /// </summary>
    public virtual void Init()
    {
    }

    public virtual bool IsTutorial
    {
        get
        {
            return isTutorial;
        }
    }

    /// <summary>
    /// Recounts from scratch on every call. Hummer and shell pools are not counted, so they never
    /// influence the quadrant choice.
    /// </summary>
    public virtual void UpdateEntitiesPerQuadrantCounts()
    {
        northeastEntitiesCount = southeastEntitiesCount = southwestEntitiesCount = northwestEntitiesCount = 0;
        UpdateEntityPoolPerQuadrantCounts(ammoBoxPool);
        UpdateEntityPoolPerQuadrantCounts(healthBoxPool);
        UpdateEntityPoolPerQuadrantCounts(privatePool);
        UpdateEntityPoolPerQuadrantCounts(tankPool);
    }

    /// <summary>
    /// Adds each entity checked out of the pool (its Unavailable collection) to one quadrant
    /// counter, with north as +z and east as +x.
    /// </summary>
    public virtual void UpdateEntityPoolPerQuadrantCounts(EntityPool entityPool)
    {
        GameObject entity;
        IEnumerator enumerator = UnityRuntimeServices.GetEnumerator(entityPool.Unavailable);
        while (enumerator.MoveNext())
        {
            object item = enumerator.Current;
            // Items that are not already GameObjects are coerced through the Boo runtime before
            // the cast.
            if (!(item is GameObject))
                item = RuntimeServices.Coerce(item, typeof(GameObject));
            entity = ((GameObject)(item));
            // On the boundaries, x = 0 counts as east, and z = 0 counts as north when x >= 0 but
            // as south when x < 0; so (0, 0, 0) goes to northeast and (-3, 0, 0) to southwest.
            if (entity.transform.position.x >= 0)
            {
                if (entity.transform.position.z >= 0)
                {
                    northeastEntitiesCount++;
                    continue;
                }
                else
                {
                    if (entity.transform.position.z < 0)
                    {
                        southeastEntitiesCount++;
                        continue;
                    }
                }
            }
            else
            {
                if (entity.transform.position.z <= 0)
                {
                    southwestEntitiesCount++;
                    continue;
                }
                else
                    northwestEntitiesCount++;
            }
        }
    }

    /// <summary>
    /// Smallest of the four counters, as left by the last UpdateEntitiesPerQuadrantCounts call.
    /// </summary>
    public virtual int MinEntitiesInAQuadrant()
    {
        int min1 = Mathf.Min(northeastEntitiesCount, northwestEntitiesCount);
        int min2 = Mathf.Min(southeastEntitiesCount, southwestEntitiesCount);
        return Mathf.Min(min1, min2);
    }

    /// <summary>
    /// Picks uniformly among the quadrants tied for the fewest entities. The list is never empty,
    /// because at least one counter equals the minimum, and the int overload of Random.Range
    /// excludes its upper bound, so the index stays valid. Example: counts NE 2, SE 0, SW 0, NW 1
    /// give a coin flip between Southeast and Southwest.
    /// </summary>
    public virtual Quadrant SelectSpawnQuadrant()
    {
        UpdateEntitiesPerQuadrantCounts();
        List<Quadrant> availableQuadrants = new List<Quadrant>();
        int minEntities = MinEntitiesInAQuadrant();
        if (northeastEntitiesCount == minEntities)
            availableQuadrants.Add(Quadrant.Northeast);
        if (southeastEntitiesCount == minEntities)
            availableQuadrants.Add(Quadrant.Southeast);
        if (southwestEntitiesCount == minEntities)
            availableQuadrants.Add(Quadrant.Southwest);
        if (northwestEntitiesCount == minEntities)
            availableQuadrants.Add(Quadrant.Northwest);
        return availableQuadrants[UnityEngine.Random.Range(0, availableQuadrants.Count)];
    }

    /// <summary>
    /// Places a small entity on a ring around the origin, at a random height, in the least
    /// populated quadrant.
    /// </summary>
    public virtual UnityEngine.Vector3 ComputeSmallEntitySpawnPosition()
    {
        float height = UnityEngine.Random.Range(smallEntitiesMinHeight, smallEntitiesMaxHeight);
        float distance = UnityEngine.Random.Range(smallEntitiesMinDistance, smallEntitiesMaxDistance);
        float angle = default(float);
        Quadrant quadrant = SelectSpawnQuadrant();
        // Integer Random.Range gives a whole-degree angle within the quadrant's 90-degree span,
        // with the upper end excluded.
        if (quadrant == Quadrant.Northeast)
            angle = UnityEngine.Random.Range(0, 90);
        else
            if (quadrant == Quadrant.Southeast)
            angle = UnityEngine.Random.Range(90, 180);
        else
                if (quadrant == Quadrant.Southwest)
            angle = UnityEngine.Random.Range(180, 270);
        else
                    if (quadrant == Quadrant.Northwest)
            angle = UnityEngine.Random.Range(270, 360);
        // The angle runs from +z toward +x, so sin gives x and cos gives z. With distance 20 and
        // angle 30, x = 10 and z ≈ 17.32, which lies inside the northeast quadrant.
        return new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angle * Mathf.Deg2Rad) * distance, height, UnityEngine.Mathf.Cos(angle * Mathf.Deg2Rad) * distance);
    }

    /// <summary>
    /// Uses the same quadrant and angle choice as the small version, but on the wider big-entity
    /// ring and at y = 0.
    /// </summary>
    public virtual UnityEngine.Vector3 ComputeBigEntitySpawnPosition()
    {
        float distance = UnityEngine.Random.Range(bigEntitiesMinDistance, bigEntitiesMaxDistance);
        float angle = default(float);
        Quadrant quadrant = SelectSpawnQuadrant();
        if (quadrant == Quadrant.Northeast)
            angle = UnityEngine.Random.Range(0, 90);
        else
            if (quadrant == Quadrant.Southeast)
            angle = UnityEngine.Random.Range(90, 180);
        else
                if (quadrant == Quadrant.Southwest)
            angle = UnityEngine.Random.Range(180, 270);
        else
                    if (quadrant == Quadrant.Northwest)
            angle = UnityEngine.Random.Range(270, 360);
        return new UnityEngine.Vector3(UnityEngine.Mathf.Sin(angle * Mathf.Deg2Rad) * distance, 0, UnityEngine.Mathf.Cos(angle * Mathf.Deg2Rad) * distance);
    }

    /// <summary>
    /// Counts the active entities of one pool by exact type string, and an unknown string yields 0.
    /// All ammo kinds share ammoBoxPool, so AmmoBox counts AK, MG and BZ boxes together.
    /// </summary>
    public virtual int GetEntityCountOf(string type)
    {
        int count = 0;
        if (type == "AmmoBox")
            count += ammoBoxPool.GetActiveCount();
        if (type == "HealthBox")
            count += healthBoxPool.GetActiveCount();
        if (type == "Private")
            count += privatePool.GetActiveCount();
        if (type == "Tank")
            count += tankPool.GetActiveCount();
        if (type == "Hummer")
            count += hummerPool.GetActiveCount();
        return count;
    }

    /// <summary>
    /// Totals the ammo, health, private and tank pools; hummers and shells are left out, the same
    /// set the quadrant counts use.
    /// </summary>
    public virtual int GetEntityCount()
    {
        int count = 0;
        count += ammoBoxPool.GetActiveCount();
        count += healthBoxPool.GetActiveCount();
        count += privatePool.GetActiveCount();
        count += tankPool.GetActiveCount();
        return count;
    }

    public virtual int GetShellCount()
    {
        return shellPool.GetActiveCount();
    }

    /// <summary>
    /// A linear ramp from 0 to 1 over privateProgressTimeLapse seconds since startTime, held at or
    /// above privateMinProgress. The expression reduces to timelapse / privateProgressTimeLapse:
    /// with 300, 150 s gives 0.5, while 10 s gives 0.033, which is raised to 0.1.
    /// </summary>
    public virtual float privateProgress
    {
        get
        {
            float timelapse = Time.time - startTime;
            float progress = (timelapse < privateProgressTimeLapse) ? (1 - (privateProgressTimeLapse - timelapse) / privateProgressTimeLapse) : 1;
            return Mathf.Max(privateMinProgress, progress);
        }
    }

    /// <summary>
    /// How many privates may be alive at once. With the defaults this is 2 at the start, 10 at 150
    /// s and 20 from 300 s on, and it never drops below privateMinCount.
    /// </summary>
    public virtual int privateCurrentMaxCount
    {
        get
        {
            return (int)Mathf.Max(Mathf.Floor(privateMaxCount * privateProgress), privateMinCount);
        }
    }

    /// <summary>
    /// Seconds between PrivateSpawner checks. With the defaults it is still privateMinTick (2) at
    /// 150 s, since floor(5 × 0.5) is 2, and reaches 5 once progress is 1. The checks therefore
    /// slow down as the allowed count grows.
    /// </summary>
    public virtual float privateCurrentMaxTick
    {
        get
        {
            return Mathf.Max(Mathf.Floor(privateMaxTick * privateProgress), privateMinTick);
        }
    }

    /// <summary>
    /// Each spawn spends one unit of privateCount. Once the count is zero, no more privates appear,
    /// whatever PrivateSpawner allows.
    /// </summary>
    public virtual void SpawnPrivate()
    {
        if (privateCount > 0)
        {
            var newPrivate = privatePool.Spawn(ComputeSmallEntitySpawnPosition(), privateSoldier.transform.rotation);
            // Every AudioSource on the spawned private is muted or unmuted to match the global
            // audio setting.
            var audioSources = newPrivate.GetComponents(typeof(AudioSource));
            for (int i = 0; i < audioSources.Length; i++)
                (audioSources[i] as AudioSource).mute = !settings.IsAudioEnabled;
            newPrivate.name = "Private";
            privateCount--;
        }
    }

    public virtual IEnumerator PrivateSpawner()
    {
        while (true)
        {
            // The cap is checked before the first wait, so a private can spawn as soon as the
            // coroutine starts.
            if (GetEntityCountOf("Private") < privateCurrentMaxCount)
                SpawnPrivate();
            yield return new WaitForSeconds(privateCurrentMaxTick);
        }
    }

    /// <summary>
    /// Spawns a tank from the tankCount budget and returns it, or returns null once that budget is
    /// spent.
    /// </summary>
    public virtual GameObject SpawnTank()
    {
        if (tankCount > 0)
        {
            var newTank = tankPool.Spawn(ComputeBigEntitySpawnPosition(), tank.transform.rotation);
            var audioSource = (newTank.GetComponent(typeof(AudioSource)) as AudioSource);
            audioSource.mute = !settings.IsAudioEnabled;
            newTank.name = "Tank";
            tankCount--;
            return newTank;
        }
        return null;
    }

    /// <summary>
    /// Waits tankDelay seconds once, then repeats a loop: a random wait between tankMinTick and
    /// tankMaxTick, a spawn if fewer than tankMaxCount tanks are active, and one extra frame.
    /// </summary>
    public virtual IEnumerator TankSpawner()
    {
        yield return new WaitForSeconds(tankDelay);
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(tankMinTick, tankMaxTick));
            if (GetEntityCountOf("Tank") < tankMaxCount)
                SpawnTank();
            yield return null;
        }
    }

    /// <summary>
    /// Works like SpawnTank, but draws on hummerCount and the hummer pool.
    /// </summary>
    public virtual GameObject SpawnHummer()
    {
        if (hummerCount > 0)
        {
            var newHummer = hummerPool.Spawn(ComputeBigEntitySpawnPosition(), hummer.transform.rotation);
            var audioSource = (newHummer.GetComponent(typeof(AudioSource)) as AudioSource);
            audioSource.mute = !settings.IsAudioEnabled;
            newHummer.name = "Hummer";
            hummerCount--;
            return newHummer;
        }
        return null;
    }

    /// <summary>
    /// Mirrors TankSpawner with the hummer settings.
    /// </summary>
    public virtual IEnumerator HummerSpawner()
    {
        yield return new WaitForSeconds(hummerDelay);
        while (true)
        {
            yield return new WaitForSeconds(UnityEngine.Random.Range(hummerMinTick, hummerMaxTick));
            if (GetEntityCountOf("Hummer") < hummerMaxCount)
                SpawnHummer();
            yield return null;
        }
    }

    /// <summary>
    /// Heal points are drawn from the configured range and floored, so each box heals a whole
    /// number of points.
    /// </summary>
    public virtual void SpawnHealthBox()
    {
        if (healthBoxCount > 0)
        {
            float healPoints = UnityEngine.Random.Range(healthBoxMinHealPoints, healthBoxMaxHealPoints);
            var newHealthBox = healthBoxPool.Spawn(ComputeSmallEntitySpawnPosition(), healthBox.transform.rotation);
            var behaviour = (newHealthBox.GetComponent(typeof(HealthBoxBehaviour)) as HealthBoxBehaviour);
            behaviour.healPoints = (float)System.Math.Floor(healPoints);
            newHealthBox.name = "HealthBox";
            healthBoxCount--;
        }
    }

    /// <summary>
    /// The number of health boxes already active is never checked; only the healthBoxCount budget
    /// limits them, and the loop keeps waiting even after that budget is spent.
    /// </summary>
    public virtual IEnumerator HealthBoxSpawner()
    {
        while (true)
        {
            var timelapse = UnityEngine.Random.Range(healthBoxMinTimeLapse, healthBoxMaxTimeLapse);
            yield return new WaitForSeconds(timelapse);
            SpawnHealthBox();
            yield return null;
        }
    }

    /// <summary>
    /// AK, MG and BZ boxes share ammoBoxPool and the name AmmoBox; the three spawn methods differ
    /// only in ammoType, bullet range and budget counter.
    /// </summary>
    public virtual void SpawnAKAmmoBox()
    {
        if (ammoAKBoxCount > 0)
        {
            // Bullets are floored the same way as heal points, so ammoPoints is always a whole
            // number.
            float ammoPoints = UnityEngine.Random.Range(ammoAKBoxMinBullets, ammoAKBoxMaxBullets);
            var newAmmoBox = ammoBoxPool.Spawn(ComputeSmallEntitySpawnPosition(), ammoBox.transform.rotation);
            var behaviour = (newAmmoBox.GetComponent(typeof(AmmoBoxBehaviour)) as AmmoBoxBehaviour);
            behaviour.ammoType = WeaponsController.WeaponType.AK;
            behaviour.ammoPoints = (float)System.Math.Floor(ammoPoints);
            newAmmoBox.name = "AmmoBox";
            ammoAKBoxCount--;
        }
    }

    /// <summary>
    /// Like the other box spawners, this loop waits a random time from its own range, then tries
    /// one spawn without checking how many boxes are active.
    /// </summary>
    public virtual IEnumerator AKAmmoBoxSpawner()
    {
        while (true)
        {
            var timelapse = UnityEngine.Random.Range(ammoAKBoxMinTimeLapse, ammoAKBoxMaxTimeLapse);
            yield return new WaitForSeconds(timelapse);
            SpawnAKAmmoBox();
            yield return null;
        }
    }

    public virtual void SpawnMGAmmoBox()
    {
        if (ammoMGBoxCount > 0)
        {
            float ammoPoints = UnityEngine.Random.Range(ammoMGBoxMinBullets, ammoMGBoxMaxBullets);
            var newAmmoBox = ammoBoxPool.Spawn(ComputeSmallEntitySpawnPosition(), ammoBox.transform.rotation);
            var behaviour = (newAmmoBox.GetComponent(typeof(AmmoBoxBehaviour)) as AmmoBoxBehaviour);
            behaviour.ammoType = WeaponsController.WeaponType.MG;
            behaviour.ammoPoints = (float)System.Math.Floor(ammoPoints);
            newAmmoBox.name = "AmmoBox";
            ammoMGBoxCount--;
        }
    }

    public virtual IEnumerator MGAmmoBoxSpawner()
    {
        while (true)
        {
            var timelapse = UnityEngine.Random.Range(ammoMGBoxMinTimeLapse, ammoMGBoxMaxTimeLapse);
            yield return new WaitForSeconds(timelapse);
            SpawnMGAmmoBox();
            yield return null;
        }
    }

    public virtual void SpawnBZAmmoBox()
    {
        if (ammoBZBoxCount > 0)
        {
            float ammoPoints = UnityEngine.Random.Range(ammoBZBoxMinBullets, ammoBZBoxMaxBullets);
            var newAmmoBox = ammoBoxPool.Spawn(ComputeSmallEntitySpawnPosition(), ammoBox.transform.rotation);
            var behaviour = (newAmmoBox.GetComponent(typeof(AmmoBoxBehaviour)) as AmmoBoxBehaviour);
            behaviour.ammoType = WeaponsController.WeaponType.BZ;
            behaviour.ammoPoints = (float)System.Math.Floor(ammoPoints);
            newAmmoBox.name = "AmmoBox";
            ammoBZBoxCount--;
        }
    }

    public virtual IEnumerator BZAmmoBoxSpawner()
    {
        while (true)
        {
            var timelapse = UnityEngine.Random.Range(ammoBZBoxMinTimeLapse, ammoBZBoxMaxTimeLapse);
            yield return new WaitForSeconds(timelapse);
            SpawnBZAmmoBox();
            yield return null;
        }
    }

    /// <summary>
    /// Read-only access to the StatusController resolved in Awake.
    /// </summary>
    public virtual StatusController Player
    {
        get
        {
            return player;
        }
    }
}
