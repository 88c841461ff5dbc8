/*
 * When the player enters the trigger, door_open is set on both door animators and the blocking
 * collider is disabled in the same frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class doorsAnimation : MonoBehaviour {
    public Animator DoorLeft;
    public Animator DoorRight;
    public BoxCollider DoorCollider;
    public float time=0.2f;
    // Use this for initialization
    void Start () {
		
	}

    void OnTriggerEnter(Collider other) {
        if (other.tag.Equals("Player")) {
            DoorLeft.SetBool("door_open", true);
            DoorRight.SetBool("door_open", true);
            // The collider goes off immediately rather than after the open animation, so the way
            // through is clear at once.
            DoorCollider.enabled = false;
          
        }
    }
    IEnumerator SetOpenDoor()
    {
        yield return new WaitForSeconds(time);
            DoorCollider.enabled = false;
        
      
    }
}
