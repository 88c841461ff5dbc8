/*
 * Tests of level pieces and of the end-of-level flow, each built on GameTest's small level.
 * LevelPartsTests adds pieces to a loaded level, or through the parts hook to every load of it,
 * moves the player with Walk and checks lifts, floors, doors, combined walls, the flashlight,
 * debris, footsteps and the sound manager. LevelCompleteTests drives the trigger at x 100 and
 * checks the analytics event, the unlocked level and the switch to LoadLevelScreen.
 * LevelCompletePanelTests builds that screen's panel in its own Build and checks coins, rewarded
 * videos and interstitial rules through the ads Appodeal shows.
 */
using System;
using System.Linq;
using AppodealAds.Unity.Api;
using CnControls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class LevelPartsTests : GameTest
{
    /// <summary>
    /// Null by default; a test sets it before loading so that its pieces are built again each time
    /// the level reloads.
    /// </summary>
    Action parts; // scene objects added to each level as it loads

    protected override void Build(string scene)
    {
        base.Build(scene);
        // Runs after the base build, so the level's player, floor and singletons already exist
        // when the parts are added.
        parts?.Invoke();
    }

    /// <summary>
    /// Moves the player straight to (x, y, 0) and runs one frame so triggers see the new place; y 0
    /// is the floor's top.
    /// </summary>
    internal static void Walk(float x, float y = 0)
    {
        Player.position = new Vector3(x, y, 0);
        UnityHost.Frame();
    }

    /// <summary>
    /// A trigger box at the given place; setup runs inside Make, so it is done before Awake.
    /// </summary>
    static T Box<T>(string name, Vector3 at, Action<T> setup) where T : Component
    {
        return Make<T>(name, c =>
        {
            c.transform.position = at;
            Add<BoxCollider>(c.gameObject, b => b.isTrigger = true);
            setup(c);
        });
    }

    static GameObject Child(string name, Component parent) { return Node(name, parent.transform).gameObject; }

    /// <summary>
    /// A lift at x 20 and height y, with its trigger box one unit above; end and speed go to the
    /// trigger.
    /// </summary>
    static lift Lift(float y, float end, float speed)
    {
        var l = Make<lift>("lift", l =>
        {
            l.transform.position = new Vector3(20, y, 0);
            l.liftID = 1;
            // Kinematic, so physics does not move the lift.
            Add<Rigidbody>(l.gameObject, r => r.isKinematic = true);
            l.monitor = Add<MeshRenderer>(Child("monitor", l));
            l.LiftCollider_L = Add<BoxCollider>(Child("wallL", l));
            l.LiftCollider_R = Add<BoxCollider>(Child("wallR", l));
        });
        Box<liftTrigger>("liftTrigger", new Vector3(20, y + 1, 0), t => { t.lift = l; t.endPosition = end; t.speed = speed; });
        return l;
    }

    /// <summary>
    /// The monitor's state is read as the texture offset of _MainTex.
    /// </summary>
    static Vector2 Monitor(lift l) { return l.monitor.material.GetTextureOffset("_MainTex"); }

    [Fact]
    public void A_lift_flashes_its_monitor_warning_then_rises_to_its_end_height()
    {
        Load("Level_1");
        // Starts at 0, ends at 3, speed 2.
        var l = Lift(0, 3, 2);
        // The same 1.2 s wait that Begin uses before the player acts in a level.
        UnityHost.Run(1.2f);
        Walk(20);
        // On entering, the offset switches to (0.5, 0) as the warning; a second later it is (0.5,
        // 0.5) and the lift has still not moved.
        Assert.Equal(new Vector2(0.5f, 0), Monitor(l));
        UnityHost.Run(1);
        Assert.Equal(new Vector2(0.5f, 0.5f), Monitor(l));
        Assert.Equal(0, l.transform.position.y);
        // 3 units at a steady speed of 2 take 1.5 s, so 2 s leaves slack; the end may be overshot
        // by at most 0.05.
        UnityHost.Run(2);
        Assert.InRange(l.transform.position.y, 3, 3.05f);
        Assert.Equal(new Vector2(0, 0.5f), Monitor(l));
    }

    [Fact]
    public void A_lift_above_its_end_goes_down_with_its_side_walls_up_only_while_it_moves()
    {
        Load("Level_1");
        // Starts at 4 and goes down to 0 at speed 4: about one second of travel once it starts.
        var l = Lift(4, 0, 4);
        Func<bool> walls = () => l.LiftCollider_L.enabled && l.LiftCollider_R.enabled;
        UnityHost.Frame();
        // The player stands on the lift's top at y 4, inside its trigger.
        Walk(20, 4);
        Assert.False(walls());
        // After 1.3 s the lift is partway down with both walls enabled; one second more brings it
        // to 0 (allowing 0.1 below) with both walls off.
        UnityHost.Run(1.3f);
        Assert.InRange(l.transform.position.y, 1, 3.9f);
        Assert.True(walls());
        UnityHost.Run(1);
        Assert.InRange(l.transform.position.y, -0.1f, 0);
        Assert.False(l.LiftCollider_L.enabled || l.LiftCollider_R.enabled);
    }

    [Fact]
    public void Floors_switch_layers_and_a_revive_restarts_on_the_checkpoint_floor_with_the_lift_in_place()
    {
        GameObject[] meshes = null;
        // Set before the first load so the floor manager, lift, floor trigger and checkpoint are
        // built on both loads; meshes is reassigned each time, so the later checks see the second
        // load's objects.
        parts = () =>
        {
            var floors = new[] { 1, 2 }.Select(n => new FloorManager.Floors { floor = n, model = new GameObject("floor" + n) }).ToList();
            meshes = floors.Select(f => Node("mesh", f.model.transform).gameObject).ToArray();
            Make<FloorManager>("FloorManager", m => { m.floors = floors; m.DefaultFloor = 1; });
            var l = Lift(0, 4, 4);
            Box<FloorCollider>("floor2", new Vector3(17, 4, 0), f => f.floor = 2);
            Box<LiftRevives>("checkpoint", new Vector3(20, 4.5f, 0), r => { r.LiftTransform = l.transform; r.LiftSpeed = r.LiftEndPosition = 4; });
        };
        int[] first = { 8, 9 }, second = { 9, 8 }; // "flur" and "background" layers
        Load("Level_1");
        UnityHost.Frame();
        // On floor 1 the first floor's mesh is on 8 and the second's on 9; on floor 2 they swap.
        Assert.Equal(first, meshes.Select(m => m.layer));
        Walk(20);
        // 2.5 s lets the lift rise from 0 to 4 at speed 4.
        UnityHost.Run(2.5f);
        // Stepping off the lift onto the floor-2 trigger at x 17, y 4 swaps the layers; the player
        // then returns to the checkpoint box above the lift.
        Walk(17, 4);
        Assert.Equal(second, meshes.Select(m => m.layer));
        Walk(20, 4);

        MyPlayerSettings.instance.SetRivive = true; // as the dead panel's revive does
        // After the reload, the floor, the lift's raised height and the player's place on the
        // checkpoint are all restored.
        Load("Level_1");
        UnityHost.Frame();
        Assert.Equal(second, meshes.Select(m => m.layer));
        Assert.InRange(GameObject.Find("lift").transform.position.y, 4, 4.1f);
        Assert.True(Vector3.Distance(new Vector3(20, 4, 0), Player.position) < 0.1f);
    }

    [Fact]
    public void Doors_open_for_the_player_but_not_for_a_monster()
    {
        Load("Level_1");
        // Doors at x 30 with a monster placed inside them: for it they stay shut, and only the
        // player's arrival disables the collider and sets door_open on both animators.
        var doors = Box<doorsAnimation>("doors", new Vector3(30, 1, 0), d =>
        {
            d.DoorLeft = Add<Animator>(Child("left", d));
            d.DoorRight = Add<Animator>(Child("right", d));
            d.DoorCollider = Add<BoxCollider>(Child("door", d));
        });
        LevelCompleteTests.Spawn(monsterPrefab, 30);
        UnityHost.Frame();
        Assert.True(doors.DoorCollider.enabled && !doors.DoorLeft.GetBool("door_open"));
        Walk(30);
        Assert.False(doors.DoorCollider.enabled);
        Assert.True(doors.DoorLeft.GetBool("door_open") && doors.DoorRight.GetBool("door_open"));
    }

    [Fact]
    public void Walls_combine_into_one_mesh_each_piece_at_its_place_and_the_pieces_hide()
    {
        // One triangle used for both pieces.
        var piece = new Mesh { vertices = new[] { Vector3.zero, Vector3.up, Vector3.right } };
        var walls = Make<CombineMesh>("walls");
        var a = Make<MeshFilter>("wallA", f => { f.sharedMesh = piece; f.transform.position = new Vector3(70, 0, 2); }, walls.transform);
        var b = Make<MeshFilter>("wallB", f => { f.sharedMesh = piece; f.transform.position = new Vector3(74, 0, 2); }, walls.transform);
        UnityHost.Frame();
        // Combined vertices are the pieces' world positions in child order: A's three offset by
        // (70, 0, 2), then B's by (74, 0, 2); the walls object sits at the origin.
        Assert.Equal(piece.vertices.Select(v => v + new Vector3(70, 0, 2)).Concat(piece.vertices.Select(v => v + new Vector3(74, 0, 2))),
            walls.GetComponent<MeshFilter>().mesh.vertices);
        // The walls object stays active while both pieces are switched off.
        Assert.True(walls.gameObject.activeSelf && !a.gameObject.activeSelf && !b.gameObject.activeSelf);
    }

    [Fact]
    public void The_flashlight_beam_stretches_to_the_floor_within_range_and_the_lamp_follows_its_point()
    {
        Load("Level_1");
        var hand = GameObject.Find("RightHandGunTransform").transform;
        // The first check runs with no frame in between, so the lamp already stands on its point
        // when created; the last check shows it following the hand after the player moves.
        var lamp = Make<flashLightLamp>("lamp", l => l.Point = hand.gameObject).transform;
        Assert.Equal(hand.position, lamp.position);
        var beam = Make<flashlight>("beam", f =>
        {
            f.transform.position = new Vector3(5, 3, 0);
            // Rotated 90 degrees about X, the beam points straight down from 3 units above the
            // floor's top.
            f.transform.rotation = Quaternion.Euler(90, 0, 0);
            f.VolumeLight = Add<LineRenderer>(f.gameObject, r => r.positionCount = 3);
        });
        UnityHost.Frame();
        // The far point is 3 along the beam's local axis, the distance to the floor, and the start
        // width is expected to be 6.
        Assert.Equal(new Vector3(0, 0, 3), beam.VolumeLight.GetPosition(2));
        Assert.Equal(6, beam.VolumeLight.startWidth);
        // Raised to 8 above the floor, the beam is expected to have an end width of 6 after the
        // next frame.
        beam.transform.position = new Vector3(5, 8, 0);
        Walk(40);
        Assert.Equal(6, beam.VolumeLight.endWidth);
        Assert.Equal(hand.position, lamp.position);
    }

    [Fact]
    public void Debris_disappears_five_to_ten_seconds_after_it_falls()
    {
        // Both checks use Unity's object truth test, which turns false once the object is
        // destroyed: alive at 4.9 s, gone by 10.1 s.
        var debris = Make<forse>("debris", d => Add<Rigidbody>(d.gameObject));
        UnityHost.Run(4.9f);
        Assert.True(debris);
        UnityHost.Run(5.2f);
        Assert.False(debris);
    }

    [Fact]
    public void Footsteps_sound_on_the_floor_only_at_a_run_and_on_stairs_from_a_walk()
    {
        var step = new AudioClip();
        Load("Level_1");
        UnityHost.Run(1.2f);
        // A small trigger under the player carries the foot sound; the stairs box, tagged stairs,
        // stands at x 10 with its top at y 0.5.
        var foot = Make<footStepsSound>("foot", f => { f.runStep = step; Add<BoxCollider>(f.gameObject, c => { c.isTrigger = true; c.size = Vector3.one * 0.2f; }); }, Player).transform;
        Make<BoxCollider>("stairs", c => c.transform.position = new Vector3(10, 0, 0)).tag = "stairs";
        // Dips the foot to height y, then lifts it one unit, a frame each, and returns the running
        // total of step one-shots.
        Func<float, int> stepOn = y =>
        {
            foot.localPosition = new Vector3(0, y, 0);
            UnityHost.Frame();
            foot.localPosition = Vector3.up;
            UnityHost.Frame();
            return UnityHost.OneShots.Count(c => c == step);
        };
        // Horizontal input is held at 1 for the whole test.
        CnInputManager.SetAxis("Horizontal", 1);
        // Counts add up: none on the floor at the start, one on the stairs with the foot at 0.5,
        // and one more on the floor after half a second.
        Assert.Equal(0, stepOn(0));
        Walk(10);
        Assert.Equal(1, stepOn(0.5f));
        UnityHost.Run(0.5f);
        Assert.Equal(2, stepOn(0));
    }

    [Fact]
    public void The_sound_manager_plays_loops_apart_from_the_music_and_fades_only_the_music()
    {
        Load("Level_1");
        UnityHost.Frame();
        var fire = new AudioClip();
        var sound = SoundManager.instance;
        // Index 1 is the music source and index 2 the loop source.
        var sources = sound.GetComponents<AudioSource>();
        sound.PlayLoopShot(fire, 0.3f);
        Assert.True(sources[2].isPlaying && sources[2].clip == fire && sources[1].isPlaying && sources[1].clip == clip);
        // After a 0.6 s fade the music is down to 0.01 or less, while the loop keeps its 0.3.
        sound.fadeMusic();
        UnityHost.Run(0.6f);
        Assert.True(sources[1].volume <= 0.01f && sources[2].volume == 0.3f);
        sound.StopLoopShot();
        Assert.False(sources[2].isPlaying);
    }
}

