using UnityEngine;

/// <summary>
/// Needle sweeps from +120 degrees at 0 to -130 degrees at 1 as the value rises by gain per second.
/// </summary>
public class GuageController : MonoBehaviour
{
    float lowGuage;
    float highGuage;
    float currentGuage;

    //The speed of the guage increasing
    public float gain;

    // Start is called before the first frame update
    void Start()
    {
        lowGuage = 0f;
        highGuage = 1f;
        currentGuage = 0f;
        transform.rotation = Quaternion.Euler(convertGuageToAngle(currentGuage), 0f, 0f);
    }

    // Update is called once per frame
    void Update()
    {
        // Clamped after the rotation is set, so one frame can show slightly past the top.
        currentGuage += gain * Time.deltaTime;
        transform.rotation = Quaternion.Euler(convertGuageToAngle(currentGuage), 0f, 0f);

        if (currentGuage > highGuage)
        {
            currentGuage = highGuage;
        }
    }

    /// <summary>
    /// Example: 0.5 gives -(125 - 120) = -5 degrees.
    /// </summary>
    float convertGuageToAngle (float thisGuage)
    {
        return -1f * (thisGuage * 250 - 120);
    }

    

    /// <summary>
    /// Drops the reading to zero, from where it climbs again.
    /// </summary>
    public void LowPressure ()
    {
        currentGuage = lowGuage;
    }

    
}
