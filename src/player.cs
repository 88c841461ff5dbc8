/*
 * Drives the player character on each physics step. It reads the joystick axes, turns their
 * squared magnitude into a speed, moves the Rigidbody along its forward axis, and feeds speed,
 * direction, inertia, stairs blend and aim values to the Animator. Start either places the player
 * at the saved revive point or resets kill counters for a fresh run, and may force half a second
 * of reverse movement. Stair state comes from collision callbacks, and touching an enemy briefly
 * stops movement. Wounds spends armor before health and calls Death, which resets trial guns in
 * MyPlayerSettings and shows the death panel after a delay.
 */
using System;
using System.Collections;
using UnityEngine;
using CnControls;
using Random = UnityEngine.Random;

public class player : MonoBehaviour
{
    private Vector3 move;
    private Rigidbody thisRigidbody;
    private Animator thisAnimator;
    private Transform thisTransform;
    private upPanel upPanel;
    private static bool goRight = true;

    static bool turningBack;
    static bool isWalk;
    static bool isWantWalk;

    private Transform RotateJoystick;
    private Vector3 RotateJoystickBasePosition;
    /// <summary>
    /// Static so other scripts can read it without a reference; footStepsSound compares it against
    /// 3 and 2. It holds the value from the latest FixedUpdate.
    /// </summary>
    public static float speed;
    private Vector3 targetDir;
    private float angle;
    public static float aimDirection = 1f;
    private static bool isPlayMoveAnimation;
    /// <summary>
    /// Static and set by the gun methods in MyPlayerSettings; it picks the heavy aim clip here.
    /// </summary>
    public static bool isHeavyGun;
    private Transform RotateJoystickBasePositionTransform;
    [HideInInspector]
    public float thisMoveDirection;
    private float runSpeed;
    private float direction;
    private int health;
    private MonsterSettings monsterSettings;
    private float OldStairPosition;
    private float StairPosition;
    private GameObject monster;
    public static bool isAlive;
    private bool isOnStairs;
    private float stairsAnimationFloat;
    private int moveStairsDirection;
    private Vector3 MovieAngle;
    private bool stopMove;

    public UIButtons uibuttons;
    private float startStopMovieTime;
    /// <summary>
    /// Starts at 3; getMoveInertion then drives it between 0 and 10.
    /// </summary>
    private float inertion = 3;
    public bool changeDirectionOnstart;
    /// <summary>
    /// Time at which the enemy-contact stop ends; OnCollisionStay sets it 0.25 s ahead.
    /// </summary>
    [HideInInspector] public float stopTime;



    // Use this for initialization
    void Start()
    {
        // Must be true before FixedUpdate runs, because FixedUpdate and Wounds both return early
        // while it is false.
        isAlive = true;
        thisRigidbody = GetComponent<Rigidbody>();
        thisAnimator = GetComponent<Animator>();
        thisTransform = GetComponent<Transform>();

        // Revive branch: the kill counters are kept and the player is moved to the checkpoint. A
        // fresh start zeroes the counters instead.
        if (MyPlayerSettings.instance.SetRivive)
        {
            if (MyPlayerSettings.instance.changeDirectionOnRevive)
            {
                changeDirectionOnstart = true;
                StartCoroutine("changeDirection");
            }
            else changeDirectionOnstart = false;
            thisTransform.position = MyPlayerSettings.instance.rivivePoint;

        }
        else
        {
            MyPlayerSettings.instance.monstersKillsCount = 0;
            MyPlayerSettings.instance.CurrentKilledMonsterCoins = 0;
            MyPlayerSettings.instance.monstersKillsCoins = 0;
            // The flag can also be set in the Inspector, in which case the fresh start gets the
            // same timed reverse movement.
            if (changeDirectionOnstart)
                StartCoroutine("changeDirection");
        }

        upPanel = GameObject.Find("upPanel").GetComponent<upPanel>();
        RotateJoystick = GameObject.Find("Stick").GetComponent<Transform>();
        RotateJoystickBasePositionTransform = GameObject.Find("Joystick Base").GetComponent<Transform>();
        RotateJoystickBasePosition =
            new Vector3(RotateJoystick.position.x,
                RotateJoystick.position.y);
        health = MyPlayerSettings.instance.playerHealth;


        GameObject.Find("LevelCompletedCollider").GetComponent<LevelCompleted>().Onfade();
    }

    IEnumerator changeDirection()
    {
        // For 0.5 s FixedUpdate forces horizontal input to -1; this coroutine then hands control
        // back to the stick.
        yield return new WaitForSeconds(0.5f);
        changeDirectionOnstart = false;
    }

