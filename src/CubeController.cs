/*
 * Keeps a cube turning in steps. Whenever the shared FaceController reports that its quarter turn
 * is done, Update turns this object 90 degrees about its local z axis, re-parents the cubelets to
 * the Home points they now sit on, and starts the next face turn. ToggleRotation flips the stopped
 * flag that FaceController reads to pause, swaps the button animation, and on stopping checks the
 * step count and face tilt for an achievement.
 */
using UnityEngine;

public class CubeController : MonoBehaviour
{

    private Vector3 startPos;
    private GameObject startPosObject;

    private const float scaleFactor = 0.02f;

    private GameObject toggleCubeButton;

    private int qr1;
    private int code;
    private bool isStopped;

    private FaceController faceController;
    private SteamAchievements steamAchievements;

    private int rotCount;

    void Awake(){
        faceController = FindObjectOfType<FaceController>();
        steamAchievements = FindObjectOfType<SteamAchievements>();
    }

    void Start()
    {
        toggleCubeButton = GameObject.FindGameObjectWithTag("ToggleCube");
        toggleCubeButton.GetComponent<Animator>().Play("Button1");
    }

    // Update is called once per frame
    void Update()
    {
        // While the cube is stopped, FaceController stays in its rotating state, so no new step is
        // taken here until it is resumed and finishes.
        if (!faceController.AmRotating())
        {
            RotateCube(Quaternion.Euler(0, 0, 90));
            faceController.StartRotation();
            rotCount += 1;
        }
    }

    public void RotateCube(Quaternion rotationVector) {
        GameObject[] cubelets = GameObject.FindGameObjectsWithTag("Cubelet");
        foreach (GameObject cubelet in cubelets)
        {
            cubelet.transform.SetParent(null);
        }

        transform.rotation = transform.rotation * rotationVector;

        GameObject[] locationArray = GameObject.FindGameObjectsWithTag("Home");
        
        foreach (GameObject locationObject in locationArray)
        {
            int hitCount = 0;
            // A zero radius sphere returns the colliders that contain the Home point; a cubelet
            // found there becomes that Home's child, and anything else is only logged.
            Collider[] hitColliders = Physics.OverlapSphere(locationObject.transform.position, 0F);
            foreach (Collider col in hitColliders)
            {
                hitCount += 1;
                if (col.gameObject.tag == "Cubelet")
                {
                    col.gameObject.transform.SetParent(locationObject.gameObject.transform);
                }
                else
                {
                    Debug.Log("I AM NOT A CUBELET " + col.gameObject.tag + " " + hitCount.ToString());
                }
            }           
        }
    }

    public int GetCode()
    {
        return code;
    }

    public void SetCode(int thisCode)
    {
        code = thisCode;
    }

    public void ToggleRotation()
    {
        if (isStopped)
        {
             isStopped = false;
            toggleCubeButton.GetComponent<Animator>().Play("Button1");
        } else
        {
            CheckForAchievement();
            isStopped = true;
            toggleCubeButton.GetComponent<Animator>().Play("Button2");
        }
    }

    public bool CubeIsStopped(){
        return isStopped;
    }

    private void CheckForAchievement(){
        float tilt = faceController.gameObject.transform.localRotation.eulerAngles.x;
        // rotCount counts completed steps; for example 119 steps give 59, which with a tilt under
        // 2 degrees earns the award, as does a count of 120 with a tilt over 358 degrees.
        int addedRot = rotCount % 60;
        Debug.Log(tilt);
        Debug.Log(addedRot);
        if ((addedRot == 59 && tilt < 2) || (addedRot == 0 && tilt > 358)){
            steamAchievements.AddAchievement("PatienceReward");
            Debug.Log("Rewarded");
        }
    }
}
