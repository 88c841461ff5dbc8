using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves vertically to a target height, and records or restores its start state so revive restarts
/// put it back in place.
/// </summary>
public class lift : MonoBehaviour {
    public bool isMovie;
    private float endPosition;
    private float speed;
    private int movieVector;
    private Rigidbody thisRigidbody;
    private Transform thisTransform;
    public int liftID;
    public Renderer monitor;
    public GameObject Locker;//локировщик взрывающихся желтых в начале локации
    public BoxCollider LiftCollider_L;
    public BoxCollider LiftCollider_R;
    private bool isLiftColliderLactive;
    private bool isLiftColliderRactive;
    // Use this for initialization
    void Start () {
        thisRigidbody = GetComponent<Rigidbody>();
        thisTransform = GetComponent<Transform>();
        //если был рестарт сцены - возвращаем лифты в исходное положение
        if (MyPlayerSettings.instance.SetRivive)
        {
            // Matches the saved entry by liftID; the IDs must be unique or several entries will
            // apply.
            foreach (LiftPositions liftPosition in MyPlayerSettings.instance.liftsPositions)
            {
                if (liftPosition.id == liftID)
                {
                    thisTransform.localPosition = liftPosition.position;
                    speed = liftPosition.Speed;
                    endPosition = liftPosition.EndPosition;
                    // A restored lift that was saved with a speed starts moving again toward the
                    // saved end position; one saved before it ever started stays where it is.
                    if (speed != 0)
                        startLift(endPosition, speed);
                }
            }
        }
        //если рестарта не было - записываем позиции лифтов
        else {
           
            LiftPositions liftPosition = new LiftPositions();
            liftPosition.id = liftID;
            liftPosition.position = thisTransform.localPosition;
            // Speed and end position are still zero here because no lift has started yet.
            liftPosition.Speed = speed;
            liftPosition.EndPosition = endPosition;
            // This is added on every non-revive start; LevelCompleted clears the list when the
            // level is finished.
            MyPlayerSettings.instance.liftsPositions.Add(liftPosition);
            print("начал сцену заново . записал данные лифта " + liftPosition.id + ", liftsPositions.Count=" + MyPlayerSettings.instance.liftsPositions.Count);
        }
    }
    /// <summary>
    /// включаем лифт 
    /// </summary>
    /// <param name="endPosition"></param>
    /// <param name="speed"></param>
    public void startLift(float endPosition, float speed) {
       
        this.speed = speed;
        this.endPosition = endPosition;
        // The direction is chosen from the world y position, and endPosition is compared against
        // it in world space.
        if (transform.position.y > this.endPosition)
        {
            movieVector = -1;
        }
        else {
            movieVector = 1;
        }
        // isMovie is still false here, so the side colliders are turned off during the warning
        // delay.
        LiftCollider();
        StartCoroutine(setLiftMovie());
    }
    /// <summary>
    /// экран монитора над лифтом светит красным цветом в течении 1 секунды перед движением 
    /// </summary>
    /// <returns></returns>
    IEnumerator setLiftMovie() {
        // The texture offsets pick quadrants of the monitor texture to show warning states before
        // the lift moves.
        monitor.material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0));
        yield return new WaitForSeconds(0.1f);
        monitor.material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
        yield return new WaitForSeconds(1);
             // Movement begins only after about 1.1 s of warning.
             isMovie = true;
        LiftCollider();
        monitor.material.SetTextureOffset("_MainTex", new Vector2(0f, 0f));
    }
	// Update is called once per frame
	void FixedUpdate () {
        if (isMovie) {
            thisRigidbody.MovePosition(thisTransform.position + Vector3.up * Time.deltaTime * speed * movieVector);
            // Stops once it reaches or passes the end, so overshoot is at most one step.
            if (movieVector < 0 && transform.position.y <= endPosition || movieVector > 0 && transform.position.y >= endPosition) {
                isMovie = false;
                monitor.material.SetTextureOffset("_MainTex", new Vector2(0f, 0.5f));
                // With isMovie now false, this turns the side colliders off again.
                LiftCollider();
            }
        }
	}

    private void LiftCollider() {
        if (LiftCollider_L != null) {
            // The side colliders are on only while the lift moves.
            LiftCollider_L.enabled = isMovie;
        }
        if (LiftCollider_R != null) {
            LiftCollider_R.enabled = isMovie;
        }
   
    }
}
