using UnityEngine;

/// <summary>
/// Raises the striker to strikingTop, rings once at the top, then lowers it back to its starting
/// height.
/// </summary>
public class HammerBellController : MonoBehaviour
{
    public GameObject striker;
    bool strikingUp;
    bool strikingDown;

    public float strikingTop;
    public float strikerRiseSpeed;
    public float strikerDropSpeed;

    /// <summary>
    /// Starts at zero, not the striker's height, so the first rise begins from y = 0.
    /// </summary>
    float strikerYPos;
    float strikerInitialYPos;

    // Start is called before the first frame update
    void Start()
    {
        strikingUp = false;
        strikingDown = false;
        strikerInitialYPos = striker.transform.position.y;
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
            strikerYPos = strikingTop;
            striker.transform.position = new Vector3(striker.transform.position.x, strikerYPos, striker.transform.position.z);
            // Sound plays once, at the moment the direction flips.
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
            strikerYPos = strikerInitialYPos;
            striker.transform.position = new Vector3(striker.transform.position.x, strikerYPos, striker.transform.position.z);

            strikingUp = false;
            strikingDown = false;
        }
    }

    /// <summary>
    /// Calling this during the fall sets both flags, so one frame moves both ways.
    /// </summary>
    public void StartStrikingUp ()
    {
        strikingUp = true;
    }
}