    void FixedUpdate()
    {
        


        // A dead player gets no movement and no animator updates.
        if (!isAlive) return;

        //Get touch stick input
        if (changeDirectionOnstart)
        {
            move = new Vector3(-1, CnInputManager.GetAxis("Vertical"));
            // A magnitude of 2 is above 0.4, so MoveSpeed takes the run branch: 2.21 plus
            // runSpeed, unless a turn, stop, aim or stairs case overrides it.
            speed = MoveSpeed(2f);
        }
        else
        {
            move = new Vector3(CnInputManager.GetAxis("Horizontal"), CnInputManager.GetAxis("Vertical"));
            // Squared magnitude drives the speed tier. Stick (0.5, 0.3) gives 0.34, the walk speed
            // 2.2; stick (0.8, 0) gives 0.64, a run.
            speed = MoveSpeed(move.sqrMagnitude);
        }


        hideWeaponsPanelIfOpen();


        // Must be computed before StairsAnimation and the move code, which read it in this same
        // step.
        thisMoveDirection = moveDirection();

        StairsAnimation();
        getMoveInertion();


        thisAnimator.SetFloat("moveDirection", thisMoveDirection);
        thisAnimator.SetFloat("inertion", inertion);
        thisAnimator.SetBool("takeAim", SimpleJoystick.TargetAim);
        thisAnimator.SetFloat("speed", speed);


        if (speed > 0)
        {
            if (speed > 0f)
            {
                // Motion is suppressed while the base layer is in a state tagged "noMove" or
                // "turn2", even if speed is above zero.
                if (!thisAnimator.GetCurrentAnimatorStateInfo(0).IsTag("noMove"))
                    if (!thisAnimator.GetCurrentAnimatorStateInfo(0).IsTag("turn2"))
                    {
                        if (thisMoveDirection > 0f)
                        {
                            // moveStairsDirection is set by MoveSpeed this step. When descending
                            // stairs, subtracting up pushes the body down the steps instead of
                            // letting it walk off them.
                            if (isOnStairs && moveStairsDirection == -1)
                            {
                                MovieAngle = thisTransform.forward - thisTransform.up;
                            }
                            else MovieAngle = thisTransform.forward;
                            // Inside FixedUpdate, Time.deltaTime equals the fixed step, so this
                            // advances speed units per second along MovieAngle.
                            thisRigidbody.MovePosition(thisTransform.position + MovieAngle * Time.deltaTime * speed);

                        }
                        else
                        {
                            if (isOnStairs && moveStairsDirection == -1)
                            {
                                MovieAngle = -thisTransform.forward - thisTransform.up;
                            }
                            else MovieAngle = -thisTransform.forward;
                            thisRigidbody.MovePosition(thisTransform.position + MovieAngle * Time.deltaTime * speed);
                        }
                    }
            }
        }

        if (SimpleJoystick.TargetAim)
        {
            // Aim vector runs from the joystick base to the stick. Its angle to the stick's up
            // axis, from 0 to 180, is scaled to 0 to 1 and used as the aim clip's normalized time
            // on layer 1. Pointing straight along up gives 0, and pointing sideways gives 0.5.
            targetDir = RotateJoystick.position - RotateJoystickBasePositionTransform.position;

            angle = Vector3.Angle(RotateJoystick.up, targetDir);

            // Only the sign of x matters here, while the raw x is passed to the animator below.
            if (targetDir.x > 0)
            {
                aimDirection = 1f;
            }
            else
            {
                aimDirection = -1f;
            }

            if (!isHeavyGun)
                thisAnimator.Play("takeAim", 1, angle / 180);
            else thisAnimator.Play("takeAimHeavy", 1, angle / 180);
            thisAnimator.SetFloat("aimDirection", targetDir.x);

        }
        else
        {
            // When not aiming, aim follows the hip facing, and firing is switched off in the
            // animator.
            aimDirection = SimpleJoystick.hipDirection;
            thisAnimator.SetFloat("aimDirection", 0f);
            thisAnimator.SetBool("fire", false);
        }
    }

    

    void hideWeaponsPanelIfOpen()
    {
        // Any stick movement or aiming asks upPanel to hide an open weapons panel; nothing happens
        // if the panel is already closed.
        if (upPanel.isWeaponsScrollPanelActive)
        {
            if (move.sqrMagnitude > 0.0f || SimpleJoystick.TargetAim)
            {
                upPanel.hideWeaponsScrollPanel = true;
            }
        }
    }


