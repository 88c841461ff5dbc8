/*
 * Drives a Unity game through xUnit tests, level by level and frame by frame, using the host's
 * Load, Frame, Run and Until to step time. Helpers build each case: Play loads the level, Mob
 * takes a monster from the pool facing as the spawners face it, and NewGun registers a gun before
 * loading. Tests feed input through the CnControls axis and the static SimpleJoystick flags, then
 * read positions, velocities, Animator parameters and the counters on the MyPlayerSettings
 * singleton. Prefab edits and gun registration happen before Play, so the loaded level picks them
 * up. Shared statics (pool, joystick flags, settings) carry across frames within a test.
 */
using System.Linq;
using CnControls;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static UnityEngine.UnityHost;
using static Xunit.Assert;
using Kind = MobBehaviour.MobName;

public class CombatTests : GameTest
{
    /// <summary>
    /// Each helper looks its object up again on every read, so it finds the objects a reload
    /// creates. S is the live settings singleton, while Settings is the component on the settings
    /// object the test edits before loading.
    /// </summary>
    static MyPlayerSettings S => MyPlayerSettings.instance;
    static Transform Hand => GameObject.Find("RightHandGunTransform").transform;
    static Vector3 V(MobBehaviour m) => m.GetComponent<Rigidbody>().velocity;
    static bool Is(MobBehaviour m, string flag) => m.GetComponent<Animator>().GetBool(flag);
    static void Stick(float x) => CnInputManager.SetAxis("Horizontal", x);
    static void Fire(bool on) => SimpleJoystick.Fire = on;
    static bool Shown(string name) => GameObject.Find(name);
    static GameObject[] Tagged(string tag) => GameObject.FindGameObjectsWithTag(tag);
    MyPlayerSettings Settings => playerSettings.GetComponent<MyPlayerSettings>();

    // Level_1 with 5 health, its Starts run.
    static void Play()
    {
        PlayerPrefs.SetInt("11", 5);
        // Load alone does not run the scene's Start methods; the Frame after it does, so every
        // test that calls Play begins with its objects initialised.
        Load("Level_1");
        Frame();
    }

    // As the spawners do: from the pool, at the scene root, facing the player (or away).
    static MobBehaviour Mob(GameObject prefab, float x, float y = 0, bool away = false)
    {
        // Yaw -90 faces -x and +90 faces +x; a mob right of the player faces left unless away
        // flips it. For a mob at x = 6 with the player at 0: (6 > 0) != false is true, so yaw -90,
        // which reads back as 270 in eulerAngles.
        var facing = Quaternion.Euler(0, (x > Player.position.x) != away ? -90 : 90, 0);
        return SimplePool.instance.Spawn(prefab, new Vector3(x, y, 0), facing, null).GetComponent<MobBehaviour>();
    }

    // A gun put on the list before the level loads, unlocked and in hand.
    GameObject NewGun(int id, int damage, GameObject bullet)
    {
        var gun = Gun(id, "gun" + id, true);
        gun.damage = damage;
        Settings.GunsList.Add(gun);
        Settings.currentGunId = id;
        // The flamethrower test passes a null bullet here, because its gun shoots through its own
        // component instead.
        Add<shoting>(gun.GunPrefab, s => s.bullet = bullet);
        return gun.GunPrefab;
    }

    // 12. Moving

