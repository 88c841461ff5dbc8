/*
 * A plain data component holding two flags, freezY and closed, with closed starting as true.
 */
using UnityEngine;

public class door : MonoBehaviour {

    public bool freezY;
    public bool closed = true;
}
