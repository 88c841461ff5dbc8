/*
 * When the player enters, the linked lift is started toward endPosition at this trigger's speed.
 */
using UnityEngine;

public class liftTrigger : MonoBehaviour {
    public float endPosition;
    public float speed;
    public lift lift;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            lift.startLift(endPosition, speed);
        }
    }
}
