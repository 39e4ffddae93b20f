using UnityEngine;

/// <summary>
/// Swings the two end balls out and back in turn, as a Newton's cradle does: while one is out the
/// other hangs at rest. Each end ball turns about its own local z, where its string hangs.
/// </summary>
public class NewtonCradle : MonoBehaviour
{
    public GameObject leftBall;
    public GameObject rightBall;

    //Degrees an end ball swings out, before and after the balls are slowed
    public float swingAmplitude;
    public float slowAmplitude;

    //Full swings, out left and out right, per second
    public float swingSpeed;

    bool swinging;
    float amplitude;
    float swingPhase;

    Quaternion leftRest;
    Quaternion rightRest;

    // Start is called before the first frame update
    void Start()
    {
        swinging = false;
        leftRest = leftBall.transform.localRotation;
        rightRest = rightBall.transform.localRotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (swinging)
        {
            Swing();
        }
    }

    void Swing()
    {
        swingPhase += Time.deltaTime * swingSpeed * 2 * Mathf.PI;
        // Negative sway takes the left ball out, positive the right one.
        float sway = Mathf.Sin(swingPhase) * amplitude;
        if (sway < 0)
        {
            leftBall.transform.localRotation = leftRest * Quaternion.Euler(0, 0, sway);
            rightBall.transform.localRotation = rightRest;
        }
        else
        {
            leftBall.transform.localRotation = leftRest;
            rightBall.transform.localRotation = rightRest * Quaternion.Euler(0, 0, sway);
        }
    }

    public void ActivateCradle()
    {
        swinging = true;
        amplitude = swingAmplitude;
    }

    public void SlowBalls()
    {
        amplitude = slowAmplitude;
    }
}
