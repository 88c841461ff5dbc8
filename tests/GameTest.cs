/*
 * Builds the shared world each game test starts from. The constructor resets the host and the
 * game's static flags, builds the prefabs (pool, sound manager, bullet, guns, monster and panels)
 * for this test instance, and hooks SceneManager.sceneLoaded so every later load runs the virtual
 * Build, which fills scenes named Level_ through Level. Make and Level create objects inactive and
 * switch them on last, so each component's Awake sees the fields its setup lambda assigned and the
 * prefab references Level hands out. Tests move time with Load, UnityHost.Frame and Until, and
 * reach objects by name through Find, Player and Scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for a test: a fresh engine, the game's prefabs with blank placeholders for art and
/// sound, and the objects of each scene, built when SceneManager loads it.
/// </summary>
public abstract class GameTest
{
    /// <summary>
    /// One mixer is handed to both MyPlayerSettings and the settings panel's changeLanguage, so
    /// both work on the same object.
    /// </summary>
    protected readonly AudioMixer mixer = new AudioMixer();
    /// <summary>
    /// Marker sprites for upPanel's full and empty health and armor points; full also serves as the
    /// weapon image for gun 2.
    /// </summary>
    protected readonly Sprite full = new Sprite { name = "full" }, empty = new Sprite { name = "empty" };
    /// <summary>
    /// Background music for LevelMusic; the sound manager test checks that the music source plays
    /// exactly this clip.
    /// </summary>
    protected readonly AudioClip clip = new AudioClip { name = "clip" };
    protected readonly GameObject localizationManager, playerSettings, simplePool, soundManager;
    /// <summary>
    /// Prefabs built once in the constructor; Level and the tests wire or instantiate these same
    /// objects, so a change here reaches every scene this instance loads.
    /// </summary>
    protected readonly GameObject bulletPrefab, sparkPrefab, killTextPrefab, monsterPrefab, settingsPanelPrefab;
    protected readonly GameObject pausePanelPrefab, deadPanelPrefab, shopPanelPrefab, levelCompletePrefab;

    protected GameTest()
    {
        // The host is reset before anything is built, so the prefabs below land in a fresh engine
        // rather than one left over from an earlier test.
        UnityHost.Reset();
        // Static fields outlive a test instance, and tests run one at a time in one process, so
        // each is put back to a fixed starting value here.
        player.isAlive = false;
        shoting.shoot = false;
        ShopManager.defaultItem = 0;
        ShopManager.TryFreeItemId = ShopManager.TryFreeItemTab = -1;
        ads.RewardedVideoFinished = false;
        ads.nextAdsshowingTime = 0;
        upPanel.isWeaponsScrollPanelActive = upPanel.hideWeaponsScrollPanel = false;

        // The dictionary is read from dictionary.xml next to the test assembly; if the file is not
        // copied there, File.ReadAllText throws and every test fails in this constructor.
        localizationManager = Add<LocalizationManager>(Prefab("LocalizationManager"),
            l => l.dictionary = new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "dictionary.xml")))).gameObject;
        simplePool = Add<SimplePool>(Prefab("SimplePool")).gameObject;
        soundManager = Prefab("SoundManager");
        Add<SoundManager>(soundManager);
        // Three AudioSources: the tests read index 1 as the music source and index 2 as the
        // looping source, so both the count and the order matter.
        for (int i = 0; i < 3; i++) Add<AudioSource>(soundManager);

        // The spark is built before the bullet and the monster because their spark and particle
        // fields point at it.
        sparkPrefab = Prefab("spark");
        Add<ParticleSystem>(sparkPrefab);
        Add<BulletSparks>(sparkPrefab);
        bulletPrefab = Prefab("bullet");
        Add<bullet>(bulletPrefab, b =>
        {
            b.thisRenderer = Add<MeshRenderer>(bulletPrefab);
            // -1 sets every bit of the mask, so no layer is left out of it.
            b.mask = -1;
            b.metalSpark = sparkPrefab;
            b.bulletCanRicoshet = true;
        });
        playerSettings = Add<MyPlayerSettings>(Prefab("MyPlayerSettings"), s =>
        {
            s.audioMixer = mixer;
            // Starts on gun 1, the only unlocked gun; completing a level is expected to bring
            // currentGunId back to 1.
            s.currentGunId = 1;
            // Gun ids double as damage, so the pistol deals 1, the laser 2 and the minigun 3.
            s.GunsList = new List<MyPlayerSettings.Guns> { Gun(1, "pistol", true), Gun(2, "laser", false), Gun(3, "minigun", false) };
        }).gameObject;
        killTextPrefab = Prefab("killText");
        Add<TextMesh>(killTextPrefab);
        // A fall curve from 1 at time 0 down to 0 at time 1.
        Add<killsText>(killTextPrefab, k => k.TextFallCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(1, 0)));
        // Monster reads killTextPrefab and sparkPrefab, so it must run after both are set, or the
        // monster's kill text and particle fields would be null.
        monsterPrefab = Monster(MobBehaviour.MobName.monster2);

        // The settings panel comes before the pause and dead panels, which both reference it.
        settingsPanelPrefab = Prefab("settingsPanel");
        Add<changeLanguage>(settingsPanelPrefab, c =>
        {
            foreach (var label in new[] { "settingPanelText", "LanguageText", "MusikText", "SfxText" }) Label(label, settingsPanelPrefab);
            c.audioMixer = mixer;
            c.localizationManager = localizationManager;
            c.dropdown = Add<TMP_Dropdown>(Prefab("dropdown", settingsPanelPrefab.transform));
            // Both volume sliders start at 0.9.
            c.SfxSlider = Add<Slider>(Prefab("SfxSlider", settingsPanelPrefab.transform), s => s.value = 0.9f);
            c.MusicSlider = Add<Slider>(Prefab("MusicSlider", settingsPanelPrefab.transform), s => s.value = 0.9f);
        });
        pausePanelPrefab = Prefab("pausePanel");
        Add<PausePanel>(pausePanelPrefab, p =>
        {
            foreach (var label in new[] { "PausePanelText", "resumeButtonText", "restartButtonText", "optionsButtonText", "exitButtonText" })
                Label(label, pausePanelPrefab);
            foreach (var button in new[] { "closePausePanelButton", "resumePausePanelButton", "restartPausePanelButton", "ExitPausePanelButton" })
                Add<Button>(Prefab(button, pausePanelPrefab.transform));
            p.settingsPanel = settingsPanelPrefab;
            p.localizationManager = localizationManager;
        });
        deadPanelPrefab = Prefab("deadPanel");
        Add<deadPanel>(deadPanelPrefab, d =>
        {
            foreach (var label in new[] { "diedScreenText", "diedPanelText", "reviveHereButtonText", "restartLevelText", "reviveFreeButtonText", "optionsButtonText", "exitButtonText" })
                Label(label, deadPanelPrefab);
            foreach (var button in new[] { "RestartLevelDeathPanelButton", "ExitLevelDeathPanelButton", "closeDeathPanelButton" })
                Add<Button>(Prefab(button, deadPanelPrefab.transform));
            Add<Image>(Prefab("reviveFreeImageButton", deadPanelPrefab.transform));
            d.ButtonsPanel = Prefab("ButtonsPanel", deadPanelPrefab.transform);
            d.reviveHereButton = Add<Button>(Prefab("reviveHereButton", deadPanelPrefab.transform)).gameObject;
            d.reviveFreeButton = Add<Button>(Prefab("reviveFreeButton", deadPanelPrefab.transform)).gameObject;
            d.revivesCount = Add<Text>(Prefab("revivesCount", deadPanelPrefab.transform));
            d.BlackScreen = Prefab("deathBlackScreen", deadPanelPrefab.transform);
            Add<Image>(Prefab("image", d.BlackScreen.transform));
            d.settingsPanel = settingsPanelPrefab;
            d.localizationManager = localizationManager;
        });
        // The shop and level-complete panels are bare objects; the tests only check whether a copy
        // named shopPanel(Clone) exists.
        shopPanelPrefab = Prefab("shopPanel");
        levelCompletePrefab = Prefab("levelCompletePanel");

        // Subscribed per instance: each load after this point calls the virtual Build, so a
        // subclass can add its own pieces to that scene.
        SceneManager.sceneLoaded += (scene, mode) => Build(scene.name);
    }

    /// <summary>Builds a scene when it loads; every level is the same small level here.</summary>
    protected virtual void Build(string scene)
    {
        // Only names starting with Level_ get objects; any other scene, such as LoadLevelScreen,
        // stays empty unless a subclass adds to it.
        if (scene.StartsWith("Level_")) Level();
    }

    protected static void Load(string scene)
    {
        // A non-additive LoadScene finishes on the next frame, so one frame runs before the caller
        // checks the new scene.
        SceneManager.LoadScene(scene);
        UnityHost.Frame();
    }

    protected static GameObject Prefab(string name, Transform parent = null) { return UnityHost.Prefab(name, parent); }

    protected static T Add<T>(GameObject go, Action<T> setup = null) where T : Component
    {
        // On an active object AddComponent runs Awake before setup, so fields assigned by setup
        // come too late for Awake; Make covers that case.
        var c = go.AddComponent<T>();
        setup?.Invoke(c);
        return c;
    }

    /// <summary>A scene object built inactive, so that Awake sees its fields, as in a loaded scene.</summary>
    protected static T Make<T>(string name, Action<T> setup = null, Transform parent = null) where T : Component
    {
        var go = new GameObject(name);
        // Inactive until setup is done, so Awake is put off until SetActive(true).
        go.SetActive(false);
        // Parenting happens before the component is added, with worldPositionStays false so local
        // values stay as given; under an inactive parent Awake waits further, until that parent is
        // switched on.
        if (parent != null) go.transform.SetParent(parent, false);
        var c = Add(go, setup);
        go.SetActive(true);
        return c;
    }

    protected static Transform Node(string name, Transform parent)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent, false);
        return go.transform;
    }

    protected static TextMeshProUGUI Label(string name, GameObject prefab = null)
    {
        // Without a prefab the label is a loose object in the scene; with one it becomes a child
        // of that prefab.
        return Add<TextMeshProUGUI>(prefab == null ? new GameObject(name) : Prefab(name, prefab.transform));
    }

    /// <summary>
    /// GameObject.Find returns null for a missing or inactive name, so such an object surfaces here
    /// as a NullReferenceException.
    /// </summary>
    protected static T Find<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
    protected static Transform Player { get { return GameObject.Find("player").transform; } }
    protected static string Scene { get { return SceneManager.GetActiveScene().name; } }

    /// <summary>Runs frames until done, failing after a thousand.</summary>
    protected static void Until(Func<bool> done)
    {
        // done is checked before each frame, so a condition that is already true runs no frame;
        // after 1000 frames the assertion fails.
        for (int i = 0; !done(); i++, UnityHost.Frame()) Assert.True(i < 1000, "timed out");
    }

    protected static MyPlayerSettings.Guns Gun(int id, string name, bool unlocked)
    {
        // Each gun is a prefab with a trigger box tagged gun, a GunFire and a GunSpotlight child.
        var gun = Prefab(name);
        Add<BoxCollider>(gun, c => c.isTrigger = true);
        gun.tag = "gun";
        Add<GunFire>(gun);
        Prefab("GunSpotlight", gun.transform);
        // Fire rate, bullet speed and bullet life are the same for every gun; only name, id,
        // damage, unlock state differ, e.g. Gun(2, "laser", false) is locked with damage 2.
        return new MyPlayerSettings.Guns { Name = name, id = id, damage = id, fireRate = 0.2f, bulletSpeed = 20, BulletLiveTime = 1, GunPrefab = gun, isUnlocked = unlocked, isRightHand = true };
    }

    /// <summary>A monster facing -X: forward 90 and backward 270 degrees, walking along its forward axis.</summary>
    protected GameObject Monster(MobBehaviour.MobName kind)
    {
        var monster = Prefab("monster");
        monster.tag = "enemy";
        monster.transform.rotation = Quaternion.Euler(0, 270, 0);
        Add<Rigidbody>(monster);
        Add<SphereCollider>(monster, c => c.center = new Vector3(0, 0.5f, 0));
        Add<Animator>(monster);
        var body = Prefab("body", monster.transform);
        // The body, tagged enemyHealth, carries the death trigger and HealfCollider; the spike
        // carries its own trigger and monsterSpike.
        body.tag = "enemyHealth";
        var spike = Prefab("spike", monster.transform);
        Add<MobBehaviour>(monster, m =>
        {
            m.mobName = kind;
            m.forwardDirection = 90;
            m.backwardDirection = 270;
            m.moveDirrection = MobBehaviour.MoveDirrection.z;
            m.RenderMesh = Add<MeshRenderer>(monster);
            m.DeathCollider = Add<CapsuleCollider>(body, c => { c.isTrigger = true; c.center = new Vector3(0, 1, 0); });
            Add<HealfCollider>(body);
            m.SpikeCollider = Add<SphereCollider>(spike, c => { c.isTrigger = true; c.radius = 1; c.center = new Vector3(0, 1, 0); });
            Add<monsterSpike>(spike);
            m.JNT_Hip = Prefab("JNT_Hip", monster.transform).transform;
            m.killText = killTextPrefab;
            // Every particle field, for every weapon kind, uses the same spark prefab.
            m.woundParticles = m.deathParticles = m.FireWoundParticles = m.FireDeathParticles = m.plasmaGunParticles = sparkPrefab;
            m.LaserGunWoundParticles = m.LaserGunDeathParticles = m.BazukaGunWoundParticles = m.BazukaGunDeathParticles = sparkPrefab;
        });
        return monster;
    }

    /// <summary>
    /// A small level: the singletons, a floor, the player facing +X at the origin with the joystick,
    /// the HUD, the scene camera, the level end at x = 100 and the UIButtons with their panels.
    /// </summary>
    protected void Level()
    {
        // The root stays inactive while it is filled: Make switches each child on, but none is
        // active in the hierarchy, so no Awake runs until the root is switched on at the end, when
        // every cross reference is already set.
        var level = new GameObject("level");
        level.SetActive(false);
        Transform root = level.transform;
        // The loader gets the three singleton prefabs built in the constructor.
        Make<playerSettingsLoader>("playerSettingsLoader", l =>
        {
            l.playerSettings = playerSettings;
            l.simplePool = simplePool;
            l.soundManager = soundManager;
        }, root);
        // The floor is 400 by 1 by 20 centred at y -0.5, so its top is at y 0 and it spans x -200
        // to 200, under the level end at x 100.
        var floor = Make<BoxCollider>("floor", f => { f.size = new Vector3(400, 1, 20); f.transform.position = new Vector3(0, -0.5f, 0); }, root);
        floor.tag = "flur";

        // UIButtons is made before the player, whose uibuttons field points at it.
        var uiButtons = Make<UIButtons>("UIButtons", u =>
        {
            u.pausePanel = pausePanelPrefab;
            u.DeadPanelCanvas = deadPanelPrefab;
            u.shopPanel = shopPanelPrefab;
            u.settingsPanel = settingsPanelPrefab;
            u.levelCompletedPanel = levelCompletePrefab;
        }, root);
        Make<player>("player", p =>
        {
            p.tag = "Player";
            p.transform.rotation = Quaternion.Euler(0, 90, 0);
            p.uibuttons = uiButtons;
            Add<Rigidbody>(p.gameObject);
            Add<CapsuleCollider>(p.gameObject, c => c.center = new Vector3(0, 1, 0));
            Add<Animator>(p.gameObject);
            Node("LeftHandGunTransform", p.transform);
            // The right hand holds the gun 1.2 up and 0.5 forward; the flashlight test reads this
            // node's position.
            Node("RightHandGunTransform", p.transform).localPosition = new Vector3(0, 1.2f, 0.5f);
        }, root);
        Node("Joystick Base", root);
        Node("Stick", root);

        Make<upPanel>("upPanel", u =>
        {
            u.localizationManager = localizationManager;
            u.healthPontImageFull = u.armorPontImageFull = full;
            u.healthPontImageEmpty = u.armorPontImageEmpty = empty;
            u.healthPointPrefab = Add<Image>(Prefab("healthPoint")).gameObject;
            u.armorPointPrefab = Add<Image>(Prefab("armorPoint")).gameObject;
            u.additionalHealthPrefab = Add<Text>(Prefab("additionalHealth")).gameObject;
            u.additionalArmorPrefab = Add<Text>(Prefab("additionalArmor")).gameObject;
            // Only gun 2 has a weapon image.
            u.weaponImages = new List<upPanel.WeaponImages> { new upPanel.WeaponImages { GunID = 2, Image = full } };
            var scroll = Node("ScrollViewPanel", u.transform);
            var content = Make<RectTransform>("WeaponsScrollContent", null, scroll);
            // The setup lambda runs inside Make during the same loop pass, so the buttons get 1, 2
            // and 3 even though the loop variable is shared.
            for (int id = 1; id <= 3; id++) Make<gunButtons>("gunButton" + id, b => b.GunID = id, content);
            Node("HealthPanel", u.transform);
            Node("ArmorPanel", u.transform);
            Make<Text>("gunIDText", null, u.transform);
            Make<Button>("LampButton", null, u.transform);
            Make<Image>("LampButtonImage", null, u.transform);
            Make<Button>("weaponsButton", null, u.transform);
            Make<Image>("weaponsButtonImage", null, u.transform);
            Make<TextMeshProUGUI>("lampButtonText", null, u.transform);
        }, root);

        Make<sceneCamera>("SceneCamera", c =>
        {
            c.tag = "MainCamera";
            // The camera stands 10 units back at z -10, at a height of 1.6.
            c.transform.position = new Vector3(0, 1.6f, -10);
            Add<Camera>(c.gameObject);
        }, root);
        Make<LevelCompleted>("LevelCompletedCollider", l =>
        {
            // The level end sits at x 100, one unit up; the tests reach it with Walk(100).
            l.transform.position = new Vector3(100, 1, 0);
            Add<BoxCollider>(l.gameObject, c => c.isTrigger = true);
            l.BlackScreen = Prefab("BlackScreen");
            Add<Image>(Prefab("BlackImage", l.BlackScreen.transform));
            l.LevelCompletedCanvas = levelCompletePrefab;
        }, root);
        Make<LevelMusic>("LevelMusic", m => { m.BackgroundMusic = clip; m.MusicVolume = 0.5f; }, root);
        Make<BlackScreen>("BlackScreen", b =>
        {
            b.BlackScreenCanvas = Prefab("BlackScreenCanvas");
            Add<Image>(Prefab("BlackScreenImage", b.BlackScreenCanvas.transform));
        }, root);
        // Switching the root on runs Awake for every object above in one pass, with all their
        // fields in place.
        level.SetActive(true);
    }
}
