/*
 * Animates a striker along world y in two phases. StartStrikingUp sets it rising at
 * strikerRiseSpeed until it passes strikingTop, where the attached AudioSource plays and it falls
 * at strikerDropSpeed back to its starting height and stops. On the frame the top is reached,
 * Update runs the first fall step straight after the rise step.
 */
using UnityEngine;

public class HammerBellController : MonoBehaviour
{
    public GameObject striker;
    bool strikingUp;
    bool strikingDown;

    public float strikingTop;
    public float strikerRiseSpeed;
    public float strikerDropSpeed;

    float strikerYPos;
    /// <summary>
    /// Height recorded at Start; every fall ends clamped to it.
    /// </summary>
    float strikerInitialYPos;

    // Start is called before the first frame update
    void Start()
    {
        strikingUp = false;
        strikingDown = false;
        strikerInitialYPos = striker.transform.position.y;
        strikerYPos = strikerInitialYPos;
    }

    // Update is called once per frame
    void Update()
    {
        if (strikingUp)
        {
            DoStrikingUp();
        }

        if (strikingDown)
        {
            DoStrikingDown();
        }
    }

    void DoStrikingUp ()
    {
        strikerYPos += Time.deltaTime * strikerRiseSpeed;

        striker.transform.position = new Vector3(striker.transform.position.x, strikerYPos, striker.transform.position.z);

        //When transitioning from strikeup to striking down
        if (strikerYPos > strikingTop)
        {
            // Clamping stops the striker from overshooting the top by up to one frame's rise.
            strikerYPos = strikingTop;
            striker.transform.position = new Vector3(striker.transform.position.x, strikerYPos, striker.transform.position.z);
            GetComponent<AudioSource>().Play();
            strikingUp = false;
            strikingDown = true;
        }
    }

    void DoStrikingDown()
    {
        strikerYPos -= Time.deltaTime * strikerDropSpeed;

        striker.transform.position = new Vector3(striker.transform.position.x, strikerYPos, striker.transform.position.z);

        if (strikerYPos < strikerInitialYPos)
        {
            // Snaps exactly to the starting height and clears both flags, leaving the striker idle
            // until the next StartStrikingUp.
            strikerYPos = strikerInitialYPos;
            striker.transform.position = new Vector3(striker.transform.position.x, strikerYPos, striker.transform.position.z);

            strikingUp = false;
            strikingDown = false;
        }
    }

    /// <summary>
    /// Calling this during the fall turns the striker back up from where it is.
    /// </summary>
    public void StartStrikingUp ()
    {
        strikingUp = true;
        strikingDown = false;
    }
}
