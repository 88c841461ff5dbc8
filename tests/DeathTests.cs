/*
 * Tests the player's death and what comes after it: hits on armour and health, the death panel
 * with its ads and revives, checkpoint revives with a lift, and the pause panel with its language
 * choice. The DeathTest base builds hazards as trigger boxes one unit above the floor: Hit places
 * a monster spike for one frame, and Kill places a level bound that stays. Tap presses a panel
 * button and runs two frames for any scene reload. Across tests the shared state is saved
 * PlayerPrefs, Time.timeScale (0 while the panel's buttons are up) and whether the
 * MyPlayerSettings singleton survives a reload.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AppodealAds.Unity.Api;
using CnControls;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

/// <summary>What the death tests share: the stick, hits, the level bound and the panels' buttons.</summary>
public abstract class DeathTest : GameTest
{
    /// <summary>
    /// The panel is instantiated from its prefab, so its object carries the "(Clone)" suffix.
    /// </summary>
    protected static deadPanel Dead => Find<deadPanel>("deadPanel(Clone)");
    protected static void Walk(float x) { CnInputManager.SetAxis("Horizontal", x); }
    protected static void Pause() { Find<UIButtons>("UIButtons").Pause(); }
    /// <summary>
    /// The panel's buttons appear once the game is frozen, so timeScale reaching 0 marks the moment
    /// they can be tapped.
    /// </summary>
    protected static void UntilButtons() { Until(() => Time.timeScale == 0); }
    protected static string Caption(string name) => Find<TextMeshProUGUI>(name).text;
    /// <summary>
    /// Pips reads the sprite of every Image under a HUD panel, and Extra reads its first Text, the
    /// "+N" label for points above the pips.
    /// </summary>
    protected static Sprite[] Pips(string panel) => GameObject.Find(panel).GetComponentsInChildren<Image>().Select(i => i.sprite).ToArray();
    protected static string Extra(string panel) => GameObject.Find(panel).GetComponentInChildren<Text>().text;

    /// <summary>A trigger at x, one unit up, where the player's capsule reaches it.</summary>
    protected static T Trigger<T>(string name, float x, Action<T> setup = null) where T : Component
    {
        return Make<T>(name, t =>
        {
            t.transform.position = new Vector3(x, 1, 0);
            Add<BoxCollider>(t.gameObject, c => c.isTrigger = true);
            setup?.Invoke(t);
        });
    }

    /// <summary>Saved health on 3 pips and armour on 2.</summary>
    protected static void SetLife(int health, int armour)
    {
        // The pip counts are saved beside the points, so a life above them shows full pips plus a
        // "+N" label, e.g. 4 health on 3 pips shows "+1".
        PlayerPrefs.SetInt("playerHealfPoints", 3);
        PlayerPrefs.SetInt("playerArmorPoints", 2);
        PlayerPrefs.SetInt("11", health);
        PlayerPrefs.SetInt("12", armour);
    }

    /// <summary>A monster's spike strikes where the player stands, then withdraws.</summary>
    protected static void Hit(int damage)
    {
        var spike = Trigger<monsterSpike>("spike", Player.position.x, s => s.damage = damage);
        // One frame lets the player's capsule meet the spike, and disabling its collider
        // afterwards keeps it from striking again.
        UnityHost.Frame();
        spike.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>The player falls onto the level bound where he stands.</summary>
    protected static void Kill()
    {
        // The bound stays in place, so the player remains on it after he dies.
        Trigger<DeathCollider>("bound", Player.position.x);
        UnityHost.Frame();
    }

    /// <summary>
    /// Presses a button and runs its frame and the next, where a reloaded scene starts;
    /// <paramref name="wired"/> is the listener the scene sets on it in the inspector.
    /// </summary>
    protected static void Tap(string button, UnityAction wired = null)
    {
        var b = Find<Button>(button);
        // A greyed button fails the test here, rather than being pressed as if live.
        Assert.True(b.interactable);
        if (wired != null) b.onClick.AddListener(wired);
        b.onClick.Invoke();
        UnityHost.Frame();
        // The first frame handles the click; the second runs any reloaded scene's Start methods.
        UnityHost.Frame();
    }

    protected static void ReviveHere()
    {
        UntilButtons();
        // The revive button exists only once the panel's buttons are up.
        Tap("reviveHereButton", Dead.reviveHere);
    }
}

public class HurtTests : DeathTest
{
    [Fact]
    public void Hits_take_armour_then_health_on_the_hud_and_the_last_one_opens_the_death_panel()
    {
        // 3 armour shows two full pips and "+1"; 4 health shows three full pips and "+1".
        SetLife(health: 4, armour: 3);
        Load("Level_1");
        UnityHost.Frame();
        Assert.Equal(new[] { full, full }, Pips("ArmorPanel"));
        Assert.Equal("+1", Extra("ArmorPanel"));

        // A 2-point hit leaves 1 armour: one full pip and no label, while health is untouched.
        Hit(2);
        Assert.Equal(new[] { full, empty }, Pips("ArmorPanel"));
        Assert.Equal("", Extra("ArmorPanel"));
        Assert.Equal("+1", Extra("HealthPanel"));
        Hit(2); // one point of armour left: the other point goes to health
        Assert.Equal(new[] { empty, empty }, Pips("ArmorPanel"));
        Assert.Equal(new[] { full, full, full }, Pips("HealthPanel"));
        Assert.Equal("", Extra("HealthPanel"));
        // The third hit takes health from 3 to 1.
        Hit(2);
        Assert.Equal(new[] { full, empty, empty }, Pips("HealthPanel"));
        Hit(2);
        Assert.False(player.isAlive);
        // The panel is not up 1.1 s after death but is by 1.3 s.
        UnityHost.Run(1.1f);
        Assert.Null(GameObject.Find("deadPanel(Clone)"));
        UnityHost.Run(0.2f);
        Assert.NotNull(GameObject.Find("deadPanel(Clone)"));
    }

    [Fact]
    public void Spent_armour_spares_health_the_level_bound_kills_anyway_and_death_ends_hits_and_the_trial_gun()
    {
        SetLife(health: 3, armour: 2);
        Load("Level_1");
        // The shop's free trial of the laser, then the laser picked from the HUD's weapon list.
        ShopManager.TryFreeItemTab = 0;
        ShopManager.TryFreeItemId = 2;
        MyPlayerSettings.instance.UnlockFreeItem();
        UnityHost.Frame();
        var hud = Find<upPanel>("upPanel");
        hud.selectThisGun(2);
        hud.setArmor(3); // risen above the pips: the "+N" labels show
        hud.setHealth(4);
        Assert.Equal(("+1", "+1"), (Extra("ArmorPanel"), Extra("HealthPanel")));

        // The saved armour of 2 absorbs the whole 2-point hit, so the health pips stay full.
        Hit(2);
        Assert.Equal(new[] { empty, empty }, Pips("ArmorPanel"));
        Assert.Equal(new[] { full, full, full }, Pips("HealthPanel"));
        // The bound is placed ahead at x = 3, and the player walks onto it.
        Trigger<DeathCollider>("bound", 3);
        Walk(1);
        Until(() => !player.isAlive);
        Walk(0);
        Hit(5);
        // A hit after death does not change health.
        Assert.Equal(new[] { full, full, full }, Pips("HealthPanel"));

        UntilButtons();
        Tap("RestartLevelDeathPanelButton");
        // After the restart the pistol is back in hand, and the trial laser has no list button.
        Assert.Equal("pistol(Clone)", GameObject.Find("RightHandGunTransform").transform.GetChild(0).name);
        Assert.Null(GameObject.Find("gunButton2"));
    }
}

public class DeathPanelTests : DeathTest
{
    /// <summary>
    /// xUnit runs the constructor before each test, so every test's death panel prefab gets
    /// closeSelfPanel.
    /// </summary>
    public DeathPanelTests() { Add<closeSelfPanel>(deadPanelPrefab); }

    /// <summary>The ad service, started in the start scene and kept.</summary>
    static void Ads() { new GameObject("ads").AddComponent<ads>(); }

    [Fact]
    public void An_interstitial_precedes_the_death_panel_buttons_and_a_saved_revive_brings_the_player_back_whole()
    {
        Ads();
        // Two saved revives, shown later as "2" on the panel.
        PlayerPrefs.SetInt("13", 2);
        SetLife(health: 3, armour: 0);
        Load("Level_1");
        Hit(3);
        UnityHost.Run(1.3f);
        Assert.Equal("You died", Caption("diedPanelText"));
        Assert.Equal("2", Dead.revivesCount.text);
        // 1.3 s after death the panel shows its caption and revive count, but neither the free
        // revive button nor the buttons panel yet.
        Assert.Null(GameObject.Find("reviveFreeButton") ?? GameObject.Find("ButtonsPanel"));
        Assert.Empty(Appodeal.shownAds);
        UnityHost.Run(1.5f);
        // The interstitial comes between 1.3 s and 2.8 s after death, and the buttons only a
        // second later, with the game frozen.
        Assert.Equal(new[] { Appodeal.INTERSTITIAL }, Appodeal.shownAds);
        UnityHost.Run(1f);
        Assert.Equal(0, Time.timeScale);
        Assert.NotNull(GameObject.Find("ButtonsPanel"));

        ReviveHere();
        // Reviving here uses one saved revive.
        Assert.Equal(1, PlayerPrefs.GetInt("13"));
        Assert.True(Scene == "Level_1" && player.isAlive && Time.timeScale == 1);
        // The player comes back with full health on all three pips.
        Assert.Equal(new[] { full, full, full }, Pips("HealthPanel"));
    }

    [Fact]
    public void Without_saved_revives_a_loaded_video_revives_the_player_and_no_video_greys_the_button()
    {
        Load("Level_1");
        Kill();
        UntilButtons();
        // With no saved revives the revive-here button is not shown.
        Assert.Null(GameObject.Find("reviveHereButton"));
        Assert.False(Find<Button>("reviveFreeButton").interactable);
        // With no ad service the free revive is greyed: not interactable, at alpha 0.38.
        Assert.Equal(0.38f, Find<Image>("reviveFreeImageButton").color.a, 3);

        Tap("RestartLevelDeathPanelButton");
        // The ad service is created after the restart, so this second death has it.
        Ads();
        Kill();
        UntilButtons();
        Tap("reviveFreeButton", Dead.reviveFree);
        // The rewarded video follows the death's interstitial, and 0.2 s later the player is alive
        // again with time running.
        Assert.Equal(new[] { Appodeal.INTERSTITIAL, Appodeal.REWARDED_VIDEO }, Appodeal.shownAds);
        UnityHost.Run(0.2f);
        Assert.True(player.isAlive && Time.timeScale == 1);
    }

    [Fact]
    public void With_ads_removed_the_death_panel_buttons_come_after_a_second()
    {
        PlayerPrefs.SetInt("ADSdisabled", 1);
        Load("Level_1");
        Kill();
        UnityHost.Run(2.1f);
        // With ads off, the buttons are still not up 2.1 s after death but are by 2.3 s.
        Assert.Null(GameObject.Find("ButtonsPanel"));
        UnityHost.Run(0.2f);
        Assert.NotNull(GameObject.Find("ButtonsPanel"));
    }

    [Fact]
    public void Restart_keeps_the_settings_while_the_panel_own_restart_exit_and_close_drop_them()
    {
        Load("Level_1");
        var settings = MyPlayerSettings.instance;
        Kill();
        UntilButtons();
        Tap("RestartLevelDeathPanelButton");
        Assert.True(Scene == "Level_1" && player.isAlive && Time.timeScale == 1);
        // The panel button's restart reloads the level and keeps the same settings object.
        Assert.Same(settings, MyPlayerSettings.instance);

        Kill();
        UntilButtons();
        Dead.GetComponent<closeSelfPanel>().Restart();
        UnityHost.Run(0.04f);
        Assert.True(Scene == "Level_1" && player.isAlive);
        // closeSelfPanel's restart destroys the settings, so the old reference compares equal to
        // null under Unity's == while a new instance exists.
        Assert.True(settings == null && MyPlayerSettings.instance != null);

        // Exit and close both leave for the start scene and destroy the settings.
        foreach (var button in new[] { "ExitLevelDeathPanelButton", "closeDeathPanelButton" })
        {
            Load("Level_1");
            Kill();
            UntilButtons();
            Tap(button);
            Assert.True(Scene == "startScene" && MyPlayerSettings.instance == null);
        }
    }
}

public class CheckpointTests : DeathTest
{
    /// <summary>Floor 1 entered at x = 2, a lift called at 0, the camera raised at 4, the lift's checkpoint at 8.</summary>
    protected override void Build(string scene)
    {
        base.Build(scene);
        // Only level scenes get the floors, lift and triggers.
        if (!scene.StartsWith("Level_")) return;
        var floors = new List<FloorManager.Floors>();
        for (int i = 0; i < 2; i++)
        {
            var model = new GameObject("floorModel" + i);
            // Each floor model's first child carries the layer that FloorLayers reads.
            Node("mesh", model.transform);
            floors.Add(new FloorManager.Floors { floor = i, model = model });
        }
        Make<FloorManager>("FloorManager", f => f.floors = floors);
        // Walking through x = 2 marks floor 1 as entered.
        Trigger<FloorCollider>("floor1Entry", 2, f => f.floor = 1);
        var lift = Make<lift>("lift", l =>
        {
            l.liftID = 7;
            l.transform.position = new Vector3(20, 0, 0);
            l.monitor = Add<MeshRenderer>(l.gameObject);
            Add<Rigidbody>(l.gameObject);
        });
        // The call trigger at the start sends the lift toward y = 5 at speed 2 as soon as the
        // player is there.
        Trigger<liftTrigger>("liftCall", 0, t => { t.lift = lift; t.endPosition = 5; t.speed = 2; });
        Trigger<ChangeCameraTrigger>("cameraZone", 4, c => { c.sceneCamera = Find<sceneCamera>("SceneCamera"); c.CameraOffsetY = 3; });
        // The checkpoint at 8 saves the lift's state with it, so a revive can put it back and send
        // it on.
        Trigger<LiftRevives>("checkpoint", 8, r => { r.LiftTransform = lift.transform; r.LiftSpeed = 2; r.LiftEndPosition = 5; });
    }

    static Transform Camera => GameObject.Find("SceneCamera").transform;
    static Transform Lift => GameObject.Find("lift").transform;
    static int[] FloorLayers() => new[] { 0, 1 }.Select(i => GameObject.Find("floorModel" + i).transform.GetChild(0).gameObject.layer).ToArray();
    /// <summary>
    /// Waits until the checkpoint box and the player's capsule overlap.
    /// </summary>
    static void UntilCheckpoint() { Until(() => Find<BoxCollider>("checkpoint").bounds.Intersects(Find<CapsuleCollider>("player").bounds)); }

    [Fact]
    public void A_revive_puts_player_camera_floor_and_lift_back_as_they_were_at_the_checkpoint()
    {
        PlayerPrefs.SetInt("13", 1);
        Load("Level_1");
        Walk(1);
        UntilCheckpoint();
        Vector3 player = Player.position, camera = Camera.position, lift = Lift.position;
        // The lift is already above 0.5 when the checkpoint is reached.
        Assert.True(lift.y > 0.5f);
        // The player walks on past the checkpoint before dying, so the revive has to move him
        // back.
        Until(() => Player.position.x > 12);
        Walk(0);
        Kill();

        ReviveHere();
        Assert.Equal(player, Player.position);
        Assert.Equal(camera, Camera.position);
        Assert.Equal(lift, Lift.position);
        // Floor 1 was entered before the checkpoint, so its layers come back swapped from the
        // level's 8, 9.
        Assert.Equal(new[] { 9, 8 }, FloorLayers());
        UnityHost.Run(6);
        Assert.Equal(player, Player.position);
        // Six seconds later the lift has risen to its end position of 5, the camera stands 3 above
        // the player as the camera zone sets it, and the player has not moved.
        Assert.Equal(5, Lift.position.y, 0.05);
        Assert.Equal(player.y + 3, Camera.position.y, 0.05);
    }

    [Fact]
    public void Facing_left_at_the_checkpoint_revives_walking_left_and_a_restart_starts_afresh()
    {
        PlayerPrefs.SetInt("13", 1);
        Load("Level_1");
        Walk(1);
        // The player passes the checkpoint walking right, then turns back so he reaches it facing
        // left.
        Until(() => Player.position.x > 10);
        Walk(-1);
        UntilCheckpoint();
        Walk(0);
        Kill();

        ReviveHere();
        float x = Player.position.x;
        UnityHost.Run(0.5f);
        Assert.True(Player.position.x < x - 1);
        x = Player.position.x;
        UnityHost.Run(0.5f);
        // The revived player walks left for half a second, then stands still.
        Assert.Equal(x, Player.position.x);

        Pause();
        Tap("restartPausePanelButton");
        // The pause panel's restart drops the checkpoint: player, camera, lift and floor layers
        // are as the level starts.
        Assert.Equal(Vector3.zero, Player.position);
        Assert.Equal(new Vector3(0, 1.6f, -10), Camera.position);
        Assert.Equal(new Vector3(20, 0, 0), Lift.position);
        Assert.Equal(new[] { 8, 9 }, FloorLayers());
    }
}

public class PauseTests : DeathTest
{
    /// <summary>Picks a language in the open options panel and closes it.</summary>
    static void Choose(int language)
    {
        var options = Find<changeLanguage>("settingsPanel(Clone)");
        // The listener is added here as the inspector would add it, so changing the value applies
        // the language.
        options.dropdown.onValueChanged.AddListener(options.setLocalization);
        options.dropdown.value = language;
        options.close_language_panel();
        UnityHost.Frame();
    }

    [Fact]
    public void Pause_freezes_the_level_under_its_translated_panel_until_resume_or_close()
    {
        // Language 1 is the Russian one the captions below are checked in.
        PlayerPrefs.SetInt("language", 1);
        Load("Level_1");
        UnityHost.Frame();
        Walk(1);
        foreach (var button in new[] { "resumePausePanelButton", "closePausePanelButton" })
        {
            Pause();
            Assert.Equal(0, Time.timeScale);
            Assert.Equal(new[] { "Пауза", "Продолжить", "Заново", "Настройки", "Выход" },
                new[] { "PausePanelText", "resumeButtonText", "restartButtonText", "optionsButtonText", "exitButtonText" }.Select(Caption));
            // Walk(1) stays set, so any movement while paused would show here.
            float x = Player.position.x;
            UnityHost.Run(0.5f);
            Assert.Equal(x, Player.position.x);

            Tap(button);
            Assert.Equal(1, Time.timeScale);
            Assert.Null(GameObject.Find("pausePanel(Clone)"));
            UnityHost.Run(0.2f);
            // After either button the player moves on with the stick still held.
            Assert.True(Player.position.x > x);
        }
    }

    [Fact]
    public void Pause_restart_keeps_the_settings_and_exit_leaves_for_the_start_scene_without_them()
    {
        Load("Level_1");
        var settings = MyPlayerSettings.instance;
        Walk(1);
        UnityHost.Run(0.5f);
        Walk(0);
        Pause();
        Tap("restartPausePanelButton");
        Assert.True(Scene == "Level_1" && Time.timeScale == 1);
        Assert.Equal(Vector3.zero, Player.position);
        // The pause restart puts the player back at the origin and keeps the same settings object.
        Assert.Same(settings, MyPlayerSettings.instance);

        Pause();
        Tap("ExitPausePanelButton");
        Assert.True(Scene == "startScene" && MyPlayerSettings.instance == null);
    }

    [Fact]
    public void Options_from_the_pause_or_death_panel_relabel_it_and_the_hidden_one_in_the_chosen_language()
    {
        Load("Level_1");
        UnityHost.Frame();
        Pause();
        Find<PausePanel>("pausePanel(Clone)").openSettingsPanel();
        // The new language relabels the open pause panel and the lamp button on the HUD.
        Choose(1);
        Assert.Equal("Пауза", Caption("PausePanelText"));
        Assert.Equal("Вкл", Caption("lampButtonText"));

        Tap("resumePausePanelButton");
        Kill();
        UntilButtons();
        Assert.Equal("Вы погибли", Caption("diedPanelText"));
        Dead.openSettingsPanel();
        Choose(0);
        // Back in language 0, the death panel's restart label reads in English.
        Assert.Equal("Restart level", Caption("restartLevelText"));
    }
}
