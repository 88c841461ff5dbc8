/*
 * Moves a pooled rocket projectile and finds hits by raycasting along the stretch it covered since
 * the last frame. startBullet arms it and starts stopBullet, which despawns it once the current
 * gun's bullet lifetime has passed. Each frame Update advances it at the current bullet speed. On
 * a hit it wounds the mob or spawns a surface spark, then hideBullet despawns it early.
 * previewBulletPosition carries the sweep origin from one frame to the next.
 */
using UnityEngine;
using System.Collections;

public class bazukaGunBullet : MonoBehaviour {

    

    private Transform thisTransform;
    private Transform rayCastTransform;

    public Renderer thisRenderer;
    

    public GameObject flurSpark;
    public GameObject CeilingSpark;
    public LayerMask mask;

    private bool isBulletFly;
    private RaycastHit raycastHit;

    public AudioClip floorSound;
    public AudioClip enemySound;
    private ParticleSystem SmokeParticle;
    private LensFlare lensFlare;
    private Vector3 previewBulletPosition;

    public void startBullet()
    {
        this.isBulletFly = true;
        this.thisRenderer.enabled = true;
        // Seeds the sweep origin, so the first Update casts only over this frame's movement and
        // not from a position left over from the previous pooled use.
        this.previewBulletPosition = thisTransform.position;
        this.SmokeParticle.Play();
        this.lensFlare.enabled = true;
        StartCoroutine("stopBullet");
    }

    void Awake()
    {
        this.thisTransform = this.transform;
        this.SmokeParticle = this.GetComponent<ParticleSystem>();
        this.lensFlare = this.GetComponent<LensFlare>();
       
    }

    IEnumerator stopBullet()
    {
        yield return new WaitForSeconds(MyPlayerSettings.instance.currentGunBulletLiveTime);
        this.isBulletFly = false;
        this.thisRenderer.enabled = false;
        this.lensFlare.enabled = false;
        this.SmokeParticle.Stop();
        SimplePool.instance.Despawn(gameObject);
    }

    void Update()
    {
        if (this.isBulletFly)
        {
            this.thisTransform.Translate(Vector3.forward * Time.deltaTime * MyPlayerSettings.instance.currentGunBulletSpeed);
            // The ray runs from last frame's position for exactly the distance travelled, so a
            // collider lying between two frames is still found. For example, speed 60 at 0.02 s
            // per frame casts a 1.2 unit ray.
            if (Physics.Raycast(this.previewBulletPosition, this.thisTransform.forward, out raycastHit, (this.thisTransform.position - this.previewBulletPosition).magnitude, this.mask.value))
            {
                
                if (this.raycastHit.collider.CompareTag("enemyHealth"))
                {
                    if (this.enemySound != null)
                    {
                        SoundManager.instance.PlayOneShot(enemySound, 1f);
                    }
                    // raycastHit.transform is the rigidbody's transform when the hit collider has
                    // one, so MobBehaviour is looked up on that object.
                    this.raycastHit.transform.gameObject.GetComponent<MobBehaviour>().wound(MyPlayerSettings.instance.currentGunDamage, true, MobBehaviour.BAZUKA_PARTICLE);
                    this.hideBullet();
                }
                else if (this.raycastHit.collider.CompareTag("flur"))
                {
                    if (this.floorSound != null)
                    {
                        SoundManager.instance.PlayOneShot(floorSound, 1f);
                    }
                    // Floor and ceiling sparks get fixed opposite X rotations (-90 and +90) rather
                    // than the hit normal.
                    SimplePool.instance.Spawn(flurSpark, this.raycastHit.point, Quaternion.Euler(-90f, 0f, 0f), null);
                    this.hideBullet();
                }
                else if(this.raycastHit.collider.CompareTag("ceiling"))
                {
                    if (this.floorSound != null)
                    {
                        SoundManager.instance.PlayOneShot(floorSound, 1f);
                    }
                    SimplePool.instance.Spawn(CeilingSpark, this.raycastHit.point, Quaternion.Euler(90f, 0f, 0f), null);
                    this.hideBullet();
                }
                else
                {
                    this.hideBullet();
                }
            }
            this.previewBulletPosition = this.thisTransform.position;
        }
    }

    private void hideBullet()
    {
        this.isBulletFly = false;
        // Cancels the pending lifetime coroutine, so it cannot despawn this object a second time
        // after the pool reuses it.
        this.StopCoroutine("stopBullet");
        this.thisRenderer.enabled = false;
        this.lensFlare.enabled = false;
        SimplePool.instance.Despawn(gameObject);
        this.SmokeParticle.Stop();
    }
}