    //return speed, change SimpleJoystick.moveSpeedIndex
    float MoveSpeed(float magnitude)
    {
        // Sets the shared speed tier: values between 0.001 and 0.4 are walk (2), values above 0.4
        // are run (3), and near-zero values are 0.
        if (magnitude > 0)
        {
            if (magnitude > 0.001 && magnitude < 0.4)
            {
                SimpleJoystick.moveSpeedIndex = 2;
            }
            else if (magnitude > 0.4)
            {
                SimpleJoystick.moveSpeedIndex = 3;
            }
            else SimpleJoystick.moveSpeedIndex = 0;
        }
        else SimpleJoystick.moveSpeedIndex = 0;

        // These checks run in order and the first match wins. "turn1" keeps the player moving at
        // 2.1 even without input, and "turn2" stops it.
        if (thisAnimator.GetCurrentAnimatorStateInfo(0).IsTag("turn1"))
            return 2.1f;


        if (thisAnimator.GetCurrentAnimatorStateInfo(0).IsTag("turn2"))
            return 0f;
        // When the enemy-contact stop expires, movement resumes, and OnCollisionStay cannot start
        // a new stop for another 0.1 s.
        if (stopMove && stopTime < Time.time)
        {
            stopMove = false;
            startStopMovieTime = Time.time + 0.1f;
        }

        if (stopMove)
            return 0f;

        if (SimpleJoystick.moveSpeedIndex == 2)
            return 2.2f;
        if (SimpleJoystick.moveSpeedIndex > 2)
        {
            // Aiming, or the "rotateOnMove" state, caps running at 2.5.
            if (SimpleJoystick.TargetAim || thisAnimator.GetCurrentAnimatorStateInfo(0).IsName("rotateOnMove"))
            {
                return 2.5f;
            }
            else if (isOnStairs)
            {
                // Compares height with the previous step's sample. Rising gives 3.0 with direction
                // 1; equal or lower counts as descending, giving 2.7 with direction -1.
                if (OldStairPosition < thisTransform.position.y)
                {
                    moveStairsDirection = 1;
                    thisAnimator.SetFloat("stairsDirection", moveStairsDirection);
                    OldStairPosition = thisTransform.position.y;
                    return 3.0f;
                }
                else
                {
                    moveStairsDirection = -1;
                    thisAnimator.SetFloat("stairsDirection", moveStairsDirection);
                    OldStairPosition = thisTransform.position.y;
                    return 2.7f;
                }
            }
            else
                return 2.21f + runSpeed;
        }

        // Reached only for tier 0 or 1.
        return 0f;
    }

    /// <summary>
    /// Below speed 2, inertion climbs at 10 per second up to 10, reaching it in about one second
    /// from 0; at speed 2 or more it drops straight to 0. runSpeed grows at 5 per second while
    /// running without aiming, so it reaches about 3 after 0.6 s, giving a top speed near 5.2.
    /// </summary>
    void getMoveInertion()
    {
        if (speed < 2)
        {
            if (inertion < 10)
            {
                inertion = inertion + Time.deltaTime * 10;
            }
            else inertion = 10;
        }
        else inertion = 0;

        // Walk speed 2.2 does not pass the strict check, so only the run branch builds runSpeed;
        // once running, the result of 2.21 plus runSpeed keeps it above the threshold.
        if (speed > 2.2f && !SimpleJoystick.TargetAim)
        {
            if (runSpeed < 3)
            {
                runSpeed = runSpeed + Time.deltaTime * 5;
            }
            thisAnimator.SetFloat("runSpeed", runSpeed);
        }
        else
        {
            runSpeed = 0;
            thisAnimator.SetFloat("runSpeed", runSpeed);
        }
    }

    //rotate if turn 180 degree
    void faceDirection(int value)
    {
        // Keeps the animator's hipDirection and the shared SimpleJoystick.hipDirection in step,
        // and clears the rotate flag.
        thisAnimator.SetFloat("hipDirection", value);
        thisAnimator.SetBool("rotate", false);
        SimpleJoystick.hipDirection = value;
    }

    /// <summary>
    /// Zero horizontal input returns -1, so standing still counts as moving in the -1 direction.
    /// </summary>
    float moveDirection()
    {
        if (move.x > 0)
        {
            return 1;
        }
        return -1;
    }

    /// <summary>
    /// In the editor, keyboard horizontal input or the direction field decides; on a device, only
    /// the direction field does. Both fall back to the current hip direction when there is no
    /// input.
    /// </summary>
    float moveDirection2()
    {
        if (Application.isEditor)
        {
            if (Input.GetAxis("Horizontal") > 0 || direction > 0)
            {
                return 1;
            }
            else if (Input.GetAxis("Horizontal") < 0 || direction < 0)
            {
                return -1;
            }
            else return SimpleJoystick.hipDirection;
        }
        else
        {
            if (direction > 0)
            {
                return 1;
            }
            else if (direction < 0)
            {
                return -1;
            }

            return SimpleJoystick.hipDirection;
        }
    }

