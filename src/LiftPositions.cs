/*
 * Plain record of one lift's id, local position, speed and end position.
 */
using UnityEngine;

public class LiftPositions {

    public int id;
    public Vector3 position;
    public float Speed;
    public float EndPosition;
    
}
