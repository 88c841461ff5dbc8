/*
 * When spawned, pushes its Rigidbody away with explosion force 1000 and radius 30, then destroys
 * the object after 5 to 10 seconds.
 */
using UnityEngine;

public class forse : MonoBehaviour {

	// Use this for initialization
	void Start () {


        GetComponent<Rigidbody>().AddExplosionForce(1000f, transform.position, 30);

        Destroy(gameObject, 5 + Random.Range(0f, 5f));
    }
}
