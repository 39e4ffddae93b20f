/*
 * Turns this object a quarter turn about its local y axis by interpolating from a start to a
 * target rotation, then reports itself idle through AmRotating; CubeController polls that, turns
 * the cube and calls StartRotation for the next turn. The turn pauses while the cube is stopped.
 */
using UnityEngine;

public class FaceController : MonoBehaviour
{
    private Quaternion startRotation;
    private Quaternion targetRotation;

    private CubeController cubeController;

    private bool rotating = true;

    private float accumulatedTime;

    public float rotateSpeed=100f;

    private void Awake()
    {
        cubeController = FindObjectOfType<CubeController>();
    }

    // Start is called before the first frame update
    void Start()
    {
        startRotation = transform.rotation;
        targetRotation = transform.rotation * Quaternion.Euler(0, 90, 0);

        accumulatedTime = 0;

        rotating = true;
    }

    // Update is called once per frame
    void Update()
    {

        if (rotating && !cubeController.CubeIsStopped())
        {
            RotateFace();
        }
    }

    public void StartRotation()
    {
        rotating = true;
        startRotation = transform.rotation;
        targetRotation = transform.rotation * Quaternion.Euler(0, 90, 0);

        accumulatedTime = 0;
    }

    public void StopRotation()
    {
        rotating = false;
    }

    void RotateFace()
    {   
        // accumulatedTime is the interpolation fraction, which Lerp clamps at 1; rotateSpeed 2
        // gives a half second turn, while the default 100 finishes in any frame longer than 0.01
        // seconds.
        accumulatedTime += Time.deltaTime * rotateSpeed;
        transform.rotation = Quaternion.Lerp(startRotation, targetRotation, accumulatedTime);
        // Unity's quaternion equality allows a small tolerance, so the rotation is snapped exactly
        // to the target before stopping.
        if (transform.rotation == targetRotation)
        {
            transform.rotation = targetRotation;
            StopRotation();
        }

    }

    public bool AmRotating(){
        return rotating;
    }

}
