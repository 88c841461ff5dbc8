/*
 * Drives one pooled monster along a single axis toward the player. Awake maps the inspector
 * MobName to a numeric ID and SetMobProperties fills per-type stats from it. setAlive then resets
 * health and per-life flags, which is also what a pooled instance needs before reuse. Each physics
 * step while alive, FixedUpdate caches the player distance, refreshes the obstacle flag and spike
 * hitbox, and Behavior sets Animator bools and moves the Rigidbody. Hits arrive through wound,
 * which knocks the mob back, spawns particles and calls Death at zero health; Death updates the
 * shared MyPlayerSettings counters once and hands the body to SimplePool through Despawn.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Analytics;
using System.Collections.Generic;
public class MobBehaviour : MonoBehaviour
{
    /// <summary>
    /// True while alive and within a fixed 11 units of the player, independent of visionDistance;
    /// only this class sets it, and Death clears it.
    /// </summary>
    public bool isMobVisible
    {
        get;
        private set;
    }
    /// <summary>
    /// Damage hitbox: FixedUpdate enables it only during the two attack animator states, and Awake
    /// copies damage into its monsterSpike component, so that component must be present.
    /// </summary>
    public SphereCollider SpikeCollider;
    /// <summary>
    /// Disabled together with RenderMesh when an exploding hit kills a mob that can disappear;
    /// setAlive re-enables both.
    /// </summary>
    public CapsuleCollider DeathCollider;
    /// <summary>
    /// The SphereCollider on this object; a dead mob may have it disabled or moved to the
    /// DeathOnTheLiftCollider layer, and setAlive restores it.
    /// </summary>
    private SphereCollider MoveCollider;


    /// <summary>
    /// Current health: setAlive resets it to thisHealf and wound subtracts from it, with zero or
    /// below meaning death.
    /// </summary>
    int healf;
    int thisHealf;
    /// <summary>
    /// At or below this distance the mob stops chasing and attacks.
    /// </summary>
    float AttakDistance;
    /// <summary>
    /// Closer than this the mob backs away; it is also the x offset of the point a fly attack homes
    /// in on.
    /// </summary>
    float MinDistance;
    /// <summary>
    /// Chase range, doubled by getVisionDistance once the mob is angry.
    /// </summary>
    float visionDistance;


    int Coins;

    Transform playerTransform;
    Transform thisTransform;

    /// <summary>
    /// Parent for hit particles and origin of the kill text, so it must be assigned before the
    /// first hit or death.
    /// </summary>
    public Transform JNT_Hip;



    RaycastHit raycastHit;
    /// <summary>
    /// Player distance cached each FixedUpdate while alive; every range check in Behavior reads
    /// this value instead of measuring again.
    /// </summary>
    public float distanse;




    Rigidbody thisRigidbody;
    /// <summary>
    /// Yaw angles in degrees for facing +x (forward) and -x (backward); isLookAtPlayer compares the
    /// rounded yaw with them exactly, so they match only as whole numbers from 0 up to below 360.
    /// </summary>
    public float forwardDirection;
    public float backwardDirection;


    /// <summary>
    /// Coins credited to MyPlayerSettings when this mob dies.
    /// </summary>
    public int giveCons;
    /// <summary>
    /// Local axis that GetMoveDirection treats as the walking direction; x is the default case.
    /// </summary>
    public enum MoveDirrection
    {
        x, z, y
    }

    public MoveDirrection moveDirrection;
    public Renderer RenderMesh;

    public enum MobName
    {
        monster2, monster5, monster7, monster8, monster9, monster11, monster13, monster14, monsterBoss1
    }

    /// <summary>
    /// Set in the inspector; Awake turns it into the numeric ID that SetMobProperties switches on.
    /// </summary>
    public MobName mobName;

    /// <summary>
    /// Latches once despawn handling has run, so OnCollisionStay does not restart it every step;
    /// setAlive clears it.
    /// </summary>
    public bool despawnCoroutineStarted;
    /// <summary>
    /// Yaw rounded to whole degrees, e.g. 179.7 becomes 180, so the exact comparisons in
    /// isLookAtPlayer can match.
    /// </summary>
    float currentDirection;
    public GameObject killText;

    Animator thisAnimator;

    public bool isDead;

    /// <summary>
    /// Jump bookkeeping for fly: a jump phase ends after 0.5 s, after rising 2 units, or once speed
    /// drops below 1.
    /// </summary>
    float flyTime;
    Vector3 flyUpPosition;
    /// <summary>
    /// isFlying marks a jump in progress and isFlyAttak marks that the jump turned into homing on
    /// the player; touching a flur clears both.
    /// </summary>
    bool isFlying;
    bool isFlyAttak;
    /// <summary>
    /// Set by every hit and cleared by landing after a jump; while no fly attack is running it
    /// makes isRecede true.
    /// </summary>
    bool isWound;
    /// <summary>
    /// Set by the first hit and cleared only by setAlive; it doubles vision range and turns off
    /// calm walking.
    /// </summary>
    bool isAngry;
    bool isMobCanFly;
    bool isMobCanRecede;
    bool isMobCanChangeWalkSpeed;
    int MobNameID;
    float CalmMoveSpeed;
    float moveSpeed;
    float eatDistance;

    bool isObstacle;

    MyPlayerSettings playerSetting;
    bool setFire;

    /// <summary>
    /// Particle type codes passed to wound; GetParticleType picks a prefab pair for 0 to 4 and
    /// spawns nothing for any other value.
    /// </summary>
    public const int SIMPLE_PARTICLE = 0;
    public const int FIRE_PARTICLE = 1;
    public const int PLASMA_PARTICLE = 2;
    public const int LASER_PARTICLE = 3;
    public const int BAZUKA_PARTICLE = 4;

    [Header("_______________SIMPLE_PARTICLE = 0_________________")]
    public GameObject woundParticles;
    public GameObject deathParticles;
    [Header("_______________FIRE_PARTICLE = 1_________________")]
    public GameObject FireWoundParticles;
    public GameObject FireDeathParticles;
    [Header("_______________PLASMA_PARTICLE = 2_________________")]
    public GameObject plasmaGunParticles;
    [Header("_______________LASER_PARTICLE = 3_________________")]
    public GameObject LaserGunWoundParticles;
    public GameObject LaserGunDeathParticles;
    [Header("_______________BAZUKA_PARTICLE = 4_________________")]
    public GameObject BazukaGunWoundParticles;
    public GameObject BazukaGunDeathParticles;

    /// <summary>
    /// Layer at Awake time, restored to MoveCollider by setAlive after a lift death changed it.
    /// </summary>
    int ObjectLayer;

    /// <summary>
    /// Time until which FixedUpdate keeps isObstacle true; OnCollisionStay pushes it 0.2 s ahead
    /// while another enemy blocks the way.
    /// </summary>
    float ObstacleTime;

    /// <summary>
    /// Hovering type: setAlive turns gravity off, and touching floor, lift or stairs, or dying,
    /// turns it back on.
    /// </summary>
    bool isAlwaysFlying;
    /// <summary>
    /// False makes the mob a kinematic, stationary attacker that only picks attacks in range and
    /// despawns straight after death.
    /// </summary>
    bool isMobCanMovie;
    /// <summary>
    /// Walking with gravity moves the mob only after first contact with flur, liftFlur or stairs;
    /// setAlive clears it.
    /// </summary>
    bool isOnGround;
    /// <summary>
    /// Copied into the spike hitbox by Awake.
    /// </summary>
    int damage;


    /// <summary>
    /// Second attack, used only by the boss type, with its own range secondAttakDistanse.
    /// </summary>
    bool isCanSecondAttak;
    float secondAttakDistanse;


    bool isHaveWoundAnimation;
    /// <summary>
    /// Keeps a dead body in the scene, so explosive hits do not hide it and floor contact does not
    /// despawn it.
    /// </summary>
    bool NotDisappears;
    bool HideColliderWhenDead;
    bool isBoss;

    /// <summary>
    /// Heavy mobs skip ground knockback in wound; airborne knockback still applies.
    /// </summary>
    bool isWeightHeavy;
    /// <summary>
    /// Order matters here: thisRigidbody must exist before SetMobProperties, because type 8 turns
    /// its gravity off, and ObjectLayer, thisAnimator and MoveCollider must be cached before
    /// setAlive reads them.
    /// </summary>
    void Awake()
    {
        thisRigidbody = GetComponent<Rigidbody>();
        MobNameID = GetMobNameID();
        SetMobProperties(MobNameID);
        ObjectLayer = gameObject.layer;
        // Needs a scene object named exactly "player"; GameObject.Find returns null otherwise, and
        // reading .transform then throws.
        playerTransform = GameObject.Find("player").transform;
        thisTransform = transform;
        thisAnimator = GetComponent<Animator>();
        MoveCollider = GetComponent<SphereCollider>();

        setAlive();

        SpikeCollider.GetComponent<monsterSpike>().damage = damage;
    }
    void FixedUpdate()
    {
        if (!isDead)
        {
            distanse = Vector3.Distance(playerTransform.position, thisTransform.position);
            // This visibility radius is fixed, so type 8, with vision 14, can chase the player at
            // 12 units while isMobVisible is false.
            if (distanse < 11)
            {
                isMobVisible = true;

            }
            else
            {
                isMobVisible = false;
            }

            currentDirection = Mathf.RoundToInt(thisTransform.eulerAngles.y);

            // The flag set by OnCollisionStay is overwritten here, so a block lasts until
            // ObstacleTime passes, i.e. 0.2 s after the last blocking contact.
            if (ObstacleTime > Time.time)
            {
                isObstacle = true;
            }
            else
            {
                isObstacle = false;
            }
            // The hitbox follows the Animator state names, so damage is dealt only while one of
            // the two attack clips is playing.
            if (thisAnimator.GetCurrentAnimatorStateInfo(0).IsName("monster2_attak(all)") || thisAnimator.GetCurrentAnimatorStateInfo(0).IsName("monster_secondAttak"))
            {
                SpikeCollider.enabled = true;
            }
            else
            {
                SpikeCollider.enabled = false;
            }



            Behavior();
        }






    }

    /// <summary>
    /// Picks one action per physics step in priority order. Out of vision range the mob idles, and
    /// a stationary mob only picks attacks. A moving mob first turns to face the player, then
    /// either jumps away when wounded, stands still when blocked, chases, attacks in range, or,
    /// once the player is dead, walks to eatDistance and eats. Each branch sets only some Animator
    /// bools, so untouched bools keep their last values.
    /// </summary>
    void Behavior()
    {


        if (isTargetFind())
        {


            if (isMobCanMovie)
            {
                if (isLookAtPlayer())
                {
                    // Both flags are set only for type 5; a receding mob that cannot fly falls
                    // through and does nothing this step.
                    if (isRecede() && isMobCanRecede)
                    {
                        if (isMobCanFly)
                        {
                            fly();
                            thisAnimator.SetBool("fly", true);
                            thisAnimator.SetBool("calmWalk", false);
                            thisAnimator.SetBool("moveBack", false);
                            thisAnimator.SetBool("move", false);
                            thisAnimator.SetBool("attak", false);
                        }
                    }
                    else if (!isObstacle)
                    {
                        // isTargetAttack also requires gravity, so a hovering mob keeps
                        // approaching even inside attack range.
                        if (!isTargetAttack())
                        {


                            // The slower calm walk applies only before the mob's first hit.
                            if (isMobCanChangeWalkSpeed && isCalm())
                            {
                                thisAnimator.SetBool("fly", false);
                                thisAnimator.SetBool("calmWalk", true);
                                thisAnimator.SetBool("attak", false);
                                thisAnimator.SetBool("move", false);
                                moveToPlayer(CalmMoveSpeed);
                            }
                            else
                           if (isFlyAttak)
                            {
                                thisAnimator.SetBool("move", true);
                                thisAnimator.SetBool("calmWalk", false);
                                thisAnimator.SetBool("attak", false);
                                moveToPlayer(moveSpeed);
                            }
                            else
                            {
                                thisAnimator.SetBool("fly", false);
                                thisAnimator.SetBool("move", true);
                                thisAnimator.SetBool("attak", false);
                                thisAnimator.SetBool("calmWalk", false);
                                moveToPlayer(moveSpeed);
                            }
                        }
                        else if (player.isAlive)
                        {
                            // Backing off leaves "attak" unchanged from the previous step.
                            if (isTargetTooClose())
                            {
                                moveBackward();
                                thisAnimator.SetBool("fly", false);
                                thisAnimator.SetBool("calmWalk", false);
                                thisAnimator.SetBool("moveBack", true);
                                thisAnimator.SetBool("move", false);
                            }
                            else if (isCanSecondAttak && distanse <= secondAttakDistanse)
                            {
                                thisAnimator.SetBool("secondAttak", true);
                            }
                            else
                            {
                                thisAnimator.SetBool("secondAttak", false);
                                thisAnimator.SetBool("fly", false);
                                thisAnimator.SetBool("calmWalk", false);
                                thisAnimator.SetBool("moveBack", false);
                                thisAnimator.SetBool("move", false);
                                thisAnimator.SetBool("attak", true);
                            }

                        }
                        else if (MoveToEat())
                        {


                            if (isMobCanChangeWalkSpeed && isCalm())
                            {
                                thisAnimator.SetBool("fly", false);
                                thisAnimator.SetBool("calmWalk", true);
                                thisAnimator.SetBool("attak", false);
                                thisAnimator.SetBool("move", false);
                                moveToPlayer(CalmMoveSpeed);
                            }
                            else
                            {
                                thisAnimator.SetBool("fly", false);
                                thisAnimator.SetBool("calmWalk", false);
                                thisAnimator.SetBool("move", true);
                                thisAnimator.SetBool("attak", false);
                                moveToPlayer(moveSpeed);
                            }
                        }
                        else
                        {
                            thisAnimator.SetBool("fly", false);
                            thisAnimator.SetBool("calmWalk", false);
                            thisAnimator.SetBool("move", false);
                            thisAnimator.SetBool("eat", true);
                            thisAnimator.SetBool("attak", false);
                        }
                    }
                    else
                    {
                        // Blocked by another enemy: stand still until ObstacleTime expires.
                        thisAnimator.SetBool("fly", false);
                        thisAnimator.SetBool("calmWalk", false);
                        thisAnimator.SetBool("attak", false);
                        thisAnimator.SetBool("move", false);
                    }
                }

                else
                {
                    // Not facing the player: turn in place while playing the move animation.
                    thisAnimator.SetBool("move", true);
                    thisAnimator.SetBool("attak", false);
                    rotateToPlayer();
                }
            }

            else
            {
                // Stationary mobs never move or rotate; they choose between the second attack, the
                // normal attack and idle by distance alone.
                if (player.isAlive)
                {
                    if (isCanSecondAttak && distanse <= secondAttakDistanse)
                    {
                        thisAnimator.SetBool("secondAttak", true);

                    }
                    else
                    {
                        thisAnimator.SetBool("secondAttak", false);
                        if (distanse <= AttakDistance)
                        {
                            thisAnimator.SetBool("attak", true);

                        }
                        else
                        {
                            thisAnimator.SetBool("attak", false);
                        }
                    }
                }
            }
        }
        else
        {
            // Player outside vision range: clear the movement and attack bools.
            thisAnimator.SetBool("calmWalk", false);
            thisAnimator.SetBool("move", false);
            thisAnimator.SetBool("attak", false);
        }
    }

    /// <summary>
    /// True while the player is farther away than eatDistance, i.e. the mob still has to walk
    /// toward the body.
    /// </summary>
    bool MoveToEat()
    {
        if (distanse > eatDistance)
        {
            return true;
        }
        else return false;

    }
    /// <summary>
    /// Calm means not yet hit since the last setAlive.
    /// </summary>
    bool isCalm()
    {
        if (!isAngry)
        {

            return true;
        }
        else
        {

            return false;
        }
    }

    /// <summary>
    /// Searches only direct children for one named JNT_Hip; the last match wins, and nothing is
    /// assigned when none matches.
    /// </summary>
    void GetHipTransform()
    {
        foreach (Transform child in transform)
        {
            if (child.name.Equals("JNT_Hip"))
            {

                JNT_Hip = child;


            }

        }

    }


    /// <summary>
    /// Enum to numeric ID: the boss maps to 1, and any value without a case falls back to 2.
    /// </summary>
    int GetMobNameID()
    {
        switch (mobName)
        {
            case MobName.monster2:
                return 2;
            case MobName.monster5:
                return 5;
            case MobName.monster7:
                return 7;
            case MobName.monster8:
                return 8;
            case MobName.monster9:
                return 9;
            case MobName.monster11:
                return 11;
            case MobName.monster13:
                return 13;
            case MobName.monster14:
                return 14;
            case MobName.monsterBoss1:
                return 1;
        }
        return 2;
    }
    /// <summary>
    /// Fills stats for one ID. Only case 1 sets the second-attack, wound-animation, boss, heavy and
    /// NotDisappears flags; every other case leaves them false. An ID with no case leaves all of
    /// these fields at their defaults.
    /// </summary>
    void SetMobProperties(int id)
    {
        switch (id)
        {
            case 2:
                {
                    giveCons = 15;
                    thisHealf = 2;

                    eatDistance = 1.0f;
                    AttakDistance = 1.8f;
                    visionDistance = 11f;
                    MinDistance = 1;

                    isAlwaysFlying = false;
                    isMobCanFly = false;
                    isMobCanRecede = false;
                    isMobCanChangeWalkSpeed = false;
                    isMobCanMovie = true;
                    HideColliderWhenDead = true;

                    CalmMoveSpeed = 3;
                    moveSpeed = 3;

                    damage = 1;

                    break;
                }
            case 5:
                {
                    giveCons = 1;
                    thisHealf = 3;


                    eatDistance = 1.9f;
                    AttakDistance = 3f;
                    visionDistance = 11;
                    MinDistance = 2.8f;

                    isAlwaysFlying = false;
                    isMobCanFly = true;
                    isMobCanRecede = true;
                    isMobCanChangeWalkSpeed = true;
                    isMobCanMovie = true;
                    HideColliderWhenDead = true;
                    CalmMoveSpeed = 4;
                    moveSpeed = 8;

                    damage = 2;

                    break;
                }
            case 7:
                {
                    giveCons = 10;
                    thisHealf = 3;


                    eatDistance = 1.3f;
                    AttakDistance = 1.7f;
                    visionDistance = 12;
                    MinDistance = 1.5f;

                    isAlwaysFlying = false;
                    isMobCanFly = false;
                    isMobCanRecede = false;
                    isMobCanChangeWalkSpeed = false;
                    isMobCanMovie = true;
                    HideColliderWhenDead = true;
                    CalmMoveSpeed = 1.5f;
                    moveSpeed = 1.5f;

                    damage = 2;
                    break;
                }
            case 8:
                {
                    giveCons = 20;
                    thisHealf = 3;


                    eatDistance = 1.3f;
                    AttakDistance = 2.0f;
                    visionDistance = 14;
                    MinDistance = 0.5f;

                    isAlwaysFlying = true;
                    isMobCanFly = false;
                    isMobCanRecede = false;
                    isMobCanChangeWalkSpeed = false;
                    // setAlive turns gravity off again for every reuse, because isAlwaysFlying is
                    // set.
                    thisRigidbody.useGravity = false;
                    isMobCanMovie = true;
                    HideColliderWhenDead = true;
                    CalmMoveSpeed = 3;
                    moveSpeed = 3;
                    damage = 2;
                    break;
                }
            case 9:
                {
                    giveCons = 5;
                    thisHealf = 2;


                    eatDistance = 1.3f;
                    AttakDistance = 4f;
                    visionDistance = 13;
                    MinDistance = 1.4f;

                    isAlwaysFlying = false;
                    isMobCanFly = false;
                    isMobCanRecede = false;
                    isMobCanChangeWalkSpeed = false;
                    isMobCanMovie = true;
                    HideColliderWhenDead = true;
                    CalmMoveSpeed = 3;
                    moveSpeed = 3;

                    damage = 2;

                    break;
                }
            case 11:
                {
                    giveCons = 25;
                    thisHealf = 3;


                    eatDistance = 1.0f;
                    AttakDistance = 2.0f;
                    visionDistance = 13;
                    MinDistance = 0.2f;

                    isAlwaysFlying = false;
                    isMobCanFly = false;
                    isMobCanRecede = false;
                    isMobCanChangeWalkSpeed = false;
                    isMobCanMovie = true;
                    HideColliderWhenDead = true;
                    CalmMoveSpeed = 3;
                    moveSpeed = 3;

                    damage = 2;
                    break;
                }

            case 13:
                {
                    giveCons = 30;
                    thisHealf = 3;


                    eatDistance = 1.0f;
                    AttakDistance = 4;
                    visionDistance = 10;
                    MinDistance = 0.2f;

                    isAlwaysFlying = false;
                    isMobCanFly = false;
                    isMobCanRecede = false;
                    isMobCanChangeWalkSpeed = false;
                    // Zero speeds and no movement: setAlive makes it kinematic, and Death despawns
                    // it without waiting for floor contact.
                    isMobCanMovie = false;
                    HideColliderWhenDead = true;
                    CalmMoveSpeed = 0;
                    moveSpeed = 0;
                    damage = 12;
                    break;
                }
            case 14:
                {
                    giveCons = 20;
                    thisHealf = 3;


                    eatDistance = 1.3f;
                    AttakDistance = 2.0f;
                    visionDistance = 12;
                    MinDistance = 1.5f;

                    isAlwaysFlying = false;
                    isMobCanFly = false;
                    isMobCanRecede = false;
                    isMobCanChangeWalkSpeed = false;
                    isMobCanMovie = true;
                    HideColliderWhenDead = true;
                    CalmMoveSpeed = 3.5f;
                    moveSpeed = 3.5f;

                    damage = 3;
                    break;
                }
            case 1:
                {
                    giveCons = 100;
                    thisHealf = 75;


                    // Boss ranges nest: under 3 units it backs away, from 3 to 4 it uses the
                    // second attack, from 4 to 5.5 the normal attack, and beyond that it chases.
                    eatDistance = 4.0f;
                    AttakDistance = 5.5f;
                    secondAttakDistanse = 4f;
                    visionDistance = 10;
                    MinDistance = 3f;
                    isHaveWoundAnimation = true;
                    isAlwaysFlying = false;
                    isMobCanFly = false;
                    isMobCanRecede = false;
                    isMobCanChangeWalkSpeed = true;
                    isMobCanMovie = true;
                    isCanSecondAttak = true;
                    NotDisappears = true;
                    HideColliderWhenDead = false;

                    CalmMoveSpeed = 2f;
                    moveSpeed = 3.5f;

                    damage = 5;

                    isBoss = true;
                    isWeightHeavy = true;
                    break;
                }
        }

    }
    /// <summary>
    /// Local axis pointing in the walking direction, chosen by moveDirrection, with x
    /// (transform.right) as the fallback.
    /// </summary>
    Vector3 GetMoveDirection()
    {

        switch (moveDirrection)
        {
            case MoveDirrection.z:
                {
                    return thisTransform.forward;
                }
            case MoveDirrection.y:
                {
                    return thisTransform.up;
                }
            default:
                {
                    return thisTransform.right;
                }
        }
    }
    bool isTargetTooClose()
    {
        if (distanse < MinDistance)
        {
            return true;
        }
        else return false;
    }
    /// <summary>
    /// Two-phase jump. The first call pushes the mob up and back and sets a 0.5 s deadline. Later
    /// calls switch to fly attack once the mob is 2 units above its start, has slowed below 1
    /// unit/s, or the deadline has passed. Landing on a flur resets both flags in OnCollisionEnter.
    /// </summary>
    void fly()
    {

        if (!isFlying)
        {
            isFlying = true;
            isFlyAttak = false;
            // Only y is used: starting at y 0.5, the rise ends above 2.5.
            flyUpPosition.y = thisTransform.position.y + 2;
            // An impulse changes velocity by force divided by mass, so a heavier Rigidbody jumps
            // lower.
            thisRigidbody.AddForce((-thisTransform.forward * 2f) + (thisTransform.up * 6), ForceMode.Impulse);
            flyTime = Time.time + 0.5f;
        }
        else if (thisTransform.position.y > flyUpPosition.y || thisRigidbody.velocity.magnitude < 1 || flyTime < Time.time)
        {
            if (!isFlyAttak)
            {
                isFlyAttak = true;




            }
        }
    }

    /// <summary>
    /// Wounded and not yet in a fly attack, so a hit during the homing phase does not start another
    /// jump.
    /// </summary>
    bool isRecede()
    {
        if (isWound && !isFlyAttak)
        {
            return true;
        }

        return false;
    }
    /// <summary>
    /// An angry mob sees twice as far, e.g. 11 becomes 22.
    /// </summary>
    float getVisionDistance()
    {
        if (isAngry)
        {
            return visionDistance * 2;
        }
        else return visionDistance;

    }
    bool isTargetFind()
    {

        if (distanse < getVisionDistance())
        {
            return true;
        }
        else return false;
    }
    /// <summary>
    /// Requires gravity, so hovering mobs (type 8 before landing) are never in attack range.
    /// </summary>
    bool isTargetAttack()
    {
        if (distanse <= AttakDistance && thisRigidbody.useGravity)
        {
            return true;
        }
        else return false;
    }
    /// <summary>
    /// Returns 1 when the yaw lies in [forwardDirection, backwardDirection) and -1 otherwise; with
    /// 90 and 270, a yaw of 90 gives 1 and a yaw of 270 gives -1.
    /// </summary>
    int hipDirection()
    {
        if (thisTransform.eulerAngles.y >= forwardDirection)
        {

            if (thisTransform.eulerAngles.y < backwardDirection)
            {

                return 1;
            }
        }
        return -1;
    }
    /// <summary>
    /// Resets per-life state so a pooled instance can be reused; it reads the components Awake
    /// cached, so it must not run before Awake. Health returns to thisHealf, and the mesh and
    /// colliders are re-enabled.
    /// </summary>
    public void setAlive()
    {
        isOnGround = false;
        isDead = false;
        despawnCoroutineStarted = false;
        thisAnimator.SetBool("isDead", false);
        // Jumps straight to the idle state by name, so the controller must contain a state named
        // monster2_idle.
        thisAnimator.Play("monster2_idle");
        isAngry = false;
        isWound = false;
        isFlying = false;
        isFlyAttak = false;
        setFire = true;
        healf = thisHealf;
        DeathCollider.enabled = true;
        RenderMesh.enabled = true;
        MoveCollider.enabled = true;
        MoveCollider.gameObject.layer = ObjectLayer;
        if (isAlwaysFlying)
        {
            thisRigidbody.useGravity = false;
        }

        // Stationary mobs are kinematic and weightless, so physics neither moves nor knocks them
        // back; moving mobs get dynamic bodies again.
        if (!isMobCanMovie)
        {


            thisRigidbody.isKinematic = true;
            thisRigidbody.useGravity = false;

        }
        else
        {
            thisRigidbody.isKinematic = false;
        }



    }

    /// <summary>
    /// Facing counts only when the rounded yaw equals the direction toward the player exactly;
    /// because &amp;&amp; binds tighter than ||, each line is one complete case, and equal x
    /// positions return false.
    /// </summary>
    bool isLookAtPlayer()
    {
        if (playerTransform.position.x < thisTransform.position.x && currentDirection == backwardDirection ||
        playerTransform.position.x > thisTransform.position.x && currentDirection == forwardDirection)

        {

            return true;
        }
        else
        {
            return false;
        }



    }


    /// <summary>
    /// Retreats at a fixed 2 units/s against the walking axis, except in animator states tagged
    /// noMove.
    /// </summary>
    void moveBackward()
    {
        if (!thisAnimator.GetCurrentAnimatorStateInfo(0).IsTag("noMove"))
        {
            thisRigidbody.MovePosition(thisTransform.position - GetMoveDirection() * Time.deltaTime * 2);
        }
    }

    /// <summary>
    /// Three movement modes: during a fly attack the mob homes in on the player, without gravity it
    /// moves along local -up, and with gravity it walks only once isOnGround is set. States tagged
    /// noMove block all three modes.
    /// </summary>
    void moveToPlayer(float speed)
    {
        if (!thisAnimator.GetCurrentAnimatorStateInfo(0).IsTag("noMove"))
        {
            if (isFlyAttak)
            {
                // Lerps toward a point MinDistance on the player's +x side using the fraction
                // speed × step; type 5 at speed 8 with a 0.02 s step closes 16% of the remaining
                // gap each step.
                thisRigidbody.MovePosition(Vector3.Lerp(thisTransform.position, new Vector3(playerTransform.position.x + MinDistance, playerTransform.position.y, playerTransform.position.z), speed * Time.deltaTime));
            }
            else if (!thisRigidbody.useGravity)
            {

                thisRigidbody.MovePosition(thisTransform.position + -thisTransform.up * Time.deltaTime * speed);
            }
            else if (isOnGround)
            {
                thisRigidbody.MovePosition(thisTransform.position + GetMoveDirection() * Time.deltaTime * speed);
            }
            else
            {
            }
        }



    }

    /// <summary>
    /// Turns toward the fixed yaw for the player's side by at most CalmMoveSpeed degrees per call,
    /// e.g. 3 degrees per step, so a 180 degree turn takes 60 steps.
    /// </summary>
    void rotateToPlayer()
    {
        if (playerTransform.position.x < thisTransform.position.x)
        {

            thisTransform.rotation = Quaternion.RotateTowards(thisTransform.rotation, Quaternion.Euler(0, backwardDirection, 0), CalmMoveSpeed);
        }
        else if (playerTransform.position.x > thisTransform.position.x)
        {

            thisTransform.rotation = Quaternion.RotateTowards(thisTransform.rotation, Quaternion.Euler(0, forwardDirection, 0), (CalmMoveSpeed));
        }
        if (thisTransform.eulerAngles.y < 0 || thisTransform.eulerAngles.y > 360)
        {
            thisTransform.rotation = Quaternion.Euler(0, 0, 0);
        }





    }
    /// <summary>
    /// Chooses the wound or death prefab for a weapon type; unknown types fall through the switch
    /// and spawn nothing.
    /// </summary>
    void GetParticleType(int particleType, bool isDead)
    {
        switch (particleType)
        {
            case SIMPLE_PARTICLE:
                {

                    if (isDead)
                    {
                        ParticleSpawn(deathParticles);
                    }
                    else
                    {
                        ParticleSpawn(woundParticles);
                    }

                    break;
                }
            // Plasma uses one prefab for both wounds and deaths.
            case PLASMA_PARTICLE:
                {

                    if (isDead)
                    {
                        ParticleSpawn(plasmaGunParticles);
                    }
                    else
                    {
                        ParticleSpawn(plasmaGunParticles);
                    }
                    break;
                }
            case FIRE_PARTICLE:
                {
                    if (isDead)
                    {
                        ParticleSpawn(FireDeathParticles);
                    }
                    else
                    {
                        ParticleSpawn(FireWoundParticles);
                    }
                    break;
                }
            case LASER_PARTICLE:
                {
                    if (isDead)
                    {
                        ParticleSpawn(LaserGunDeathParticles);
                    }
                    else
                    {
                        ParticleSpawn(LaserGunWoundParticles);
                    }
                    break;
                }
            case BAZUKA_PARTICLE:
                {
                    if (isDead)
                    {
                        ParticleSpawn(BazukaGunDeathParticles);
                    }
                    else
                    {
                        ParticleSpawn(BazukaGunWoundParticles);
                    }
                    break;
                }
        }
    }

    void ParticleSpawn(GameObject particles)
    {

        SimplePool.instance.Spawn(particles, new Vector3(0, 0, 0), JNT_Hip.rotation, JNT_Hip);
    }

    /// <summary>
    /// Marks the mob wounded and angry even on a killing hit. For example, type 5 starts with 3
    /// health: two hits of 1 leave 1 and knock it back, and a third hit leaves 0, which spawns
    /// death particles and calls Death.
    /// </summary>
    public void wound(int damage, bool EnemyWillExplode, int particleType)
    {
        isWound = true;
        isAngry = true;

        healf = healf - damage;
        if (healf > 0)
        {
            // Airborne knockback is a fixed 7 backward; ground knockback scales with damage, e.g.
            // damage 2 gives 6, and heavy mobs skip it.
            if (isAlwaysFlying || isFlying || isFlyAttak)
            {
                thisRigidbody.velocity = -thisTransform.forward * 7;
            }
            else if (!isWeightHeavy)
            {
                thisRigidbody.velocity = -thisTransform.forward * 3 * damage;
            }
            if (isHaveWoundAnimation)
            {
                thisAnimator.SetTrigger("wound");

            }

            GetParticleType(particleType, false);
        }
        else
        {
            GetParticleType(particleType, true);
            Death(EnemyWillExplode);
        }

    }

    /// <summary>
    /// Can run again on a dead body: only the first call triggers the death animation and kill
    /// bookkeeping, while later calls may only trigger deathMothe. The explode-hide check runs on
    /// every call.
    /// </summary>
    public void Death(bool EnemyWillExplode)
    {

        if (EnemyWillExplode && !NotDisappears)
        {
            DeathCollider.enabled = false;
            RenderMesh.enabled = false;
        }

        if (!isDead)
        {

            thisAnimator.SetTrigger("death");
            thisAnimator.SetBool("isDead", true);
            // Shared counters: one kill per death, the last kill's coins, and the running coin
            // total.
            MyPlayerSettings.instance.monstersKillsCount = MyPlayerSettings.instance.monstersKillsCount + 1;
            MyPlayerSettings.instance.CurrentKilledMonsterCoins = giveCons;
            MyPlayerSettings.instance.monstersKillsCoins = MyPlayerSettings.instance.monstersKillsCoins + giveCons;

            if (!MyPlayerSettings.instance.screenCaptured)
            {


                SimplePool.instance.Spawn(killText, JNT_Hip.position, new Quaternion(0, 0, 0, 0), null);
            }


            isMobVisible = false;
            isDead = true;

            isFlyAttak = false;
            isFlying = false;
            if (isBoss)
            {
                // Boss death ends the level through the endLevel coroutine.
                StartCoroutine("endLevel");
            }
            SpikeCollider.enabled = false;



            // A hovering mob that dies in the air falls to the floor, where OnCollisionStay
            // handles its despawn.
            if (isAlwaysFlying && !thisRigidbody.useGravity)
            {
                thisRigidbody.useGravity = true;
            }

            // Stationary mobs are kinematic and do not wait for floor contact, so they start
            // despawning here at once.
            if (!isMobCanMovie)
            {
                setFire = false;
                if (HideColliderWhenDead)
                {
                    MoveCollider.enabled = false;
                }

                StartCoroutine("Despawn");
                despawnCoroutineStarted = true;
            }

        }
        else
        {
            if (MyPlayerSettings.instance.isCanMoveDeadEnemy)
            {
                thisAnimator.SetTrigger("deathMothe");
            }
        }
    }

    /// <summary>
    /// Reports level completion to Unity Analytics outside the editor, then after 7 s asks the
    /// object named LevelCompletedCollider to load the level screen, which must exist.
    /// </summary>
    IEnumerator endLevel()
    {
        if (!Application.isEditor)
        {
            Analytics.CustomEvent(
            "level_complete",
            new Dictionary<string, object>
            {
            { "level_index", MyPlayerSettings.instance.CurrentLevel}
            }
        );
        }
          yield return new WaitForSeconds(7);
        GameObject.Find("LevelCompletedCollider").GetComponent<LevelCompleted>().Corutines("LoadLevelScreen");
        MyPlayerSettings.instance.SetRivive = false;


    }

    /// <summary>
    /// Returns the object to SimplePool 1.5 s after despawning starts.
    /// </summary>
    IEnumerator Despawn()
    {

        yield return new WaitForSeconds(1.5f);

        SimplePool.instance.Despawn(gameObject);
    }

    /// <summary>
    /// Touching a flur ends any jump or fly attack and clears isWound, so the next hit can trigger
    /// another recede.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {

        if ((isFlyAttak && collision.collider.tag.Equals("flur")) || (isFlying && collision.collider.tag.Equals("flur")))
        {
            isFlyAttak = false;
            isFlying = false;
            isWound = false;
        }
        // A hovering mob that reaches a floor, lift or stairs gets gravity back and from then on
        // walks like a grounded mob.
        if (!isDead && isAlwaysFlying && !thisRigidbody.useGravity)
        {
            if (collision.collider.CompareTag("liftFlur") || collision.collider.tag.Equals("flur") || collision.collider.tag.Equals("stairs"))
            {
                thisRigidbody.useGravity = true;
            }
        }

    }


    void OnCollisionStay(Collision collision)
    {
        if (!despawnCoroutineStarted)
        {


            // A dead mob resting on floor or stairs freezes in place and, unless it never
            // disappears (the boss, whose endLevel coroutine must run on), despawns after 1.5 s.
            if ((isDead && collision.collider.tag.Equals("flur")) || (isDead && collision.collider.tag.Equals("stairs")))
            {
                setFire = false;

                thisRigidbody.isKinematic = true;
                if (HideColliderWhenDead)
                {
                    MoveCollider.enabled = false;
                }
                if (!NotDisappears)
                    StartCoroutine("Despawn");
                despawnCoroutineStarted = true;
            }
            else if (isDead && collision.collider.CompareTag("liftFlur") && !NotDisappears)
            {
                setFire = false;
                StartCoroutine("Despawn");
                despawnCoroutineStarted = true;
                MoveCollider.gameObject.layer = LayerMask.NameToLayer("DeathOnTheLiftCollider");
            }


            // First contact with floor, lift or stairs lets gravity-based walking start in
            // moveToPlayer.
            if (!isOnGround)
            {
                if ((!isDead && collision.collider.tag.Equals("flur")) || ((!isDead && collision.collider.CompareTag("liftFlur"))) || (!isDead && collision.collider.tag.Equals("stairs")))
                {

                    isOnGround = true;
                }
            }

        }
        // Another enemy counts as blocking only when it lies on the player's side of this mob,
        // judged by hipDirection; e.g. facing -x with the other enemy and the player both at
        // smaller x blocks movement for 0.2 s.
        if (!isDead && collision.collider.tag.Equals("enemy"))
        {
            if ((hipDirection() < 0 && (thisTransform.position.x > collision.transform.position.x && playerTransform.position.x < thisTransform.position.x)) || (hipDirection() > 0 && (thisTransform.position.x < collision.transform.position.x && playerTransform.position.x > thisTransform.position.x)))
            {
                isObstacle = true;
                ObstacleTime = Time.time + 0.2f;
            }
            else
            {
                isObstacle = false;
            }
        }


    }
}