    [Fact]
    public void a_half_push_walks_a_full_one_runs_speeding_up_and_the_camera_follows_with_a_lead()
    {
        Play();
        // The fps counter writes into this Text; with one frame every 0.02 s it reads "FPS: 50" by
        // the end.
        var fps = Make<Text>("fps", t => Add<fps>(t.gameObject));
        var animator = Player.GetComponent<Animator>();
        var camera = GameObject.Find("SceneCamera").transform;
        Stick(0.5f);
        Frame();
        // Each Frame advances 0.02 s, so a half push moves the player 2.2 × 0.02 = 0.044 units in
        // the first frame.
        Equal(2.2f * 0.02f, Player.position.x, 4);
        Stick(1);
        Frame();
        // The full push makes the second frame 2.21 units per second instead of 2.2, so speed
        // builds up rather than jumping to running pace.
        Equal((2.2f + 2.21f) * 0.02f, Player.position.x, 4);
        Run(1);
        float x = Player.position.x;
        Frame();
        // After a second of full push the pace reaches 5.31 units per second, checked to three
        // decimals as displacement over one 0.02 s frame.
        Equal(5.31f * 0.02f, Player.position.x - x, 3);
        Equal(0, animator.GetFloat("inertion"));

        Stick(0);
        Run(3);
        // "inertion" stays 0 while the stick is held and reads 10 once the player has stood still
        // for three seconds.
        Equal(10, animator.GetFloat("inertion"));
        // The camera settles 3.5 units ahead of the player in the facing direction, here +x, at a
        // fixed height of 1.6.
        Equal(Player.position.x + 3.5f, camera.position.x, 1);
        Equal(1.6f, camera.position.y, 2);

        Stick(-1);
        SimpleJoystick.hipDirection = -1; // the joystick's facing, as its turn reports it
        Run(1);
        Equal(-1, animator.GetFloat("moveDirection"));
        // x was taken after the rightward run, so being more than 3 units left of it shows a full
        // second of leftward running.
        True(Player.position.x < x - 3);
        Stick(0);
        Run(3);
        // The lead flips with the facing: now 3.5 units to the left of the player.
        Equal(Player.position.x - 3.5f, camera.position.x, 1);
        Equal("FPS: 50", fps.text);
    }

    [Fact]
    public void aiming_turn_states_enemy_contact_and_stairs_set_the_players_pace()
    {
        Play();
        var animator = Player.GetComponent<Animator>();
        // Step moves the player up by rise (zero means untouched), runs one frame and divides the
        // x change by the 0.02 s frame, giving the pace in units per second.
        float Step(float rise = 0)
        {
            float x = Player.position.x;
            Player.position += new Vector3(0, rise, 0);
            Frame();
            return (Player.position.x - x) / 0.02f;
        }
        Stick(1);
        SimpleJoystick.TargetAim = true;
        Equal(2.5f, Step(), 3);
        SimpleJoystick.TargetAim = false;
        // Only the state tag is swapped between cases: "turn1" still lets the player move at 2.1,
        // while "turn2" and "noMove" stop him and zero "speed".
        animator.SetStateTag("turn", "turn1");
        animator.Play("turn");
        Equal(2.1f, Step(), 3);
        animator.SetStateTag("turn", "turn2");
        Equal(0, Step());
        Equal(0, animator.GetFloat("speed"));
        animator.SetStateTag("turn", "noMove");
        Equal(0, Step());
        // The player is put back into the run state so the turn tags no longer hold him for the
        // monster and stairs checks.
        animator.Play("run");

        // A monster in the way halts the player for 0.25 s, then lets it push on for 0.1 s or more.
        var mob = Mob(monsterPrefab, Player.position.x + 1.1f);
        // Thirty single frames are sampled, and the leading moving frames before contact are
        // skipped so the sequence starts at the halt.
        var steps = Enumerable.Range(0, 30).Select(i => Step()).SkipWhile(v => v > 0).ToArray();
        // Twelve frames of zero pace are 12 × 0.02 = 0.24 s, the halt rounded down to whole
        // frames.
        Equal(12, steps.TakeWhile(v => v == 0).Count());
        True(steps.SkipWhile(v => v == 0).TakeWhile(v => v > 2).Count() >= 5);
        SimplePool.instance.Despawn(mob.gameObject);
        Run(0.3f);

        // On stairs a body that does not rise goes down the slope; one the steps push up climbs.
        Make<BoxCollider>("stairs", c => { c.tag = "stairs"; c.size = new Vector3(4, 1, 2); c.transform.position = Player.position; });
        Step();
        float y = Player.position.y;
        Equal(2.7f, Step(), 3);
        // A descent of 2.7 × 0.02 matching the 2.7 × 0.02 forward step means the player goes down
        // the slope at the same rate he moves along it.
        Equal(y - 2.7f * 0.02f, Player.position.y, 3);
        // With the 0.1 rise from Step the player counts as pushed up by the steps, and his pace
        // rises to 3.
        Equal(3f, Step(0.1f), 3);
    }

