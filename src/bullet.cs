/*
 * Moves a pooled bullet and finds hits by raycasting over the stretch it covered since the
 * previous frame. startBullet resets its flags and starts stopBullet, which despawns it once the
 * current gun's bullet lifetime has passed. Each frame Update moves it, wounds enemies and sparks
 * on floors and ceilings. It then either ricochets once or calls hideBullet. isBulletRecoshet
 * records that the ricochet has been used, and the bullet flies at half speed afterwards.
 */
using UnityEngine;
using System.Collections;

public class bullet : MonoBehaviour {

    /// <summary>
    /// The int values are passed to MobBehaviour.wound as the particle kind and copied into the
    /// static PartileType.
    /// </summary>
    public enum EnemyPartileType
    {
        SIMPLE_PARTICLE = 0,
        FIRE_PARTICLE = 1,
        PLASMA_PARTICLE = 2,
        LASER_PARTICLE = 3,
    };

    private Transform thisTransform;
    private Transform rayCastTransform;

    public Renderer thisRenderer;

    public GameObject metalSpark;
    public LayerMask mask;
    public bool bulletCanRicoshet;
    public bool bulletCanChangeScale;

    public bool EnemyWillExplode;

    private bool isBulletFly;
    private bool isBulletRecoshet;
    private RaycastHit raycastHit;

    public AudioClip floorSound;
    public AudioClip enemySound;
    public float floorSoundVolume;
    public float enemySoundVolume;
    public EnemyPartileType enemyPartileType = EnemyPartileType.SIMPLE_PARTICLE;

    /// <summary>
    /// Static, so it holds the type of whichever bullet started most recently, shared across all
    /// bullet instances.
    /// </summary>
    public static int PartileType = 0;

    private Vector3 previewBulletPosition;


   void Awake()
    {
        this.thisTransform = this.transform;
    }


    public void startBullet()
    {
        if (this.bulletCanChangeScale)
        {
            // Stretches the bullet to a Z scale of 20 at launch; a ricochet shortens it to 5.
            this.thisTransform.localScale = new Vector3(this.thisTransform.localScale.x, this.thisTransform.localScale.y, 20f);
        }
        PartileType = (int)this.enemyPartileType;

        this.isBulletFly = true;
        this.isBulletRecoshet = false;
        this.thisRenderer.enabled = true;
        previewBulletPosition = this.thisTransform.position;
       
        StartCoroutine("stopBullet");
    }

    IEnumerator stopBullet()
    {
        yield return new WaitForSeconds(MyPlayerSettings.instance.currentGunBulletLiveTime);
        this.isBulletFly = false;
        this.thisRenderer.enabled = false;
        this.isBulletRecoshet = false;
        SimplePool.instance.Despawn(gameObject);
    }

    void Update()
    {
        if (this.isBulletFly)
        {
            // After a ricochet the bullet moves at half the gun's bullet speed, but only when
            // bulletCanRicoshet is set.
            if (bulletCanRicoshet && isBulletRecoshet)
            {
                this.thisTransform.Translate(Vector3.forward * Time.deltaTime * (MyPlayerSettings.instance.currentGunBulletSpeed / 2f));
            }
            else
            {
                this.thisTransform.Translate(Vector3.forward * Time.deltaTime * MyPlayerSettings.instance.currentGunBulletSpeed);
            }
            if (Physics.Raycast(this.previewBulletPosition, this.thisTransform.forward, out this.raycastHit, (this.thisTransform.position - this.previewBulletPosition).magnitude, this.mask.value))
            {

                if (this.raycastHit.collider.CompareTag("enemyHealth"))
                {
                    if (this.enemySound != null)
                    {
                        SoundManager.instance.PlayOneShot(enemySound, enemySoundVolume);
                    }
                    // A hit on a live mob ends the bullet. A hit on a dead mob marks the bullet as
                    // ricocheted so it keeps flying. A later floor hit then despawns it instead of
                    // bouncing.
                    if(!this.raycastHit.transform.gameObject.GetComponent<MobBehaviour>().isDead)
                    {
                        this.hideBullet();
                    }
                    else
                    {
                        this.isBulletRecoshet = true;
                    }
                    
                    // wound runs after the isDead check above, so that check sees the mob's state
                    // before this hit.
                    this.raycastHit.transform.gameObject.GetComponent<MobBehaviour>().wound(MyPlayerSettings.instance.currentGunDamage, EnemyWillExplode, (int)enemyPartileType);
                }
                else if(this.raycastHit.collider.CompareTag("flur") || this.raycastHit.collider.CompareTag("ceiling") || this.raycastHit.collider.CompareTag("liftFlur"))
                {
                    SimplePool.instance.Spawn(metalSpark, this.raycastHit.point, this.thisTransform.rotation, null);
                    if (this.floorSound != null)
                    {
                        SoundManager.instance.PlayOneShot(floorSound, floorSoundVolume);
                    }

                    // Only the first surface hit can ricochet; a second hit, or any hit with
                    // ricochet disabled, despawns the bullet.
                    if (this.bulletCanRicoshet && !isBulletRecoshet)
                    {
                        // The bounce direction is a uniformly random rotation, not a reflection
                        // about the hit normal, and flight restarts from the hit point.
                        this.thisTransform.rotation = Random.rotation;
                        this.thisTransform.transform.position = raycastHit.point;
                        if (this.bulletCanChangeScale)
                        {
                            this.thisTransform.localScale = new Vector3(this.thisTransform.localScale.x, this.thisTransform.localScale.y, 5f);
                        }
                        isBulletRecoshet = true;
                        
                    }
                    else
                    {
                        this.hideBullet();
                    }
                }
                else
                {
                    this.hideBullet();
                }
            }
            // After a ricochet this takes the hit point, so the next sweep starts there.
            this.previewBulletPosition = this.thisTransform.position;
        }
    }

    private void hideBullet()
    {
        this.isBulletFly = false;
        this.isBulletRecoshet = false;
        this.StopCoroutine("stopBullet");
        this.thisRenderer.enabled = false;
        SimplePool.instance.Despawn(gameObject);
    }
}
