using UnityEngine;

/// <summary>
/// Polls the joystick's aim flag but does nothing with it.
/// </summary>
public class aim : MonoBehaviour {


    // Use this for initialization
    void Start () {

      

    }
	
	// Update is called once per frame
	void Update () {
        if (CnControls.SimpleJoystick.TargetAim)
        {
        }
    }



}