    [Fact]
    public void the_camera_holds_still_at_a_closed_door_on_screen_until_the_player_is_ten_units_past_it()
    {
        // Play is not used here, because its Frame would run the camera's Start before the door
        // below exists.
        PlayerPrefs.SetInt("11", 5);
        Load("Level_1");
        var camera = GameObject.Find("SceneCamera").transform;
        // Built before the camera's Start, which lists the closed doors once.
        Make<door>("door", d => { d.tag = "CameraObstacles"; Add<MeshRenderer>(d.gameObject); d.transform.position = new Vector3(15, 1, 0); });
        var locker = new GameObject("locker");
        Make<ChangeCameraTrigger>("offsetTrigger", t =>
        {
            // The trigger's collider sits at x = 2, so the player meets it early in the walk and
            // the offset and locker change before the door matters.
            Add<BoxCollider>(t.gameObject, c => c.isTrigger = true).transform.position = new Vector3(2, 1, 0);
            t.sceneCamera = camera.GetComponent<sceneCamera>();
            t.CameraOffsetY = 3;
            t.Locker = locker;
        });
        Stick(1);
        Until(() => Player.position.x > 12);
        float held = camera.position.x;
        // With the door at x = 15, the camera stops short of it, between 11 and 11.5, while the
        // player walks on.
        InRange(held, 11, 11.5f);
        Until(() => Player.position.x > 24);
        // The camera keeps that x to two decimals until the player is past 24, close to ten units
        // beyond the door; only after one more second has it moved on.
        Equal(held, camera.position.x, 2);
        Equal(3, camera.position.y, 1);
        // The trigger sets the camera height to its CameraOffsetY of 3 and turns off its Locker
        // object.
        False(locker.activeSelf);
        Run(1);
        True(camera.position.x > held + 1);
    }

    // 13. Shooting

    [Fact]
    public void holding_fire_shoots_at_the_fire_rate_and_bullets_wound_then_kill_a_monster_for_coins()
    {
        // The tag lets Tagged count the bullets in flight.
        bulletPrefab.tag = "bullet";
        var gun = Settings.GunsList[0].GunPrefab;
        Add<shoting>(gun, s => s.bullet = bulletPrefab);
        Add<Animator>(gun);
        // The muzzle flash is a child of the gun prefab and carries its own renderer, which
        // hideMuzzle turns on and off.
        Add<hideMuzzle>(Prefab("muzzle", gun.transform), m => Add<MeshRenderer>(m.gameObject));
        Play();
        var muzzle = Find<MeshRenderer>("muzzle");
        Fire(true);
        Run(0.5f);
        // Half a second of holding fire leaves three bullets in flight, 4 units apart.
        Equal(new[] { 10.1, 6.1, 2.1 }, Tagged("bullet").Select(b => System.Math.Round(b.transform.position.x, 1)));
        True(muzzle.enabled && Hand.GetComponentInChildren<Animator>().GetBool("fire"));
        Fire(false);
        // After 1.1 s without firing, every bullet has gone from the scene and the muzzle renderer
        // is off.
        Run(1.1f);
        Empty(Tagged("bullet"));
        False(muzzle.enabled);

        var mob = Mob(monsterPrefab, 7);
        Fire(true);
        // Firing continues until the first hit shows as a nonzero velocity on the monster.
        Until(() => V(mob) != Vector3.zero);
        False(mob.isDead);
        Equal(new Vector3(3, 0, 0), V(mob)); // knocked back
        // Every bullet still in flight is at least half a unit short of the monster's centre, so
        // none passed through its body.
        True(Tagged("bullet").All(b => b.transform.position.x < mob.transform.position.x - 0.5f)); // none went through
        True(mob.JNT_Hip.GetComponentInChildren<ParticleSystem>().isPlaying);
        Until(() => mob.isDead);
        Fire(false);
        // One kill adds one to the kill count and 15 coins, the first monster kind's reward in the
        // table test below.
        Equal((1, 15), (S.monstersKillsCount, S.monstersKillsCoins));
        var text = Find<TextMesh>("killText(Clone)");
        Equal("+ 15", text.text);
        float y = text.transform.position.y;
        Run(0.5f);
        // The kill text rises one unit in half a second, and 1.6 s later it is no longer active.
        Equal(y + 1, text.transform.position.y, 1);
        Run(1.6f);
        False(text.gameObject.activeInHierarchy);
        False(mob.gameObject.activeSelf);
        // The pool hands back the same despawned object, and its isDead is cleared for the new
        // spawn.
        Same(mob, Mob(monsterPrefab, 8));
        False(mob.isDead);
    }

