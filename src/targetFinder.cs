/*
 * Logs every collider entering the trigger and tracks the lowest y seen, starting from 10.
 */
using UnityEngine;

public class targetFinder : MonoBehaviour {

    float lowestY = 10;

    void OnTriggerEnter(Collider other)
    {

        if(other.transform.position.y<lowestY)
        {
            lowestY = other.transform.position.y;
        }
       


        print(other.name);
        
        
    }
}