    /// <summary>
    /// Blends the "onStairs" parameter toward 1 or 0 at 3 per second. There is no clamp, so the
    /// value can pass either end by one step's increment.
    /// </summary>
    void StairsAnimation()
    {
        if (isOnStairs && stairsAnimationFloat < 1)
        {
            stairsAnimationFloat = stairsAnimationFloat + Time.deltaTime * 3;
            thisAnimator.SetFloat("onStairs", stairsAnimationFloat);
        }
        else if (!isOnStairs && stairsAnimationFloat > 0)
        {
            stairsAnimationFloat = stairsAnimationFloat - Time.deltaTime * 3;
            thisAnimator.SetFloat("onStairs", stairsAnimationFloat);
        }
    }

    /// <summary>
    /// Armor absorbs damage first, and any excess goes to health. Armor 2 with damage 5 leaves
    /// armor at -3 and takes 3 from health. Armor 5 with damage 2 leaves armor at 3 and no health
    /// loss. With armor already at or below 0, the full damage hits health.
    /// </summary>
    public void Wounds(int damage, float position)
    {
        if (!isAlive)
            return;

        if (MyPlayerSettings.instance.playerArmor > 0)
        {
            MyPlayerSettings.instance.playerArmor -= damage;
            upPanel.setArmor(MyPlayerSettings.instance.playerArmor);
            if (MyPlayerSettings.instance.playerArmor < 0)
            {
                damage = Mathf.Abs(MyPlayerSettings.instance.playerArmor);
            }
            else if (MyPlayerSettings.instance.playerArmor == 0)
            {
                damage = 0;
            }
        }

        if (MyPlayerSettings.instance.playerArmor <= 0)
        {
            MyPlayerSettings.instance.playerHealth -= damage;
            upPanel.setHealth(MyPlayerSettings.instance.playerHealth);
            if (MyPlayerSettings.instance.playerHealth < 1)
            {
                Death();
            }
        }

        // Hit reactions play only in a state tagged "noMove", on layers 3 and 4 together. Facing
        // -1 with the hit's z below the player's z plays "wound_forward"; every other case plays
        // "wound_back".
        if (thisAnimator.GetCurrentAnimatorStateInfo(0).IsTag("noMove"))
        {
            if (SimpleJoystick.hipDirection < 0)
            {
                if (position < thisTransform.position.z)
                {
                    thisAnimator.Play("wound_forward", 3);
                    thisAnimator.Play("wound_forward", 4);
                }
                else
                {
                    thisAnimator.Play("wound_back", 3);
                    thisAnimator.Play("wound_back", 4);
                }
            }
            else
            {
                thisAnimator.Play("wound_back", 3);
                thisAnimator.Play("wound_back", 4);
            }
        }
    }

    /// <summary>
    /// Setting isAlive first blocks further movement and damage. Trial guns are then removed by
    /// rebuilding the unlocked list from stored flags, and the gun id is reset to 1.
    /// </summary>
    public void Death()
    {
        isAlive = false;
        thisAnimator.SetTrigger("death");

        SetWeaponColliderTrigger(true);
        MyPlayerSettings.instance.haveFreeGuns = false;
        MyPlayerSettings.instance.tryFreeItems.Clear();

        MyPlayerSettings.instance.updateUnlockedGunList();
        MyPlayerSettings.instance.currentGunId = 1;

        StartCoroutine(DeadPanel());
    }

    /// <summary>
    /// The death panel appears 1.2 s after death.
    /// </summary>
    IEnumerator DeadPanel()
    {
        yield return new WaitForSeconds(1.2f);
        uibuttons.deathPanel();
    }

    /// <summary>
    /// Switches every BoxCollider on the held gun instance to the given trigger state.
    /// </summary>
    void SetWeaponColliderTrigger(bool value)
    {
        var cols = MyPlayerSettings.instance.currentGunPrefab.GetComponents<BoxCollider>();
        foreach (var collider in cols)
        {
            collider.isTrigger = value;
        }
    }

    /// <summary>
    /// isOnStairs is true only between entering and leaving contact with a collider tagged
    /// "stairs".
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.tag.Equals("stairs"))
        {
            isOnStairs = true;
        }
    }

    void OnCollisionExit(Collision collision)
    {
        if (collision.collider.tag.Equals("stairs"))
        {
            isOnStairs = false;
        }
    }

    /// <summary>
    /// While touching an enemy, starts a 0.25 s stop, unless one is already active or the 0.1 s
    /// cooldown set in MoveSpeed has not passed.
    /// </summary>
    void OnCollisionStay(Collision collision)
    {
        if (collision.collider.tag.Equals("enemy"))
        {
            if (!stopMove)
                if (startStopMovieTime < Time.time)
                {
                    stopTime = Time.time + 0.25f;
                    stopMove = true;
                }
        }
    }
}
