using UnityEngine;

/// <summary>
/// The gun's shooting script, beside GunFire on the gun: while the player is alive and holds fire it
/// spawns a bullet at the muzzle once every FireRate seconds. A gun with no bullet prefab (the
/// flamethrower fires through flameThrower) spawns nothing.
/// </summary>
public class shoting : MonoBehaviour {

    /// <summary>
    /// True while the player shoots; HealfCollider counts gun contacts only then.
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
            shoot = true;
            if (bullet != null && Time.time >= nextFire)
            {
                nextFire = Time.time + MyPlayerSettings.instance.FireRate;
                SimplePool.instance.Spawn(bullet, transform.position, transform.rotation, null);
                gunFire.Fire();
            }
        }
        else
        {
            shoot = false;
        }
    }
}
