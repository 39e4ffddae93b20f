/*
 * Moves the main camera backwards while the down arrow is held. Nothing happens while the camera
 * controller reports panning or the scene controller returns 8. On the first frame of the key
 * press it notifies the camera controller and records a target height and yaw. On later held
 * frames it eases the height toward that target, then backs the camera along its view axis if the
 * space behind is clear; if the camera is pitched or rolled, it rotates it level instead. Awake
 * must fill every reference before Update runs.
 */
using UnityEngine;


public class BackwardsDetection : MonoBehaviour
{
    private GameObject mainCamera;
    private SceneController sceneController;

    /// <summary>
    /// Yaw captured at key press; leveling keeps this yaw and removes pitch and roll.
    /// </summary>
    private float yRotation;

    /// <summary>
    /// Head height captured at key press; the height easing below targets this value, not a live
    /// one.
    /// </summary>
    private float thisHeadHeight;

    private CameraController cameraController;

    private void Awake()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        cameraController = mainCamera.GetComponent<CameraController>();
        sceneController = FindObjectOfType<SceneController>();
    }
    private void Start()
    {

    }

    void Update()
    {
        if (cameraController.IsPanning() || sceneController.WhereAmI() == 8)
            return;

        // Returns after capturing the targets, so movement starts on the next held frame.
        if (Input.GetKeyDown(KeyCode.DownArrow))
        {
            StartDownButton();
            thisHeadHeight = cameraController.GetHeadHeight();
            yRotation = mainCamera.transform.localRotation.eulerAngles.y;
            return;
        }
        if (Input.GetKey(KeyCode.DownArrow))
        {
            // When WhereAmI returns 4, a held key does nothing.
            if (sceneController.WhereAmI() != 4)
            {
                // Moves 3 units per second toward the target and clamps any overshoot, e.g. y
                // 1.72, target 1.7, deltaTime 0.02: 1.72 - 0.06 = 1.66, then clamped to 1.7.
                if (mainCamera.transform.position.y > thisHeadHeight)
                {
                    mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y - Time.deltaTime * 3, mainCamera.transform.position.z);
                    if (mainCamera.transform.position.y < thisHeadHeight)
                        mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, thisHeadHeight, mainCamera.transform.position.z);
                }
                if (mainCamera.transform.position.y < thisHeadHeight)
                {
                    mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, mainCamera.transform.position.y + Time.deltaTime * 3, mainCamera.transform.position.z);
                    if (mainCamera.transform.position.y > thisHeadHeight)
                        mainCamera.transform.position = new Vector3(mainCamera.transform.position.x, thisHeadHeight, mainCamera.transform.position.z);
                }
                // Quaternion x and z are both zero only for a rotation purely about the vertical
                // axis, so backing up needs an exactly level camera.
                if (mainCamera.transform.rotation.x == 0 && mainCamera.transform.rotation.z == 0)
                {
                    Vector3 forward = -mainCamera.transform.TransformDirection(Vector3.forward);
                    // Casts 1.1 units backwards from 0.8 below the controller's current head
                    // height; any hit blocks this frame's step.
                    if (!Physics.Raycast(new Vector3(mainCamera.transform.position.x, mainCamera.GetComponent<CameraController>().GetHeadHeight() - 0.8f, mainCamera.transform.position.z), forward, out _, 1.1f))
                    {
                        mainCamera.transform.position = mainCamera.transform.position - mainCamera.transform.forward * 6 * Time.deltaTime;
                        return;
                    }
                }
                else
                {
                    // Turns at most 120 degrees per second, starting from the local rotation but
                    // assigning the world rotation.
                    mainCamera.transform.rotation = Quaternion.RotateTowards(mainCamera.transform.localRotation, Quaternion.Euler(0, yRotation, 0), Time.deltaTime * 120);
                }
            }
        }
    }
    void StartDownButton()
    {
        mainCamera.GetComponent<CameraController>().StartDownButton();
    }
}