public class LevelCompleteTests : GameTest
{
    /// <summary>
    /// Instantiates the prefab at x on the floor and returns its MobBehaviour; LevelPartsTests uses
    /// it too.
    /// </summary>
    internal static MobBehaviour Spawn(GameObject prefab, float x)
    {
        var mob = Object.Instantiate(prefab);
        mob.transform.position = new Vector3(x, 0, 0);
        return mob.GetComponent<MobBehaviour>();
    }

    static void Begin(int level)
    {
        Load("Level_" + level);
        // Set after the load, since this is the number the level end reports and unlocks from,
        // e.g. 3 unlocks Level_4.
        MyPlayerSettings.instance.CurrentLevel = level; // as the level list sets it
        UnityHost.Run(1.2f);
    }

    static void AssertCompleted(int level)
    {
        // Assert.Single fails on no event and on several, so a second report fails as well.
        var e = Assert.Single(UnityHost.AnalyticsEvents);
        Assert.Equal(("level_complete", (object)level), (e.Key, e.Value["level_index"]));
    }

    [Fact]
    public void Reaching_the_end_unlocks_the_next_level_reports_it_fades_and_loads_the_level_screen()
    {
        Begin(3);
        MyPlayerSettings.instance.currentGunId = 2;
        LevelPartsTests.Walk(100);
        AssertCompleted(3);
        // Level 4 is unlocked and the chosen gun 2 goes back to 1.
        Assert.Equal((1, 1), (PlayerPrefs.GetInt("Level_4"), MyPlayerSettings.instance.currentGunId));
        var fade = GameObject.Find("BlackScreen(Clone)").GetComponentInChildren<Image>();
        // The fade image starts enabled and catching raycasts.
        Assert.True(fade.enabled && fade.raycastTarget);
        // 1.1 s in, the fade shows and the music is faded but the scene has not changed; 0.1 s
        // later LoadLevelScreen is active and still only one event was sent.
        UnityHost.Run(1.1f);
        Assert.True(fade.color.a > 0 && SoundManager.instance.GetComponents<AudioSource>()[1].volume <= 0.01f);
        Assert.Equal("Level_3", Scene);
        UnityHost.Run(0.1f);
        Assert.Equal("LoadLevelScreen", Scene);
        Assert.Single(UnityHost.AnalyticsEvents);
    }

