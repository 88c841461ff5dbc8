using UnityEngine;

/// <summary>
/// Hit zone on a monster's body part; damage goes to the MobBehaviour on the root object.
/// </summary>
public class HealfCollider : MonoBehaviour
{
    /// <summary>
    /// OnTriggerStay fires every physics step, so a shot is taken back once it has dealt its damage.
    /// </summary>
    void OnTriggerStay(Collider collision)
    {
        if (collision.CompareTag("gun"))
        {
            if (shoting.shoot)
            {
                shoting.shoot = false;
                transform.root.GetComponent<MobBehaviour>().wound(MyPlayerSettings.instance.currentGunDamage, false, bullet.PartileType);
                print("gun collision!!!!!!");
            }
        }
    }
}
