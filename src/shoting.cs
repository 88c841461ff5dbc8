using UnityEngine;

/// <summary>
/// The gun's shooting script, beside GunFire on the gun: while the player is alive and holds fire it
/// spawns a bullet at the muzzle once every FireRate seconds. A gun with no bullet prefab (the
/// flamethrower fires through flameThrower) spawns nothing.
/// </summary>
public class shoting : MonoBehaviour {

    /// <summary>
    /// Set by each shot while the player fires; HealfCollider counts a gun contact only then, once.
    /// </summary>
    public static bool shoot;

    public GameObject bullet;

    private GunFire gunFire;
    private float nextFire;

    void Start () {
        gunFire = GetComponent<GunFire>();
    }

    void Update () {
        if (player.isAlive && CnControls.SimpleJoystick.Fire)
        {
            if (Time.time >= nextFire)
            {
                shoot = true;
                nextFire = Time.time + MyPlayerSettings.instance.FireRate;
                if (bullet != null)
                {
                    SimplePool.instance.Spawn(bullet, transform.position, transform.rotation, null);
                    gunFire.Fire();
                }
            }
        }
        else
        {
            shoot = false;
        }
    }
}
