// The game's scenes, built in code from its own classes with their inspector values and prefabs, as the Unity scenes hold them.
// The art is named blank placeholders: textures, fonts, skins and sounds carry only a name.
using System;
using System.IO;
using System.Reflection;
using UnityEngine;

public static class Scenes
{
    /// <summary>
    /// Picks the builder by scene name. ClassicModeLevel7 builds classic level 7, a non-numeric
    /// suffix throws FormatException, and an unknown name throws ArgumentException.
    /// </summary>
    public static void Build(string name)
    {
        if (name == "Intro") Splash("logo-studio", "logo-game");
        else if (name == "Credits") Splash("credits-team", "credits-thanks");
        else if (name == "MainMenu") MainMenu();
        else if (name == "Tutorial") Tutorial();
        else if (name == "EndlessMode") Level<EndlessLevelController>(0, true, true);
        else if (name.StartsWith("ClassicModeLevel")) ClassicLevel(int.Parse(name.Substring("ClassicModeLevel".Length)));
        else throw new ArgumentException("there is no scene " + name);
    }

    // Fills each empty texture, skin and font field with a placeholder named after the field.
    static T Art<T>(T component) where T : Component
    {
        // Fills only public instance fields that are null and whose declared type is exactly
        // Texture, GUISkin or Font, so values set before the call stay. It returns the same
        // component, so calls can be chained.
        foreach (FieldInfo f in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            if (f.GetValue(component) == null)
            {
                if (f.FieldType == typeof(Texture)) f.SetValue(component, new Texture(f.Name));
                else if (f.FieldType == typeof(GUISkin)) f.SetValue(component, new GUISkin { name = f.Name });
                else if (f.FieldType == typeof(Font)) f.SetValue(component, new Font(f.Name));
            }
        return component;
    }

    static GameObject MainCamera(string name, Vector3 position)
    {
        // The MainCamera tag is what lets Camera.main in Host.Show find this camera.
        var go = new GameObject(name) { tag = "MainCamera" };
        go.transform.position = position;
        go.AddComponent<Camera>().fieldOfView = 45;
        go.AddComponent<AudioListener>();
        return go;
    }

    // Every language text that the game ships, each named after its language.
    static void Texts(GameObject go)
    {
        var l18n = go.AddComponent<L18n>();
        // Each .txt file in the Texts folder beside the program fills the L18n field named after
        // the file plus "Texts", so English.txt would fill EnglishTexts. Files with no such field
        // are ignored.
        foreach (string file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "Texts"), "*.txt"))
        {
            string language = Path.GetFileNameWithoutExtension(file);
            FieldInfo field = typeof(L18n).GetField(language + "Texts");
            if (field != null) field.SetValue(l18n, new TextAsset(language, File.ReadAllText(file)));
        }
    }

    static void Splash(params string[] images)
    {
        MainCamera("Main Camera", Vector3.zero);
        var go = new GameObject("Intro");
        Art(go.AddComponent<FontManager>());
        var intro = Art(go.AddComponent<IntroScreenController>());
        // Builds images and sizes from the same array, so each image has a 0.8 by 0.6 size entry
        // at the same index.
        intro.images = Array.ConvertAll(images, image => new Texture(image));
        intro.sizes = Array.ConvertAll(images, image => new Vector2(0.8f, 0.6f));
        intro.nextScene = "MainMenu";
    }

    static void MainMenu()
    {
        MainCamera("Main Camera", Vector3.zero);
        var go = new GameObject("MainMenu");
        go.AddComponent<AudioSource>().clip = new AudioClip { name = "menu-music" };
        Texts(go);
        Art(go.AddComponent<FontManager>());
        var shell = new GameObject("ShellSound");
        shell.transform.parent = go.transform;
        shell.AddComponent<AudioSource>().clip = new AudioClip { name = "shell" };
        // Makes the analytics tracker as a prefab with a GA component and hands it to the menu.
        var analytics = Engine.Prefab("GA_SystemTracker");
        analytics.AddComponent<GA>();
        // Art fills placeholder art first. The layout floats set after it are never touched by
        // Art.
        var menu = Art(go.AddComponent<MainMenuController>());
        menu.shellSound = shell.audio;
        menu.gameAnalyticsPrefab = analytics;
        menu.classicModeButtonsStarSize = 0.04f;
        menu.classicModeButtonsStarTopMargin = 0.005f;
        menu.classicModeButtonsStarLeftMargin = 0.005f;
        // Unlike the values around it, this one is scaled by Screen.height when the scene is
        // built, so a 480-pixel-high screen gives 21.6.
        menu.classicModeButtonsStarPadding = 0.045f * Screen.height;
        menu.settingsHeight = 0.08f;
        menu.settingsVerticalPadding = menu.settingsIPhoneVerticalPadding = 0.01f;
    }

    static void ClassicLevel(int number)
    {
        // level: kind, privates, tanks, hummers, seconds to survive
        int[,] levels = {
            { 0, 6, 0, 0, 0 }, { 0, 10, 0, 0, 0 }, { 1, 0, 0, 0, 90 }, { 0, 14, 1, 0, 0 }, { 0, 16, 1, 0, 0 }, { 1, 0, 0, 0, 120 },
            { 0, 18, 2, 0, 0 }, { 0, 20, 2, 1, 0 }, { 1, 0, 0, 0, 150 }, { 0, 24, 3, 2, 0 }, { 0, 28, 3, 2, 0 }, { 1, 0, 0, 0, 180 } };
        // Levels run from 1 to 12, and any other number throws IndexOutOfRangeException when the
        // table is read.
        int i = number - 1;
        // Kind 0 builds a deathmatch level and kind 1 a survival level. The machine gun is enabled
        // from level 3 and the bazooka from level 6, so level 3 is a 90-second survival with the
        // machine gun only.
        LevelController level = levels[i, 0] == 0 ? (LevelController)Level<DeathmatchLevelController>(number, number >= 3, number >= 6)
            : Level<SurvivalLevelController>(number, number >= 3, number >= 6);
        // Levels chain in order, and the twelfth returns to the main menu.
        level.nextLevel = number < 12 ? "ClassicModeLevel" + (number + 1) : "MainMenu";
        level.tankDelay = 30;
        // Survival levels take only their time. Deathmatch levels take the three counts, so level
        // 8 has 20 privates, 2 tanks and 1 hummer.
        if (level is SurvivalLevelController) ((SurvivalLevelController)level).suvivalTime = levels[i, 4];
        else
        {
            level.privateCount = levels[i, 1];
            level.tankCount = levels[i, 2];
            level.hummerCount = levels[i, 3];
        }
    }

    static void Tutorial()
    {
        var tutorial = Level<TutorialController>(0, true, false);
        // The tutorial zeroes every enemy and box count and gets its own training box.
        tutorial.privateCount = tutorial.tankCount = tutorial.healthBoxCount = 0;
        tutorial.ammoAKBoxCount = tutorial.ammoMGBoxCount = tutorial.ammoBZBoxCount = 0;
        tutorial.trainingBox = Box<BoxBehaviour>("TrainingBox");
        var status = tutorial.playerObject.GetComponent(typeof(StatusController)) as StatusController;
        // Hides the shoot button, the weapon selector and the status bars on the StatusController
        // that Level put on the player.
        status.showShootButton = status.showWeaponsSelector = status.showStatusBars = false;
        // Art runs on the tutorial controller only, because Level never runs it on the level
        // component, so other modes keep null textures and skins there.
        Art(tutorial);
    }

    static T Level<T>(int number, bool machineGun, bool bazooka) where T : LevelController
    {
        // Adds the scenery: music, a sun with a flare, rocks at (30, 0, 30), and a ground collider
        // 1000 by 1000 m and 1 m thick. Its centre at y -0.5 puts the ground's top at y 0.
        new GameObject("Music").AddComponent<AudioSource>().clip = new AudioClip { name = "level-music" };
        new GameObject("Sun").AddComponent<Light>().flare = new Flare { name = "sun-flare" };
        var rocks = new GameObject("Piedras");
        rocks.transform.position = new Vector3(30, 0, 30);
        rocks.AddComponent<Renderer>().material = new Material(Shader.Find("Mobile/Bumped Diffuse"));
        var ground = new GameObject("Ground") { tag = "Scenery" };
        ground.transform.position = new Vector3(0, -0.5f, 0);
        ground.AddComponent<Collider>().size = new Vector3(1000, 1, 1000);
        ground.AddComponent<Renderer>().material = new Material(Shader.Find("Mobile/Bumped Diffuse"));

        // The player is the main camera, placed at an eye height of 1.6 m.
        GameObject player = MainCamera("Player", new Vector3(0, 1.6f, 0));
        Texts(player);
        Art(player.AddComponent<FontManager>());
        var status = Art(player.AddComponent<StatusController>());
        status.hudScoreButtonsDelay = 0.5f;
        status.hudRadarPointSize = 0.08f;
        player.AddComponent<ViewController>();
        player.AddComponent<StatsController>();

        var weaponsObject = new GameObject("Weapons");
        var animation = weaponsObject.AddComponent<Animation>();
        // Idle clips last 1 s, shootBZ lasts 1.2 s, and every other clip lasts 0.4 s.
        foreach (string clip in "idleAK idleMG idleBZ pickAK pickMG pickBZ leaveAK leaveMG leaveBZ shootAK shootMG shootBZ aimAK aimMG outMG".Split(' '))
            animation.AddClip(new AnimationClip { name = clip, length = clip.StartsWith("idle") ? 1 : clip == "shootBZ" ? 1.2f : 0.4f }, clip);
        var shootLight = new GameObject("ShootLight");
        shootLight.transform.parent = weaponsObject.transform;
        // The shoot light starts at zero intensity.
        shootLight.AddComponent<Light>().intensity = 0;
        var weapons = Art(weaponsObject.AddComponent<WeaponsController>());
        weapons.player = player;
        weapons.shootLight = shootLight;
        weapons.delta = new Vector3(0, -0.3f, 0.2f);
        weapons.angularSpeed = 360;
        // AK bullets deal 60 to 80 damage and MG bullets 100 to 101.
        weapons.AKBullet = Bullet("AKBullet", 60, 80);
        weapons.MGBullet = Bullet("MGBullet", 100, 101);
        weapons.BZBullet = Rocket();
        // These flags come from the caller and set which weapons this level enables.
        weapons.MGEnabled = machineGun;
        weapons.BZEnabled = bazooka;
        status.weaponsObject = weaponsObject;

        var levelObject = new GameObject("Level");
        Texts(levelObject);
        Art(levelObject.AddComponent<FontManager>());
        var level = levelObject.AddComponent<T>();
        // This is 0 for endless and tutorial scenes and the level number for classic levels.
        level.level = number;
        level.playerObject = player;
        level.weaponsObject = weaponsObject;

        GameObject parachute = Engine.Prefab("Parachute");
        parachute.AddComponent<Renderer>();
        // The pool sizes are 30 parachutes, 20 privates, 3 tanks, 3 hummers, 5 health boxes, 8
        // ammo boxes and 20 shells.
        level.parachutePoolPrefab = Pool(parachute, 30);
        var soldier = Entity<PrivateBehaviour>("Private", "Enemy", new Vector3(0.8f, 1.8f, 0.8f));
        soldier.GetComponent<PrivateBehaviour>().health = 50;
        level.privateSoldier = soldier;
        level.privatePoolPrefab = Pool(soldier, 20);
        var tank = Entity<TankBehaviour>("Tank", "Enemy", new Vector3(3.5f, 2.5f, 6));
        Vehicle(tank);
        var tankBullet = Engine.Prefab("TankBullet");
        tankBullet.AddComponent<AudioSource>();
        tankBullet.AddComponent<Renderer>();
        tankBullet.AddComponent<TankBulletBehaviour>();
        // Each tank carries a TankBullet prefab with its own sound, renderer and behaviour.
        tank.GetComponent<TankBehaviour>().bulletType = tankBullet;
        level.tank = tank;
        level.tankPoolPrefab = Pool(tank, 3);
        var hummer = Entity<HummerBehaviour>("Hummer", "Enemy", new Vector3(2.2f, 2, 4.5f));
        Vehicle(hummer);
        level.hummer = hummer;
        level.hummerPoolPrefab = Pool(hummer, 3);
        level.healthBox = Box<HealthBoxBehaviour>("HealthBox");
        level.healthBoxPoolPrefab = Pool(level.healthBox, 5);
        level.ammoBox = Box<AmmoBoxBehaviour>("AmmoBox");
        level.ammoBoxPoolPrefab = Pool(level.ammoBox, 8);
        var shell = Entity<ShellBehaviour>("Shell", "Shell", new Vector3(0.3f, 0.3f, 0.3f));
        shell.AddComponent<Rigidbody>();
        // The shell's behaviour points at the player's StatusController and gets an explosion
        // effect with sound plus a separate explosion sound prefab.
        var grenade = shell.GetComponent<ShellBehaviour>();
        grenade.player = status;
        grenade.explosionType = Effect("GrenadeExplosion", 1, true);
        grenade.shellExplosionSoundType = Engine.Prefab("GrenadeExplosionSound");
        grenade.shellExplosionSoundType.AddComponent<AudioSource>();
        level.shellPoolPrefab = Pool(shell, 20);
        return level;
    }

    /// <summary>
    /// Puts an EntityPool on a new prefab named after the template, so Private gives PrivatePool.
    /// Here the pool only stores the template and the size.
    /// </summary>
    static EntityPool Pool(GameObject prefab, int size)
    {
        var pool = Engine.Prefab(prefab.name + "Pool").AddComponent<EntityPool>();
        pool.prefab = prefab;
        pool.size = size;
        return pool;
    }

    /// <summary>
    /// Centres the collider at half the height, so the box rests on the object's origin: a 1.8 m
    /// private spans y 0 to 1.8.
    /// </summary>
    static GameObject Entity<T>(string name, string tag, Vector3 size) where T : MonoBehaviour
    {
        GameObject go = Engine.Prefab(name);
        go.tag = tag;
        var collider = go.AddComponent<Collider>();
        collider.size = size;
        collider.center = new Vector3(0, size.y / 2, 0);
        go.AddComponent<Renderer>();
        go.AddComponent<AudioSource>();
        go.AddComponent<T>();
        return go;
    }

    static GameObject Box<T>(string name) where T : BoxBehaviour
    {
        // Boxes are 1 m cubes tagged Box.
        return Entity<T>(name, "Box", new Vector3(1, 1, 1));
    }

    static void Vehicle(GameObject vehicle)
    {
        var animation = vehicle.AddComponent<Animation>();
        animation.AddClip(new AnimationClip { name = "move", length = 1 }, "move");
        animation.AddClip(new AnimationClip { name = "shoot", length = 1 }, "shoot");
        // Gives each ParticleSystem field of the vehicle's behaviour its own effect, named after
        // the vehicle and the field with "Type" removed. For example, a smokeType field on Tank
        // would become Tank-smoke.
        foreach (FieldInfo f in vehicle.GetComponent<MonoBehaviour>().GetType().GetFields())
            if (f.FieldType == typeof(ParticleSystem)) f.SetValue(vehicle.GetComponent<MonoBehaviour>(), Effect(vehicle.name + "-" + f.Name.Replace("Type", ""), 2, true));
    }

    static ParticleSystem Effect(string name, float duration, bool sound)
    {
        GameObject go = Engine.Prefab(name);
        go.AddComponent<Renderer>();
        if (sound) go.AddComponent<AudioSource>();
        var effect = go.AddComponent<ParticleSystem>();
        effect.duration = duration;
        return effect;
    }

    static GameObject Bullet(string name, float minDamage, float maxDamage)
    {
        GameObject go = Engine.Prefab(name);
        go.AddComponent<AudioSource>();
        var bullet = Art(go.AddComponent<AKMGBulletBehaviour>());
        bullet.minDamage = minDamage;
        bullet.maxDamage = maxDamage;
        // Every Effect call makes a new prefab, so AK and MG bullets each get their own Dust,
        // Blood and Sparks, even though the names are the same.
        bullet.floorExplosion = Effect("Dust", 1, false);
        bullet.bloodExplosion = Effect("Blood", 1, false);
        bullet.sparkExplosion = Effect("Sparks", 1, false);
        return go;
    }

    static GameObject Rocket()
    {
        GameObject go = Engine.Prefab("Rocket");
        go.AddComponent<AudioSource>();
        go.AddComponent<Renderer>();
        var rocket = go.AddComponent<BZBulletController>();
        // Rockets fly at speed 40, with a smoke trail, explosion smoke, and an explosion that has
        // sound.
        rocket.speed = 40;
        rocket.smokeType = Effect("RocketSmoke", 2, false);
        rocket.explosionSmokeType = Effect("ExplosionSmoke", 2, false);
        rocket.explosionType = Effect("Explosion", 1, true);
        return go;
    }
}
