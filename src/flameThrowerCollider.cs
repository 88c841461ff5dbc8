/*
 * A pooled trigger sphere that carries flamethrower damage forward. startBullet enables the
 * collider, wakes the rigidbody and starts stopBullet. FixedUpdate moves the sphere along its
 * forward axis at bulletSpeed until stopBullet disables, sleeps and despawns it after 1.3 seconds.
 * Health colliders it touches are wounded with the current gun damage.
 */
using UnityEngine;
using System.Collections;

public class flameThrowerCollider : MonoBehaviour {

    private Transform thisTransform;

    private Rigidbody thisRigidbody;
    private SphereCollider thisCollider;
    private bool isBulletFly;
    private float bulletSpeed = 8f;

    void Awake()
    {
        this.thisCollider = this.GetComponent<SphereCollider>();
        this.thisRigidbody = this.GetComponent<Rigidbody>();
        this.thisTransform = this.transform;
    }

    // Use this for initialization
    void Start()
    {
        
    }


	void FixedUpdate ()
    {
        if(this.isBulletFly)
        {
            // Inside FixedUpdate Time.deltaTime returns the fixed timestep, so each step is, for
            // example, 8 × 0.02 = 0.16 units.
            this.thisRigidbody.MovePosition(this.thisTransform.position + this.thisTransform.forward * Time.deltaTime * this.bulletSpeed);
        }
        
	}

    public void startBullet()
    {
        this.thisCollider.enabled = true;
        this.thisRigidbody.WakeUp();
        this.isBulletFly = true;
        StartCoroutine("stopBullet");
    }

    IEnumerator stopBullet()
    {
        yield return new WaitForSeconds(1.3f);
        this.isBulletFly = false;
        this.thisCollider.enabled = false;
        this.thisRigidbody.Sleep();
        SimplePool.instance.Despawn(gameObject);
    }

    void OnTriggerEnter(Collider other)
    {
        // GetComponentInParent searches the health collider's object and then its parents, so
        // MobBehaviour may sit higher in the hierarchy.
        if (other.gameObject.tag.Equals("enemyHealth"))
        {
            other.gameObject.GetComponentInParent<MobBehaviour>().wound(MyPlayerSettings.instance.currentGunDamage, false, MobBehaviour.FIRE_PARTICLE);
        }
    }

    private void hideBullet()
    {
        this.StopCoroutine("stopBullet");
        this.isBulletFly = false;
        this.thisCollider.enabled = false;
        this.thisRigidbody.Sleep();
        SimplePool.instance.Despawn(gameObject);
    }
}
