/*
 * Pitches the main camera while the mouse is in a strip along the bottom of the viewport, except
 * when the scene controller returns 8.
 */
using UnityEngine;


public class DownDetection : MonoBehaviour
{
    private GameObject mainCamera;
    public float downScrollArea;

    public float turnSpeed;

    private SceneController sceneController;
    private float scrollDrive;

    private void Start()
    {
        mainCamera = GameObject.FindGameObjectWithTag("MainCamera");
        sceneController = FindObjectOfType<SceneController>();
    }

    void Update()
    {
        if (sceneController.WhereAmI() == 8)
            return;

        scrollDrive = 0;
        if (mainCamera.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition).y < downScrollArea && mainCamera.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition).y >= 0)
        {
            // Drive grows toward the bottom edge, e.g. downScrollArea 0.1 with the mouse at
            // viewport y 0.04 gives (0.1 - 0.04) * 40 = 2.4.
            scrollDrive = (downScrollArea - mainCamera.GetComponent<Camera>().ScreenToViewportPoint(Input.mousePosition).y) * 40;
        }
        if (scrollDrive > 0)
        {
            
            // eulerAngles.x wraps into 0 to 360, so turning stops once the pitch passes 45,
            // allowing a small overshoot on that last frame.
            if (mainCamera.transform.localEulerAngles.x > 270 || mainCamera.transform.localEulerAngles.x < 45)
            {
                mainCamera.transform.Rotate(Vector3.left, -45 * Time.deltaTime * scrollDrive * turnSpeed);
            }
        }
    }
    
}
