using UnityEngine;

/// <summary>
/// Level bound: any player touching it dies at once.
/// </summary>
public class DeathCollider : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
    /// <summary>
    /// обработчик границы уровня
    /// </summary>
    /// <param name="other"></param>
    public void OnTriggerEnter(Collider other)
    {


        if (other.tag.Equals("Player")) {
            other.GetComponent<player>().Death();
        }
    }
}