    [Fact]
    public void a_bullet_ricochets_off_the_floor_once_and_stops_at_the_next_surface()
    {
        // The floor sound is set on the prefab so each floor contact shows up in OneShots.
        bulletPrefab.GetComponent<bullet>().floorSound = clip;
        Play();
        // A closed room of floor slabs around c with a thin shelf across its middle: wherever the
        // bounce off the shelf sends the bullet, it meets another floor.
        var c = new Vector3(0, 20, 0);
        void Slab(Vector3 at, Vector3 size) => Make<BoxCollider>("slab", b => { b.tag = "flur"; b.size = size; b.transform.position = c + at; });
        // The shelf at the centre is 3.8 × 3.8 and only 0.02 thick.
        Slab(Vector3.zero, new Vector3(3.8f, 0.02f, 3.8f));
        foreach (var axis in new[] { Vector3.right, Vector3.up, Vector3.forward })
            foreach (var side in new[] { -2f, 2f })
                Slab(axis * side, Vector3.one * 4.4f - axis * 4.2f);
        for (int i = 1; i <= 3; i++)
        {
            // Euler(90, 0, 0) points the bullet's forward straight down, so it leaves one unit
            // above the shelf and strikes it.
            var shot = SimplePool.instance.Spawn(bulletPrefab, c + Vector3.up, Quaternion.Euler(90, 0, 0), null);
            Run(0.9f);
            // Each shot adds exactly two floor sounds, one for the ricochet and one where it
            // stops, and the bullet is back in the pool.
            Equal(2 * i, OneShots.Count);
            False(shot.activeSelf);
        }
    }

