using UnityEngine;

/// <summary>
/// The muzzle renderer is visible only while the player is alive and holding fire.
/// </summary>
public class hideMuzzle : MonoBehaviour {

    private Renderer thisRenderer;
    // Use this for initialization
    void Start () {
        this.thisRenderer = this.GetComponent<Renderer>();
	}
	
	// Update is called once per frame
	void Update ()
    {
        if (player.isAlive && CnControls.SimpleJoystick.Fire)
        {
            this.thisRenderer.enabled = true;
        }
        else
        {
            this.thisRenderer.enabled = false;
        }
	}
}
