/*
 * On the first player entry, the monster is spawned from SimplePool at this object's x and y with
 * z 0. It faces -90° about Y when the player's x is smaller, otherwise 90°, and later entries do
 * nothing.
 */
using UnityEngine;

public class spawner : MonoBehaviour {

    private bool monsterIsSpawned;
    public GameObject monster;
    // Use this for initialization
    void Start () {
       
    }

    public void OnTriggerEnter(Collider other)
    {
        if (!monsterIsSpawned) {
            if (other.tag.Equals("Player"))
            {
                float angle;
                if (other.transform.position.x < transform.position.x)
                {
                    angle = -90;
                }
                else {
                    angle = 90;
                }
                SimplePool.instance.Spawn(monster, new Vector3(transform.position.x, transform.position.y, 0), Quaternion.Euler(0, angle, 0), null);
                monsterIsSpawned = true;
            }
        }
    }
}
