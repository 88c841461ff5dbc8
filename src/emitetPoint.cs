using UnityEngine;

/// <summary>
/// Only holds a gun reference.
/// </summary>
public class emitetPoint : MonoBehaviour {

    public GameObject gun;
	
	// Update is called once per frame
	void Update () {
		

	}
}
