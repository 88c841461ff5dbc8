/*
 * When the player enters this trigger, its three offsets are copied into the referenced scene
 * camera. If a Locker object is assigned, it is also moved to (1000, 1000, 0) and deactivated.
 */
using UnityEngine;

public class ChangeCameraTrigger : MonoBehaviour {
    public GameObject Locker;//локировщик взрывающихся желтых в начале локации
    public sceneCamera sceneCamera;
    public float CameraOffsetX;
    public float CameraOffsetZ;
    public float CameraOffsetY=1.6f;

    void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            sceneCamera.CameraOffsetX=CameraOffsetX;
            sceneCamera.CameraOffsetY = CameraOffsetY;
            sceneCamera.CameraOffsetZ = CameraOffsetZ;
           
            if (Locker != null)
            {
                Locker.GetComponent<Transform>().position = new Vector3(1000, 1000, 0);
                Locker.SetActive(false) ;
            }
        }
    }

}