    [Fact]
    public void a_rocket_blows_a_monster_apart_and_its_blast_wounds_monsters_in_reach_for_half_damage()
    {
        var blast = Prefab("blast");
        Add<ParticleSystem>(blast);
        // The blast prefab gets a trigger sphere of radius 2, disabled at first; BazukaCollider's
        // startCollder turns on its hits.
        Add<BulletSparks>(blast, s => s.lifeTime = 1);
        Add<SphereCollider>(blast, c => { c.isTrigger = true; c.radius = 2; c.enabled = false; });
        Add<BazukaCollider>(blast);
        var rocket = Prefab("rocket");
        Add<ParticleSystem>(rocket);
        Add<LensFlare>(rocket);
        // mask -1 as a LayerMask has every bit set, so the rocket can hit any layer.
        Add<bazukaGunBullet>(rocket, r => { r.thisRenderer = Add<MeshRenderer>(rocket); r.flurSpark = blast; r.mask = -1; });
        // The rocket gun deals 4 damage.
        NewGun(4, 4, rocket);
        Play();
        var target = Mob(monsterPrefab, 6);
        Fire(true);
        // Fire is held for a single frame, so only one rocket leaves the gun.
        Frame();
        Fire(false);
        Run(0.5f);
        True(target.isDead);
        // The direct hit kills, and both the visible mesh and the collider on the body are turned
        // off.
        False(target.RenderMesh.enabled || target.DeathCollider.enabled);

        // A monster7 sits under the blast point, a monster2 1.5 units to the right, and a third
        // monster2 well outside its reach.
        var tough = Mob(Monster(Kind.monster7), 13);
        var weak = Mob(monsterPrefab, 14.5f);
        var late = Mob(monsterPrefab, 18);
        // This rocket is spawned above them pointing straight down, so it bursts near x = 13.8.
        SimplePool.instance.Spawn(rocket, new Vector3(13.8f, 3, 0), Quaternion.Euler(90, 0, 0), null);
        Run(0.2f);
        var hit = Find<BazukaCollider>("blast(Clone)");
        hit.startCollder(); // as the blast animation's event does
        Frame();
        Equal(6, V(tough).magnitude, 3);
        False(tough.isDead);
        // Half damage is 4 / 2 = 2. The table test gives monster7 three hits and monster2 two
        // hits, so the tough one is knocked away at speed 6 and lives while the weak one dies.
        True(weak.isDead);
        Run(0.3f);
        // Moved into the blast 0.3 s after it fired, this monster is neither wounded nor pushed.
        late.transform.position = hit.transform.position;
        Run(0.2f);
        False(late.isDead || V(late) != Vector3.zero);

        Make<BoxCollider>("wall", w => { w.size = new Vector3(0.2f, 4, 4); w.transform.position = new Vector3(25, 1, 0); });
        var behind = Mob(monsterPrefab, 26);
        // Euler(0, 90, 0) points this rocket along +x, at the wall two units ahead and the monster
        // behind it.
        SimplePool.instance.Spawn(rocket, new Vector3(23, 1.2f, 0), Quaternion.Euler(0, 90, 0), null);
        Run(0.5f);
        False(behind.isDead); // the wall stops the rocket
    }

    [Fact]
    public void the_flamethrower_roars_while_fired_and_each_flame_burns_every_monster_in_its_path_once()
    {
        var flame = Prefab("flame");
        Add<Rigidbody>(flame);
        Add<SphereCollider>(flame, c => c.isTrigger = true);
        Add<flameThrowerCollider>(flame);
        // Damage 1 and no bullet: the flamethrower fires flame colliders instead of bullets.
        var gun = NewGun(5, 1, null);
        var flames = Prefab("flames", gun.transform);
        Add<ParticleSystem>(flames);
        Add<flameThrower>(gun, f => { f.particle = flames; f.FireCollider = flame; f.FirePanel = Prefab("plane").transform; f.fireSound = clip; });
        Play();
        var first = Mob(monsterPrefab, 5);
        var second = Mob(monsterPrefab, 6.5f);
        // The third AudioSource on the sound manager carries the looped flame sound.
        var loop = SoundManager.instance.GetComponents<AudioSource>()[2];
        var particles = Find<ParticleSystem>("flames");
        Fire(true);
        Frame();
        True(loop.isPlaying && loop.clip == clip);
        // While fired the flame particles start at speed up to 8; when firing stops they drop back
        // to 2.
        Equal(8, particles.main.startSpeed.constantMax);
        Until(() => V(second) != Vector3.zero);
        // The far monster is hit before either monster dies, and the near one is pushed as well,
        // so one flame passes through both.
        False(first.isDead || second.isDead || V(first) == Vector3.zero);
        Run(0.6f);
        // Each monster needs two 1-damage burns, and within 0.6 s both have died.
        True(first.isDead && second.isDead);
        Fire(false);
        Frame();
        False(loop.isPlaying);
        Equal(2, particles.main.startSpeed.constantMax);
    }

