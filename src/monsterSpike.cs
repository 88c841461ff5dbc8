/*
 * Each player entry into the trigger wounds the player by damage and passes along the player's z
 * position.
 */
using UnityEngine;

public class monsterSpike : MonoBehaviour {
    private bool SpikeTriggerEnter;
    public int damage;
   
    public void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            SpikeTriggerEnter = true;

            other.GetComponent<player>().Wounds(damage, other.transform.position.z);
        }
    }

}
