using UnityEngine;

/// <summary>
/// Keeps this lamp at Point's position every frame and sets it once in Awake so there is no wrong
/// first frame. Rotation is not copied.
/// </summary>
public class flashLightLamp : MonoBehaviour {

    private Transform thisTransform;

    public GameObject Point;
    // Use this for initialization
    void Awake () {
        this.thisTransform = this.transform;
        this.thisTransform.position = this.Point.transform.position;
    }
	
	// Update is called once per frame
	void Update ()
    {
        this.thisTransform.position = this.Point.transform.position;
	}
}
