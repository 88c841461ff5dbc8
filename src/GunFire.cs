/*
 * Gun muzzle effect: Fire sets the fire trigger on the Animator found at Start, if there is one,
 * and spawns the Particle prefab from SimplePool at this transform.
 */
using UnityEngine;

public class GunFire : MonoBehaviour {

    private Animator thisAnimator;
    public GameObject Particle;
	// Use this for initialization
	void Start () {
        if(this.GetComponent<Animator>())
        {
            this.thisAnimator = this.GetComponent<Animator>();
        }
	}
	
	public void Fire ()
    {
        if(thisAnimator)
        {
            this.thisAnimator.SetTrigger("fire");
        }
        if(Particle)
        {
            SimplePool.instance.Spawn(Particle, this.transform.position, transform.rotation, null);
        }
	}
}
