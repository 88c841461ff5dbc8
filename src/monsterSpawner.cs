/*
 * Spawns its monster from SimplePool once, as soon as an Update finds the player between 5 and 15
 * units away.
 */
using UnityEngine;

public class monsterSpawner : MonoBehaviour {
    public GameObject player;
    public GameObject monster;
private float distance;
    private bool monsterIsSpawned;
    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        if (!monsterIsSpawned) {
            distance = Vector3.Distance(player.transform.position, transform.position);
            // For example, at 20 units nothing happens. At 10 units the monster appears at this x
            // and y with z 0, turned -90° about Y if the player's x is smaller, otherwise 90°.
            if (distance < 15 && distance > 5)
            {
                float angle;
                if (player.transform.position.x < transform.position.x)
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
