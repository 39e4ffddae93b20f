/*
 * Turns the main camera left while the left arrow is held or the mouse sits in a strip at the left
 * edge of the viewport, unless the camera controller is panning or the scene controller reports
 * location 8. Turning happens only when the camera has no roll; otherwise the frame eases the roll
 * out first.
 */
using UnityEngine;

public class LeftDetection : MonoBehaviour
{
    GameObject mainCamera;
    CameraController cameraController;
    public float leftScrollArea;
    float scrollDrive;
    SceneController sceneController;
    public float turnSpeed;

    void Awake()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        cameraController = mainCamera.GetComponent<CameraController>();
        sceneController = FindObjectOfType<SceneController>();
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

        scrollDrive = 0f;

        //Fake mouse for keyboard
        if (Input.GetKey(KeyCode.LeftArrow))
        {
            scrollDrive = 1f;
        }

        if (mainCamera.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition).x < leftScrollArea && mainCamera.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition).x >= 0)
        {
            // Mouse drive grows toward the edge and replaces the keyboard's 1; with leftScrollArea
            // 0.1 and the pointer at x 0.05, drive is (0.1 - 0.05) * 40 = 2.
            scrollDrive = (leftScrollArea - mainCamera.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition).x) * 40;            
        }


        if (scrollDrive > 0)
        {
            cameraController.StartLeftButton();

            // eulerAngles.z runs from 0 to 360, so only a roll from 0 to just under 0.01 degrees
            // counts as level; a small negative roll reads near 360 and is eased out first.
            if (mainCamera.transform.localRotation.eulerAngles.z < 0.01f)
            {
                // A negative angle about the camera's up axis turns it left, scaled by drive and
                // turnSpeed; roll is then zeroed.
                mainCamera.transform.Rotate(mainCamera.transform.up, -scrollDrive * Time.deltaTime * turnSpeed);
                mainCamera.transform.localRotation = Quaternion.Euler(mainCamera.transform.localRotation.eulerAngles.x, mainCamera.transform.localRotation.eulerAngles.y, 0);
            }
            else
            {
                // While rolled, the frame only eases roll toward 0 at 50 degrees per second,
                // without turning.
                mainCamera.transform.localRotation = Quaternion.RotateTowards(mainCamera.transform.localRotation, Quaternion.Euler(mainCamera.transform.localRotation.eulerAngles.x, mainCamera.transform.localRotation.eulerAngles.y, 0), Time.deltaTime * 50f);
            }
        }
        
    }

    
}
