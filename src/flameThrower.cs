/*
 * Drives a flamethrower's particle stream from the fire control each frame. While the player is
 * alive and firing, it switches to full flame settings once and starts the looping sound. It also
 * spawns a pooled FireCollider every fireRate seconds and raycasts ahead to place a shared
 * collision plane on floor, ceiling or stairs hits. Otherwise it shrinks the flame once and stops
 * the sound. isFireStoped records which settings are currently applied.
 */
using UnityEngine;


public class flameThrower : MonoBehaviour {


    public Transform FirePanel;

    private Transform thisFirePanel;

    private Transform thisTransform;
    private RaycastHit raycastHit;

    public GameObject particle;
    private Transform particleTransform;

    public GameObject FireCollider;

    private ParticleSystem ps;

    public LayerMask mask;

    

    private float startSize;

    private float fireRate = 0.5f;
    private float nextFire;

    private string flurTag = "flur";

    /// <summary>
    /// Starts false, so the first frame without fire input calls StopFire and StopLoopShot even
    /// though firing never began.
    /// </summary>
    private bool isFireStoped;

    private bool collideStairs;

    public AudioClip fireSound;
    public float soundVolume;

    // Use this for initialization
    void Start()
    {
        this.thisTransform = this.transform;
        this.ps = particle.GetComponent<ParticleSystem>();
        this.particleTransform = particle.transform;
        this.SetEmissionEnable();


        // A single plane named flamethrowerFirePlane serves the scene; a later flamethrower finds
        // and reuses it instead of creating another.
        if(GameObject.Find("flamethrowerFirePlane") == null)
        {
            this.thisFirePanel = Instantiate(this.FirePanel);
            this.thisFirePanel.name = "flamethrowerFirePlane";
        }
        else
        {
            this.thisFirePanel = GameObject.Find("flamethrowerFirePlane").GetComponent<Transform>();
        }
        
    }

    void Update()
    {
        //We must checked it to not interrupt the animation every frame. Only transformate to fire when we start it!
        if (player.isAlive && CnControls.SimpleJoystick.Fire)
        {
            if (this.isFireStoped)
            {
                this.Fire(this.ps);
                print("PlayLoopShot");
                SoundManager.instance.PlayLoopShot(fireSound, soundVolume);
            }
            // Spawns at most once per fireRate. For example, a spawn at 3.2 s pushes nextFire to
            // 3.7 s, and nothing spawns until Time.time passes that.
            if (CnControls.SimpleJoystick.Fire && Time.time > nextFire)
            {
                print("SimplePool.instance.Spawn");
                SimplePool.instance.Spawn(FireCollider, this.particleTransform.position, particleTransform.rotation, null);
                nextFire = Time.time + fireRate;
            }
            // The ray reaches 30 units. A miss disables particle collision, while a hit on a
            // surface with another tag leaves collision as it was.
            if (Physics.Raycast(this.thisTransform.position, this.thisTransform.forward, out this.raycastHit, 30f, this.mask.value))
            {
                if (this.raycastHit.collider.CompareTag(flurTag) || this.raycastHit.collider.CompareTag("ceiling") || this.raycastHit.collider.CompareTag("stairs"))
                {

                    this.fireCollision();
                }
            }
            else
            {
                ParticleSystem.CollisionModule psc = this.ps.collision;
                psc.enabled = false;
            }
        }
        else if(!this.isFireStoped)
        {
            this.StopFire(this.ps);
            print("StopLoopShot");
            SoundManager.instance.StopLoopShot();
        }
    }

    private void fireCollision()
    {
        ParticleSystem.CollisionModule psc = this.ps.collision;
        psc.enabled = true;
        // Plane slot 0 follows the moved transform, whose up axis is turned onto the hit normal,
        // so particles collide with the surface at the hit point.
        psc.SetPlane(0, this.thisFirePanel);
        this.thisFirePanel.position = this.raycastHit.point;
        this.thisFirePanel.rotation = Quaternion.FromToRotation(Vector3.up, this.raycastHit.normal);
    }

  

    private void SetEmissionEnable()
    {
        ParticleSystem.EmissionModule em = ps.emission;
        em.enabled = true;
    }

    /// <summary>
    /// Full flame settings. StopFire below keeps the emitter running, but with tiny, short-lived
    /// particles instead of stopping it.
    /// </summary>
    private void Fire(ParticleSystem ps)
    {
        this.isFireStoped = false;
        ParticleSystem.MainModule main = ps.main;
        main.startSpeed = 8f;
        main.startLifetime = new ParticleSystem.MinMaxCurve(1f, 2.1f);
        main.startSize = new ParticleSystem.MinMaxCurve(1f, 3.1f);
        main.startRotation = new ParticleSystem.MinMaxCurve(-360f, 360f);
    }
    private void StopFire(ParticleSystem ps)
    {
        this.isFireStoped = true;
        ParticleSystem.MainModule main = ps.main;
        main.startSpeed = 2f;
        main.startLifetime = new ParticleSystem.MinMaxCurve(0.01f, 0.2f);
        main.startSize = new ParticleSystem.MinMaxCurve(0.01f, 0.2f);
        main.startRotation = 0f;
    }
}