    [Fact]
    public void The_level_end_waits_for_a_visible_monster_to_die_and_ignores_far_ones()
    {
        Begin(2);
        // The near monster stands 5 past the end and holds it up; the far one at 150 does not.
        var near = Spawn(monsterPrefab, 105);
        Spawn(monsterPrefab, 150);
        LevelPartsTests.Walk(100);
        UnityHost.Run(2.5f);
        Assert.Empty(UnityHost.AnalyticsEvents);
        Assert.Equal(0, PlayerPrefs.GetInt("Level_3"));
        // 10 damage kills the near monster; 2.1 s later the level is reported and Level_3
        // unlocked, and 1.3 s after that the level screen loads.
        near.wound(10, false, 0);
        UnityHost.Run(2.1f);
        AssertCompleted(2);
        Assert.Equal(1, PlayerPrefs.GetInt("Level_3"));
        UnityHost.Run(1.3f);
        Assert.Equal("LoadLevelScreen", Scene);
    }

    [Fact]
    public void A_boss_death_ends_the_level_once_its_death_has_played_out()
    {
        Begin(5);
        // The boss is built from its own prefab at x 30, far from the level end.
        var boss = Spawn(Monster(MobBehaviour.MobName.monsterBoss1), 30);
        UnityHost.Frame();
        // The report comes on the kill, but the scene changes only after more than 8 s.
        boss.wound(1000, false, 0);
        AssertCompleted(5);
        UnityHost.Run(8);
        Assert.True(boss.gameObject.activeInHierarchy); // the body stays
        Assert.Equal("Level_5", Scene);
        UnityHost.Run(0.3f);
        Assert.Equal("LoadLevelScreen", Scene);
    }
}

