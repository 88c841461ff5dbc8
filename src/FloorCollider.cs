/*
 * A trigger that reports its floor number to the FloorManager when the player enters it; the
 * manager is found by object name at Start.
 */
using UnityEngine;

public class FloorCollider : MonoBehaviour {
    public int floor;
    private FloorManager floorManager;
    // Use this for initialization
    public void Start() {
        floorManager = GameObject.Find("FloorManager").GetComponent<FloorManager>();
    }
    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            floorManager.setFloor( floor);
        }
    }
}
