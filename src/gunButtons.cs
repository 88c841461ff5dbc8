/*
 * Holds one inspector-set integer, GunID, on its game object.
 */
using UnityEngine;
using UnityEngine.UI;

public class gunButtons : MonoBehaviour {

    public int GunID;
}
