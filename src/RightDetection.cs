/*
 * Turns the main camera to the right while the right arrow is held or the mouse sits in a strip at
 * the right screen edge, and keeps the camera's roll at zero. It does nothing while
 * CameraController reports panning or SceneController reports place 8. Each frame that it turns,
 * it calls StartRightButton on the camera controller.
 */
using UnityEngine;

public class RightDetection : MonoBehaviour
{
    GameObject mainCamera;
    CameraController cameraController;
    SceneController sceneController;
    float scrollDrive;
    public float rightScrollArea;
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
        if(cameraController.IsPanning() || sceneController.WhereAmI() == 8){
            return;
        }

        scrollDrive = 0.0f;

        if(Input.GetKey(KeyCode.RightArrow)){
            scrollDrive = 1.0f;
        }

        // The mouse overrides the key. With rightScrollArea 0.95, a mouse at viewport x 0.975
        // gives (0.975 - 0.95) * 40 = 1.0, the key's speed, and the very edge gives 2.0.
        if(mainCamera.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition).x > rightScrollArea && mainCamera.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition).x <= 1f){
            scrollDrive = (mainCamera.GetComponent<Camera>()
                            .ScreenToViewportPoint(Input.mousePosition).x - rightScrollArea) * 40.0f;
        }

        if(scrollDrive > 0){
            cameraController.StartRightButton();
            
            // Roll is read as 0 to 360, so a roll just below zero shows as about 359.99. Any roll
            // of 0.01 or more holds the turn while it eases back toward zero at 50 degrees per
            // second. Zeroing z after each turn keeps the camera level.
            if(mainCamera.transform.localRotation.eulerAngles.z < .01f){
                mainCamera.transform.Rotate(Vector3.up, scrollDrive * Time.deltaTime * turnSpeed);
                mainCamera.transform.localRotation = Quaternion.Euler(mainCamera.transform.localRotation.eulerAngles.x, mainCamera.transform.localRotation.eulerAngles.y, 0.0f);
            }
            else{
                mainCamera.transform.localRotation = Quaternion.RotateTowards(mainCamera.transform.localRotation, Quaternion.Euler(mainCamera.transform.localRotation.eulerAngles.x, mainCamera.transform.localRotation.eulerAngles.y, 0.0f), Time.deltaTime * 50.0f);
            }
        }

        
    }
}