    [Fact]
    public void a_monster_pressed_against_the_gun_is_hurt_once_a_shot_only_while_the_player_fires()
    {
        // This gun uses the default bullet.
        Add<shoting>(Settings.GunsList[0].GunPrefab);
        Play();
        var mob = Mob(monsterPrefab, 1.4f);
        // At 1.4 the monster is inside the gun's reach; without firing, half a second does it no
        // harm.
        Run(0.5f);
        False(mob.isDead);
        Fire(true);
        Run(0.1f);
        // In 0.1 s the gun fires only one shot, however long the gun stays inside the monster.
        False(mob.isDead); // one shot, one wound, however many steps the gun stays inside
        Run(0.2f);
        // A second shot in the next 0.2 s gives the second wound that monster2 needs.
        True(mob.isDead);
    }

    [Fact]
    public void while_aiming_the_aim_ray_puts_the_target_finder_on_the_first_thing_within_ten_units()
    {
        Play();
        // Layer 2 is Unity's built-in Ignore Raycast layer, so the aim ray passes through the
        // finder's own sphere.
        var finder = new GameObject("finder") { layer = 2 };
        Add<SphereCollider>(finder, c => { c.isTrigger = true; c.radius = 0.1f; });
        Add<targetFinder>(finder);
        Add<findAim>(Hand.gameObject, f => f.TargetFinderCollider = finder);
        var mob = Mob(monsterPrefab, 5);
        Frame();
        // Without aiming the finder is left at the origin.
        Equal(Vector3.zero, finder.transform.position);
        SimpleJoystick.TargetAim = true;
        Run(0.2f);
        // The finder sits at the ray's hit point: the monster's near face, half a unit before its
        // centre, at the gun's height of 1.2.
        Equal(new Vector3(mob.transform.position.x - 0.5f, 1.2f, 0), finder.transform.position);
        var last = finder.transform.position;
        mob.transform.position = new Vector3(12, 0, 0);
        Frame();
        // Beyond ten units the ray finds nothing, and the finder stays where it last hit.
        Equal(last, finder.transform.position);
    }

    // 14. Weapons HUD

    [Fact]
    public void the_weapon_list_offers_the_other_unlocked_guns_and_picking_one_puts_it_in_hand()
    {
        PlayerPrefs.SetInt("2", 1);
        Play();
        var hud = Find<upPanel>("upPanel");
        var lamp = Find<TextMeshProUGUI>("lampButtonText");
        // InHand runs a frame first, since the new gun is placed in the hand during a frame, then
        // joins the hand's child names.
        string InHand() { Frame(); return string.Join(",", Hand.Cast<Transform>().Select(t => t.name)); }
        // The list holds a button only for each unlocked gun that is not in hand.
        True(Shown("gunButton2") && !Shown("gunButton1") && !Shown("gunButton3"));
        Stick(1);
        Frame();
        Stick(0);
        // Moving the player does not open the weapons list.
        False(Shown("ScrollViewPanel"));
        hud.setSpotLightButton();
        // The spotlight button switches the lamp, and its label shows the new state.
        Equal("Off", lamp.text);
        False(Shown("GunSpotlight"));

        hud.showWeaponsScroll();
        hud.selectThisGun(2);
        Equal("laser(Clone)", InHand());
        Equal("2", Find<Text>("gunIDText").text);
        // Picking a gun changes the weapons button's sprite to the full one.
        Same(full, Find<Image>("weaponsButtonImage").sprite);
        False(Shown("ScrollViewPanel") || Shown("GunSpotlight"));
        hud.showWeaponsScroll();
        True(Shown("gunButton1") && !Shown("gunButton2"));
        // GetNextGun goes through the unlocked guns in turn, putting each one in hand and updating
        // the list.
        hud.GetNextGun();
        True(Shown("gunButton2") && !Shown("gunButton1"));
        Equal("pistol(Clone)", InHand());
        False(Shown("GunSpotlight"));
        hud.GetNextGun();
        Equal("laser(Clone)", InHand());
        hud.setSpotLightButton();
        Equal("On", lamp.text);
        // The lamp switch works with the laser in hand and shows its spotlight.
        True(Shown("GunSpotlight"));
    }