public class LevelCompletePanelTests : GameTest
{
    /// <summary>
    /// Builds the level-complete screen only for LoadLevelScreen: a loader with the sound manager,
    /// UIButtons with the shop prefab, and the panel.
    /// </summary>
    protected override void Build(string scene)
    {
        base.Build(scene);
        if (scene != "LoadLevelScreen") return;
        Make<playerSettingsLoader>("playerSettingsLoader", l => l.soundManager = soundManager);
        var ui = Make<UIButtons>("UIButtons", u => u.shopPanel = shopPanelPrefab);
        var panel = ui.levelCompletedPanel = new GameObject("levelCompletePanel");
        // The panel is filled while inactive, so LevelCompletePanel's Awake sees its texts,
        // buttons and localizationManager when the panel is switched on.
        panel.SetActive(false);
        foreach (var name in new[] { "coinsCollectedCountInt", "killsCountInt", "levelCompletedPanelText", "CoinsCollectedText", "xCoinsText", "continueButtonText", "killsText" })
            Make<TextMeshProUGUI>(name, null, panel.transform);
        Make<Image>("x2Coinsimage", null, panel.transform);
        var x2 = Make<Button>("x2CoinsButton", null, panel.transform);
        // Continue closes the panel through UIButtons; x2 asks for a rewarded video.
        Make<Button>("continueButton", null, panel.transform).onClick.AddListener(ui.closeLevelCompletedPanel);
        x2.onClick.AddListener(Add<LevelCompletePanel>(panel, c => c.localizationManager = localizationManager).showRewardedVideo);
        panel.SetActive(true);
    }

