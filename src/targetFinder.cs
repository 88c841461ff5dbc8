using UnityEngine;

public class targetFinder : MonoBehaviour {

    float smallestDistance = 10;

    /// <summary>
    /// Keeps the lowest y seen, starting at 10; higher objects are ignored.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {

        if(other.transform.position.y<smallestDistance)
        {
            smallestDistance = other.transform.position.y;
        }
       


        print(other.name);
        
        
    }
}
