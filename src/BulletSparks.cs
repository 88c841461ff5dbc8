/*
 * Plays a pooled spark effect. startBullet starts the particle system and fires the animator's
 * fire trigger when an Animator exists. After lifeTime seconds it clears the particles and returns
 * the object to SimplePool.
 */
using UnityEngine;
using System.Collections;

public class BulletSparks : MonoBehaviour
{
    private Animator animator;
    private ParticleSystem particle;

    public float lifeTime = 0.1f;
    // Use this for initialization
    void Awake()
    {
        this.animator = this.GetComponent<Animator>();
        this.particle = this.GetComponent<ParticleSystem>();
    }

    public void startBullet()
    {
        this.particle.Play();
        StartCoroutine("stopSpark", this.lifeTime);

        if(this.animator)
        {
            animator.SetTrigger("fire");
        }
    }

    IEnumerator stopSpark(float time)
    {
        yield return new WaitForSeconds(time);
        this.particle.Clear();
        SimplePool.instance.Despawn(gameObject);
    }  
}
