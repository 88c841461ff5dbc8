/*
 * Follows the player with a smoothed side-view camera. Start records closed doors tagged
 * CameraObstacles, and each physics step GetVisibleObstacles marks which are on screen. The
 * horizontal lead is set to 0 while any door is on screen, and otherwise to 3.5 units toward the
 * joystick direction. cameraMove then lerps toward the player plus offsets, but holds x, and y too
 * for freezY doors, while a visible door is within 10 units. On revive, saved position and offsets
 * are restored.
 */
using System.Collections.Generic;
using UnityEngine;

public class sceneCamera : MonoBehaviour
{
    /// <summary>
    /// Tracked door: its renderer is tested for visibility each step, and freezY stops vertical
    /// following while it is visible and near.
    /// </summary>
    public class SceneObstacles
    {
        public Transform thisTransform;
        public Renderer thisRenderer;
        public bool isVisible;
        public bool freezY;
        public SceneObstacles(Transform transform, Renderer renderer, bool freezY)
        {
            thisTransform = transform;
            thisRenderer = renderer;
            this.freezY = freezY;
        }

    }

    private Transform playerTransform;
    private Transform thisTransform;
    public float CameraOffsetY = 1.6f;
    public float CameraOffsetX;
    public float CameraOffsetZ;
    public static bool IsCameralocked;
    private bool LockedDoorVisible;

    private List<SceneObstacles> sceneObstacles;
    private List<GameObject> CloseItems;

    Camera thisCamera;

    GameObject upPanelCanvas;
    // Use this for initialization
    void Awake()
    {
        thisCamera = GetComponent<Camera>();



        // Converts a fixed 35 degree horizontal field of view to Unity's vertical FOV for the
        // current aspect; at 16:9, 2·atan(tan 17.5° / 1.778) gives about 20.1°.
        thisCamera.fieldOfView = 2f * Mathf.Atan(Mathf.Tan(17.5f * Mathf.Deg2Rad) / thisCamera.aspect) * Mathf.Rad2Deg;
    }
    void Start()
    {
        sceneObstacles = new List<SceneObstacles>();
        playerTransform = GameObject.Find("player").GetComponent<Transform>();
        thisTransform = GetComponent<Transform>();
        GetCameraObstacles(GameObject.FindGameObjectsWithTag("CameraObstacles"));


        upPanelCanvas = GameObject.Find("upPanel");

        // After a revive the camera resumes from the saved position and offsets instead of
        // snapping to the player.
        if (MyPlayerSettings.instance.SetRivive)
        {
            thisTransform.position = MyPlayerSettings.instance.riviveCameraPosition;
            CameraOffsetX = MyPlayerSettings.instance.CameraOffsetX;
            CameraOffsetY = MyPlayerSettings.instance.CameraOffsetY;
            CameraOffsetZ = MyPlayerSettings.instance.CameraOffsetZ;



        }
    }
    /// <summary>
    /// Every tagged object must carry a door component; only doors closed at Start are tracked, and
    /// the list is never changed afterwards.
    /// </summary>
    void GetCameraObstacles(GameObject[] obstacles)
    {
        foreach (var obstacle in obstacles)
        {
            if (obstacle.GetComponent<door>().closed)
            {
                sceneObstacles.Add(new SceneObstacles(obstacle.GetComponent<Transform>(), obstacle.GetComponent<Renderer>(), obstacle.GetComponent<door>().freezY));
            }
        }
    }


    void FixedUpdate()
    {
        GetVisibleObstacles();
        cameraMove();
        if (upPanel.hideWeaponsScrollPanel)
        {
            upPanelCanvas.GetComponent<upPanel>().HideIfClickedOutside();
        }

    }
    void GetVisibleObstacles()
    {
        if (sceneObstacles.Count > 0)
        {
            LockedDoorVisible = false;

            foreach (var sceneObstacle in sceneObstacles)
            {
                if (sceneObstacle.thisRenderer.IsVisibleFrom(thisCamera))
                {
                    LockedDoorVisible = true;
                    sceneObstacle.isVisible = true;
                }
                else
                {
                    sceneObstacle.isVisible = false;
                }

            }
            // A visible locked door cancels the horizontal lead so the camera does not look past
            // it.
            if (LockedDoorVisible)
            {
                LockedDoorVisible = true;
                CameraOffsetX = 0;
            }
            else
            {
                CameraOffsetX = cameraOffset();
                LockedDoorVisible = false;
            }




        }
        else
        {
            CameraOffsetX = cameraOffset();
        }


    }
    /// <summary>
    /// distance ends as the gap to the last visible door in list order; with no visible door the
    /// camera follows normally.
    /// </summary>
    void cameraMove()
    {
        Vector3 newCameraPosition;
        float distance = 0;
        bool freezCameraY = false;
        newCameraPosition = new Vector3(playerTransform.position.x + CameraOffsetX, playerTransform.position.y + CameraOffsetY, thisTransform.position.z);

        if (LockedDoorVisible)
        {
            foreach (var sceneObstacle in sceneObstacles)
            {
                if (sceneObstacle.isVisible)
                {
                    if (sceneObstacle.freezY)
                    {
                        freezCameraY = true;
                    }
                    distance = System.Math.Abs(sceneObstacle.thisTransform.position.x - newCameraPosition.x);

                }
            }


            // Beyond 10 units the camera follows fully; nearer, it keeps its x and follows only y
            // unless a visible door freezes y.
            if (distance > 10)
            {
                // Lerp fraction 3 × step, e.g. 6% of the gap per 0.02 s step.
                thisTransform.position = Vector3.Lerp(thisTransform.position, newCameraPosition, 3 * Time.deltaTime);
            }
            else
            if (!freezCameraY)
            {
                thisTransform.position = Vector3.Lerp(thisTransform.position, new Vector3(thisTransform.position.x, playerTransform.position.y + CameraOffsetY, thisTransform.position.z), 3 * Time.deltaTime);
            }




        }


        else
        {
            thisTransform.position = Vector3.Lerp(thisTransform.position, newCameraPosition, 3 * Time.deltaTime);
        }



    }

    /// <summary>
    /// Leads 3.5 units ahead in the direction the joystick last faced.
    /// </summary>
    float cameraOffset()
    {
        if (CnControls.SimpleJoystick.hipDirection < 0)
        {
            return -3.5f;
        }
        else return 3.5f;

    }
}