    // 15. Monsters

    [Fact]
    public void spawners_put_one_monster_each_facing_the_player_when_it_comes_in_range_or_steps_in()
    {
        Play();
        foreach (var x in new[] { 3f, 20f })
            Make<monsterSpawner>("spawner", s => { s.player = Player.gameObject; s.monster = monsterPrefab; s.transform.position = new Vector3(x, 0, 0); });
        Make<spawner>("trap", s =>
        {
            s.monster = Monster(Kind.monster7);
            s.transform.position = new Vector3(10, 0, 0);
            Add<BoxCollider>(s.gameObject, c => { c.isTrigger = true; c.center = Vector3.up; });
        });
        // Each monster is shown as rounded x and yaw, e.g. "20@270" for one at x = 20 facing left.
        string Spawned() => string.Join(" ", Tagged("enemy")
            .Select(m => $"{m.transform.position.x:F0}@{m.transform.eulerAngles.y:F0}"));
        Run(0.5f);
        // Half a second standing at the origin brings neither spawner into range.
        Equal("", Spawned());
        Stick(1);
        Until(() => Player.position.x > 5.01f);
        // At x just over 5 only the spawner at 20 has fired; the one at 3, now behind the player,
        // has not yet.
        Equal("20@270", Spawned());
        Until(() => Player.position.x > 9.1f);
        // By x = 9.1 the first monster has walked off from 20, the one from 3 faces right toward
        // the player at 90, and the trap's monster stands at 10 facing left.
        Matches(@"^\d+@270 \d@90 10@270$", Spawned());
    }

    [Fact]
    public void a_monster_walks_up_to_the_player_attacks_in_reach_and_each_swing_of_its_spike_hurts_once()
    {
        // The spike's centre is moved forward on the prefab before loading so the claw reaches the
        // player.
        monsterPrefab.transform.Find("spike").GetComponent<SphereCollider>().center = new Vector3(0, 1, 0.8f); // a claw reaching forward
        Play();
        var mob = Mob(monsterPrefab, 6);
        Run(0.5f);
        True(Is(mob, "move"));
        // In half a second the monster walks from 6 to between 4.6 and 4.8.
        InRange(mob.transform.position.x, 4.6f, 4.8f);
        Run(1.5f);
        True(Is(mob, "attak") && !Is(mob, "move"));
        // It stops walking to attack once it is between 1.7 and 1.8 from the player at the origin.
        InRange(mob.transform.position.x, 1.7f, 1.8f);
        for (int swing = 1; swing <= 2; swing++)
        {
            // The attack state is played directly so each loop makes exactly one swing.
            mob.GetComponent<Animator>().Play("monster2_attak(all)"); // as the controller answers "attak"
            Run(0.3f);
            mob.GetComponent<Animator>().Play("monster2_idle");
            Frame();
            // Each swing takes one point from the 5 saved health, however long the spike stays in
            // contact.
            Equal(5 - swing, S.playerHealth);
        }
        // The five health pips show the remaining 3 points full and 2 empty.
        Equal(new[] { full, full, full, empty, empty }, GameObject.Find("HealthPanel").GetComponentsInChildren<Image>().Select(i => i.sprite));
    }

