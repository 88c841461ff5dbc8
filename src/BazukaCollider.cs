/*
 * Briefly turns on a sphere trigger for splash hits. startCollder enables the collider and starts
 * stopCollider, which disables it 0.3 seconds later. Any collider tagged enemy that enters during
 * that window takes half the current gun damage, with fire particles.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BazukaCollider : MonoBehaviour
{

    private SphereCollider thisCollider;
    // Use this for initialization
    void Awake()
    {
        this.thisCollider = this.GetComponent<SphereCollider>();
    }

    public void startCollder()
    {
        this.thisCollider.enabled = true;
        StartCoroutine("stopCollider");
    }

    IEnumerator stopCollider()
    {
        yield return new WaitForSeconds(0.3f);
        this.thisCollider.enabled = false;
    }

    void OnTriggerEnter(Collider target)
    {
        if (target.CompareTag("enemy"))
        {
            target.transform.gameObject.GetComponent<MobBehaviour>().wound(MyPlayerSettings.instance.currentGunDamage / 2, false, MobBehaviour.FIRE_PARTICLE);
        }
    }
}
