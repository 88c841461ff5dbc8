/*
 * While the joystick's TargetAim flag is set, casts a ray up to 10 units ahead each frame. It
 * moves TargetFinderCollider to the hit point and draws the ray in the editor.
 */
using UnityEngine;

public class findAim : MonoBehaviour {
    Transform thisTransform;

    RaycastHit raycastHit;
    RaycastHit raycastRight;

    // Use this for initialization
    void Start () {
        thisTransform = transform;



    }

    // Update is called once per frame
    void Update () {
        if (CnControls.SimpleJoystick.TargetAim)
        {


            if (Physics.Raycast(thisTransform.position, thisTransform.forward, out raycastHit, 10f))
            {
                Debug.DrawRay(thisTransform.position, thisTransform.forward * 10, Color.red);

                // If nothing is hit, the collider stays where it was last placed.
                TargetFinderCollider.transform.position=raycastHit.point;
            }





        }
      

    }
    public GameObject TargetFinderCollider;
    public LayerMask mask;

}
