/*
 * Moves the main camera forward while the up arrow is held, unless the camera controller is
 * panning or the scene controller reports location 8 (or, for the held movement, location 4). A
 * key press first stores the head height and yaw through StartMoveForward. Each held frame,
 * MoveForward eases the camera's height toward that stored height. It then either steps forward
 * when a box cast finds the way clear, or turns the camera back toward the stored yaw.
 */
using UnityEngine;

public class ForwardsDetection : MonoBehaviour
{
    GameObject mainCamera;
    /// <summary>
    /// Yaw in degrees stored at key press; MoveForward turns back to it with zero pitch and roll.
    /// </summary>
    float yRotation;
    /// <summary>
    /// Target camera height stored at key press; it stays 0 until StartMoveForward has run, so that
    /// call must come before MoveForward.
    /// </summary>
    float thisHeadHeight;
    SceneController sceneController;
    CameraController cameraController;

    void Awake()
    {
        sceneController = FindObjectOfType<SceneController>();
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        cameraController = mainCamera.GetComponent<CameraController>();
    }

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if (cameraController.IsPanning() || sceneController.WhereAmI() == 8)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.UpArrow))
        {
            StartMoveForward();
        }

        // GetKeyDown and GetKey are both true on the press frame, so the capture above runs before
        // the first MoveForward.
        if (Input.GetKey(KeyCode.UpArrow) && sceneController.WhereAmI() != 4)
        {
            MoveForward();
        }
    }

    public void StartMoveForward()
    {
        thisHeadHeight = cameraController.GetHeadHeight();
        yRotation = mainCamera.transform.localRotation.eulerAngles.y;
    }

    public void MoveForward ()
    {
        cameraController.StartUpButton();

        //Fix the head heigtht
        if (mainCamera.transform.position.y > thisHeadHeight)
        {
            // Descends at 3 units per second and clamps to the target so it never overshoots; at
            // 60 fps the step is 0.05.
            mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y - Time.deltaTime * 3f, mainCamera.transform.position.z); 
            if (mainCamera.transform.position.y < thisHeadHeight)
            {
                mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, thisHeadHeight, mainCamera.transform.position.z);
            }
        }
        
        // Runs after the descent block; if that block clamped exactly to the target, neither this
        // test nor its clamp fires.
        if (mainCamera.transform.position.y < thisHeadHeight)
        {
            mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y + Time.deltaTime * 3f, mainCamera.transform.position.z); 
            if (mainCamera.transform.position.y > thisHeadHeight)
            {
                mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, thisHeadHeight, mainCamera.transform.position.z);
            }
        }

        //Are we in a tube? Only move if not
        if (mainCamera.transform.rotation.z == 0)
        {
            // Reached only when the rotation quaternion's z component is exactly 0. A
            // world-aligned box, 0.4 by 0.6 by 0.4, is cast from current head height along the
            // camera's forward for up to 1.2 units, and any hit blocks the step.
            Vector3 direction = mainCamera.transform.TransformDirection(Vector3.forward);
            Vector3 origin = new Vector3(mainCamera.transform.position.x, cameraController.GetHeadHeight(), mainCamera.transform.position.z);
            Vector3 halfExtents = new Vector3(0.2f, 0.3f, 0.2f);

            if (!Physics.BoxCast(origin, halfExtents, direction, Quaternion.identity, 1.2f))
            {
                // Moves 6 units per second along the camera's forward, including any pitch.
                mainCamera.transform.position = mainCamera.transform.position + mainCamera.transform.forward * 6 * Time.deltaTime;
            }
        }
        else
        {
            // Turns back toward a yaw-only orientation at up to 120 degrees per second, with no
            // forward step this frame.
            mainCamera.transform.localRotation = Quaternion.RotateTowards(mainCamera.transform.localRotation, Quaternion.Euler(0, yRotation, 0), Time.deltaTime * 120f);
        }
        
    }
}
