/*
 * Acts as a lift checkpoint. When a collider tagged "Player" enters this trigger, it copies the
 * player position, camera position, camera offsets, facing and current floor into the
 * MyPlayerSettings singleton, and refreshes the saved entry for this lift. Awake caches the
 * player, the scene camera and the lift id read from the lift component on LiftTransform, so
 * objects named "player" and "SceneCamera" must exist when this loads.
 */
using UnityEngine;

public class LiftRevives : MonoBehaviour {

    private Transform playerTransform;
    private Transform CameraTransform;
    public int liftID;
    public Transform LiftTransform;
    public float LiftSpeed;
    public float LiftEndPosition;
    private float CameraOffsetX;
    private float CameraOffsetY;
    private float CameraOffsetZ;
    private sceneCamera thisSceneCamera;
    private player player;

    void Awake () {
        playerTransform = GameObject.Find("player").transform;
        var SceneCamera= GameObject.Find("SceneCamera");
        thisSceneCamera = SceneCamera.GetComponent<sceneCamera>();
        CameraTransform = SceneCamera.transform;
        player = GameObject.Find("player").GetComponent<player>();
        liftID=LiftTransform.gameObject.GetComponent<lift>().liftID;
    }

    public void OnTriggerEnter(Collider other)
    {
        if (other.tag.Equals("Player"))
        {
            MyPlayerSettings.instance.rivivePoint= playerTransform.position;
            MyPlayerSettings.instance.riviveCameraPosition = CameraTransform.position;

            // moveDirection in player returns -1 whenever horizontal input is not positive, so
            // standing still also sets this flag, which makes player.Start force reverse movement
            // after a revive.
            if (player.thisMoveDirection < 0)
            {
                MyPlayerSettings.instance.changeDirectionOnRevive = true;
            }
            else MyPlayerSettings.instance.changeDirectionOnRevive = false;

            print("вошел в тригер лифта PlayerSettings.instance.liftsPositions.Count=" + MyPlayerSettings.instance.liftsPositions.Count);
            // Only an existing entry with the same id is overwritten. No entry is ever added here,
            // so if liftsPositions has no entry for this lift, nothing about it is saved.
            foreach (var liftPosition in MyPlayerSettings.instance.liftsPositions)
            {
                if (liftPosition.id == liftID)
                {
                    liftPosition.id = liftID;
                    liftPosition.position = LiftTransform.localPosition;
                    liftPosition.Speed = LiftSpeed;
                    liftPosition.EndPosition = LiftEndPosition;
                    print("liftPosition.id=" + liftPosition.id);
                }
            }

            MyPlayerSettings.instance.reviveFlur = FloorManager.CurrentFloor;

            MyPlayerSettings.instance.CameraOffsetX = thisSceneCamera.CameraOffsetX;
            MyPlayerSettings.instance.CameraOffsetY = thisSceneCamera.CameraOffsetY;
            MyPlayerSettings.instance.CameraOffsetZ = thisSceneCamera.CameraOffsetZ;
        }
    }

}