    [Fact]
    public void each_monster_kind_takes_its_own_number_of_hits_pays_its_coins_and_has_its_spike_damage()
    {
        Play();
        // Each row is kind, hits to kill, coins paid and spike damage.
        var kinds = new[] { (Kind.monster2, 2, 15, 1), (Kind.monster5, 3, 1, 2), (Kind.monster7, 3, 10, 2), (Kind.monster8, 3, 20, 2),
            (Kind.monster9, 2, 5, 2), (Kind.monster11, 3, 25, 2), (Kind.monster13, 3, 30, 12), (Kind.monster14, 3, 20, 3), (Kind.monsterBoss1, 75, 100, 5) };
        foreach (var (kind, health, coins, damage) in kinds)
        {
            // Spawned at 40, far from the player, so nothing but the wounds below affects it.
            var mob = Mob(Monster(kind), 40);
            int hits = 0;
            // hits counts the 1-damage wounds until the monster dies, which is its health.
            for (; !mob.isDead; hits++) mob.wound(1, false, 0);
            Equal((kind, health, coins, damage), (kind, hits, S.CurrentKilledMonsterCoins, mob.SpikeCollider.GetComponent<monsterSpike>().damage));
        }
        // The settings keep both counters across the loop: 9 kills, and 15+1+10+20+5+25+30+20+100
        // = 226 coins.
        Equal((9, 226), (S.monstersKillsCount, S.monstersKillsCoins));
    }

    [Fact]
    public void monsters_idle_turn_chase_back_off_leap_descend_or_stand_by_kind_distance_and_wounds()
    {
        Play();
        MobBehaviour m = null;
        float X() => m.transform.position.x;
        // Next despawns the previous monster, spawns the new kind (monster2 uses the shared
        // prefab) and lets it act for 0.1 s.
        void Next(Kind kind, float x, float y = 0, bool away = false)
        {
            if (m) SimplePool.instance.Despawn(m.gameObject);
            m = Mob(kind == Kind.monster2 ? monsterPrefab : Monster(kind), x, y, away);
            Run(0.1f);
        }
        Next(Kind.monster2, 12); // out of sight until hurt, then seen from twice as far
        False(Is(m, "move") || X() != 12);
        m.wound(1, false, 0);
        Run(0.1f);
        True(Is(m, "move") && X() < 12);

        Next(Kind.monster2, 5, away: true); // turns on the spot first
        True(Is(m, "move") && X() == 5);
        Run(1.4f);
        // After turning on the spot, the monster faces left at 270 and has started to walk toward
        // the player.
        Equal(270, m.transform.eulerAngles.y, 1);
        True(X() < 5);

        Next(Kind.monster2, 0.8f); // too close: backs off to its minimum distance, then attacks
        True(Is(m, "moveBack") && X() > 0.8f);
        Run(0.2f);
        True(Is(m, "attak"));
        // It backs off from 0.8 to about 1, then attacks from there.
        Equal(1, X(), 1);

        Next(Kind.monster5, 8); // walks calm, leaps back when hurt, then flies at the player
        True(Is(m, "calmWalk"));
        m.wound(1, false, 0);
        Frame();
        // The wound is answered in one frame by a leap with upward velocity.
        True(Is(m, "fly") && V(m).y > 0);
        Run(1.5f);
        True(Is(m, "attak"));
        Equal(3, X(), 1);

        Next(Kind.monster8, 1.2f, 1.5f); // flies down and can only attack once landed
        // Spawned 1.5 up, monster8 has gravity off and cannot attack while in the air, and its x
        // stays at 1.2 while it comes down.
        False(m.GetComponent<Rigidbody>().useGravity || Is(m, "attak") || X() != 1.2f || m.transform.position.y > 1.3f);
        Run(1);
        True(m.GetComponent<Rigidbody>().useGravity && Is(m, "attak"));

        Next(Kind.monster13, 3.5f); // never moves, attacks within 4
        Run(0.5f);
        // Monster13 attacks from 3.5 without moving, inside its reach of 4.
        True(Is(m, "attak") && X() == 3.5f);
    }
}
