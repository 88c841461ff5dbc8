/*
 * Sizes a volumetric light beam to the floor. Each physics step casts a ray up to 6 units ahead.
 * When it hits an object tagged "flur", the line's third point and its width are set from the
 * distance.
 */
using UnityEngine;

public class flashlight : MonoBehaviour {
    Transform thisTransform;
    public LineRenderer VolumeLight;

   public Animator VolumeLightAnimation;
    RaycastHit raycastHit;

    float distanse;

    // Use this for initialization
    void Start () {

        thisTransform = transform;

    }
	
	// Update is called once per frame
	void FixedUpdate () {

        if (Physics.Raycast(thisTransform.position, thisTransform.forward, out raycastHit, 6f)&& raycastHit.transform.tag.Equals("flur"))
        {
            distanse = Vector3.Distance(thisTransform.position, raycastHit.point);

            print("distanse=" + distanse);


            // The line renderer must have at least three positions. A hit 3 units away gives point
            // (0,0,3) and width 6.
            VolumeLight.SetPosition(2,new Vector3(0,0,distanse));
            VolumeLight.startWidth = distanse*2;
            VolumeLight.endWidth=distanse*2;
        }



    }
}