    static void Press(string button) { Find<Button>(button).onClick.Invoke(); }
    static string Text(string name) { return Find<TextMeshProUGUI>(name).text; }
    /// <summary>
    /// True when a copy of the shop panel exists in the scene.
    /// </summary>
    static bool Shop { get { return GameObject.Find("shopPanel(Clone)"); } }

    [Fact]
    public void The_panel_shows_kills_and_coins_doubles_them_after_a_rewarded_video_and_continue_banks_them()
    {
        // The ads object is made first and later serves as the rewarded-video listener.
        var listener = Make<ads>("ads", a => a.appKey = "key");
        PlayerPrefs.SetInt("Coins", 100);
        Load("Level_1");
        UnityHost.Frame();
        // One kill in Level_1 shows as 1 kill and 15 coins.
        LevelCompleteTests.Spawn(monsterPrefab, 5).wound(10, false, 0);
        Load("LoadLevelScreen");
        Assert.Equal(("Level completed", "1", "15<sprite=2>"), (Text("levelCompletedPanelText"), Text("killsCountInt"), Text("coinsCollectedCountInt")));
        Assert.True(Find<Button>("x2CoinsButton").interactable);

        Appodeal.setRewardedVideoCallbacks(null); // a video closed early: no reward
        Press("x2CoinsButton");
        UnityHost.Run(0.2f);
        Assert.Equal("15<sprite=2>", Text("coinsCollectedCountInt"));
        // With the listener back, the second video pays: 15 doubles to 30 and x2 turns off.
        Appodeal.setRewardedVideoCallbacks(listener);
        Press("x2CoinsButton");
        UnityHost.Run(0.2f);
        Assert.Equal("30<sprite=2>", Text("coinsCollectedCountInt"));
        Assert.False(Find<Button>("x2CoinsButton").interactable);
        Press("continueButton");
        // Continue banks the doubled coins: 100 + 30 = 130.
        Assert.Equal(130, PlayerPrefs.GetInt("Coins"));
        Assert.False(GameObject.Find("levelCompletePanel"));
        Assert.True(Shop); // the rewarded video put off the next interstitial
        Assert.Equal(new[] { Appodeal.REWARDED_VIDEO, Appodeal.REWARDED_VIDEO }, Appodeal.shownAds);
    }

    [Fact]
    public void Closing_the_panel_shows_an_interstitial_only_when_loaded_and_due_and_then_the_shop()
    {
        // With no ads object and nothing collected, x2 is off and continue goes straight to the
        // shop.
        Load("Level_1");
        Load("LoadLevelScreen");
        Assert.False(Find<Button>("x2CoinsButton").interactable);
        Press("continueButton");
        Assert.True(Shop);

        Appodeal.initialize("key", Appodeal.REWARDED_VIDEO); // only a rewarded video has loaded
        Load("LoadLevelScreen");
        Press("continueButton");
        Assert.True(Shop);
        Assert.Empty(Appodeal.shownAds);

        Make<ads>("ads", a => a.appKey = "key");
        // With an ads object and an interstitial loaded, continue shows it and the shop appears a
        // second later.
        Load("LoadLevelScreen");
        Press("continueButton");
        Assert.Equal(new[] { Appodeal.INTERSTITIAL }, Appodeal.shownAds);
        Assert.False(Shop);
        UnityHost.Run(1);
        Assert.True(Shop);
        // Compared with Time.time after that second, so the next showing is expected 60 s from
        // then, within two decimals.
        Assert.Equal(Time.time + 60, ads.nextAdsshowingTime, 2);

        Load("LoadLevelScreen"); // within the interval
        Press("continueButton");
        Assert.True(Shop);
        Assert.Single(Appodeal.shownAds);

        // Past the interval, the no-ads flag alone keeps the interstitial away.
        UnityHost.Run(61);
        MyPlayerSettings.instance.AdsDisabled = true; // as the no-ads purchase does
        Load("LoadLevelScreen");
        Press("continueButton");
        Assert.True(Shop);
        Assert.Single(Appodeal.shownAds);
    }
}
