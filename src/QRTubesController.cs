/*
 * Moves a carriage holding 25 QR tubes along z, one column per step, and keeps the tubes'
 * indicators in step with the column lined up with the machine. Start spawns and names the tubes,
 * and Update moves the carriage toward targetPosition while a shift flag is set. A shift command
 * moves one column, plays the sounds, starts the steam and drops the gauge. On arrival the
 * carriage carries on in the same direction past any full tube; otherwise it stops and updates the
 * in-line markers. It also holds scene positions that other controllers fetch for moving balls,
 * and records which tube is dumping.
 */
using UnityEngine;

public class QRTubesController : MonoBehaviour
{
    public GameObject QRTubePrefab;
    public float tubeSpacing;
    public float shiftDistance;
    private Vector3 targetPosition;
    public float shiftSpeed;

    public bool shiftingLeft;
    public bool shiftingRight;
    /// <summary>
    /// Runs from -1 to 25. Positions -1 and 25 lie beyond the tubes, where FarRight and FarLeft
    /// refuse any further shift.
    /// </summary>
    private int columnPosition;
    public int startingColumn;
    public GameObject LeftValve;
    public GameObject RightValve;
    public GameObject GearWheel;
    public float gearTurnSpeed;
    public GameObject steam;
    public GameObject guage;
    public GameObject drainPosition;
    public GameObject trayHolePosition;
    public GameObject returnProcessor;
    public GameObject leftHolePosition;
    public GameObject feederReturn;
    public GameObject returnStart;
    private GameObject dumpingTube;
    private TubeController tubeController;
    private bool machineMoving;

    private void Awake()
    {
        columnPosition = startingColumn;
        // z ends at the base plus shiftDistance * (column + 1), the same relation every shift
        // keeps. With shiftDistance 0.2 and startingColumn 3, z rises by 0.8, and column -1 sits
        // at the base.
        transform.position = (transform.position + new Vector3(0, 0, (shiftDistance * (startingColumn+1))));
    }
    // Start is called before the first frame update
    void Start()
    {
        tubeController = FindObjectOfType<TubeController>();
        // Tubes are placed tubeSpacing apart starting at -0.5 and scaled to that spacing along z;
        // the shift methods look them up by the name "Tube i".
        for (int i = 0; i<25;i++)
        {
            GameObject qRTube = Instantiate(QRTubePrefab);
            qRTube.GetComponent<QRTubeController>().SetColumn(i);
            qRTube.transform.SetParent(transform);
            qRTube.transform.localPosition = new Vector3(0, 0, -0.5f + (i * tubeSpacing));
            qRTube.transform.localScale = new Vector3(1, 1, tubeSpacing);
            qRTube.name = "Tube " + i;
        }
        // -1 matches no tube column, so this only paints the indicators and checks no ball.
        RefreshIndicators(-1, null);
        RefreshInLine();
        shiftingLeft = false;
        shiftingRight = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (shiftingLeft)
        {
            ShiftLeft();
        }
        if (shiftingRight)
        {
            ShiftRight();
        }
    }

    public void CommenceShiftLeft()
    {
        // The shift is refused at column 25, and machineMoving is cleared so callers see the
        // machine as idle.
        if (FarLeft())
        {
            machineMoving = false;
            return;
        }
       machineMoving = true;
        // A left shift adds shiftDistance on z and raises the column by one; CommenceShiftRight
        // does the reverse of both.
        targetPosition = transform.position + new Vector3(0, 0, shiftDistance);
        GetComponent<AudioSource>().Play();
        steam.GetComponent<AudioSource>().Play();
        ParticleSystem.EmissionModule steamemod = steam.GetComponent<ParticleSystem>().emission;
        steamemod.enabled = true;
        guage.GetComponent<GuageController>().LowPressure();
        shiftingLeft = true;
        shiftingRight = false;
        ChangeColumnPosition(1);
    }
    public void ShiftLeft()
    {
        // MoveTowards lands exactly on the target, so the equality test below is eventually met.
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, shiftSpeed * Time.deltaTime);
        GearWheel.transform.Rotate(gearTurnSpeed * Time.deltaTime, 0, 0);
        if (transform.position == targetPosition)
        {
            //if its dumping valves
            if(GetColumnPosition()>-1 && GetColumnPosition() < 25)
            {
                // A tube with 25 balls is full, so the carriage starts another shift in the same
                // direction without stopping. A run of full tubes is passed in one movement,
                // ending at column 25 at most.
                if(transform.Find("Tube " + GetColumnPosition()).gameObject.GetComponent<QRTubeController>().GetBallsInPlace() == 25)
                {
                    CommenceShiftLeft();
                    return;
                }
            }
            // Arriving at a tube that still has room ends the movement, stops the steam and moves
            // the selection marker.
            shiftingLeft = false;
            shiftingRight = false;
            machineMoving = false;
            ParticleSystem.EmissionModule steamemod = steam.GetComponent<ParticleSystem>().emission;
            steamemod.enabled = false;
            RefreshInLine();
        }
    }

    public void CommenceShiftRight()
    {
        if (FarRight())
        {
            machineMoving = false;
            return;
        }
        machineMoving = true;
        targetPosition = transform.position - new Vector3(0, 0, shiftDistance);
        GetComponent<AudioSource>().Play();
        steam.GetComponent<AudioSource>().Play();
        ParticleSystem.EmissionModule steamemod = steam.GetComponent<ParticleSystem>().emission;
        steamemod.enabled = true;
        guage.GetComponent<GuageController>().LowPressure();
        shiftingRight = true;
        shiftingLeft = false;
        ChangeColumnPosition(-1);
    }
    public void ShiftRight()
    {
        transform.position = Vector3.MoveTowards(transform.position, targetPosition, shiftSpeed * Time.deltaTime);
        // The gear turns the opposite way for a right shift.
        GearWheel.transform.Rotate(-gearTurnSpeed * Time.deltaTime, 0, 0);
        if (transform.position == targetPosition)
        {
            //if its dumping valves
            if (GetColumnPosition() > -1 && GetColumnPosition() < 25)
            {
                if (transform.Find("Tube " + GetColumnPosition()).gameObject.GetComponent<QRTubeController>().GetBallsInPlace() == 25)
                {
                    // Mirrors the left case: full tubes are skipped, ending at column -1 at most.
                    CommenceShiftRight();
                    return;
                }
            }
            shiftingRight = false;
            shiftingLeft = false;
            machineMoving = false;
            ParticleSystem.EmissionModule steamemod = steam.GetComponent<ParticleSystem>().emission;
            steamemod.enabled = false;
            RefreshInLine();
        }
    }

    public void RefreshIndicators(int droppingTube, GameObject droppingBall)
    {
        // Tubes are found by tag on every call, and each object tagged QRTube must carry a
        // QRTubeController.
        GameObject[] tubes = GameObject.FindGameObjectsWithTag("QRTube");
        foreach (GameObject tube in tubes)
        {
            tube.GetComponent<QRTubeController>().RefreshIndicator(droppingTube, droppingBall);
        }
    }
    public void RefreshInLine()
    {
        GameObject[] tubes = GameObject.FindGameObjectsWithTag("QRTube");
        foreach (GameObject tube in tubes)
        {
            tube.GetComponent<QRTubeController>().RefreshInLine(GetColumnPosition());
        }
    }

    /// <summary>
    /// True from the start of a shift until it finishes or is refused; SetMachineMoving lets other
    /// code override it.
    /// </summary>
    public bool GetMachineMoving()
    {
        return machineMoving;
    }
    public void SetMachineMoving(bool thisMachineMoving)
    {
        machineMoving = thisMachineMoving;
    }


    public int GetColumnPosition()
    {
        return columnPosition;
    }
    void ChangeColumnPosition(int increment)
    {
        columnPosition = GetColumnPosition() + increment;


    }
    public bool FarLeft()
    {
        return GetColumnPosition() >= 25;
    }
    public bool FarRight()
    {
        return GetColumnPosition() <= -1;
    }

    /// <summary>
    /// Scene markers fetched by tubes and balls; DumpNextDumpQueueball casts upward from the drain
    /// position.
    /// </summary>
    public GameObject GetdrainPosition()
    {
        return drainPosition;
    }
    public GameObject GettrayHolePosition()
    {
        return trayHolePosition;
    }
    public GameObject GetreturnProcessor()
    {
        return returnProcessor;
    }
    public GameObject GetleftHolePosition()
    {
        return leftHolePosition;
    }
    public GameObject GetfeederReturn()
    {
        return feederReturn;
    }
    public GameObject GetreturnStart()
    {
        return returnStart;
    }

    public GameObject GetDumpingTube()
    {
        return dumpingTube;
    }
    /// <summary>
    /// Records the tube that most recently started dumping.
    /// </summary>
    public void SetDumpingTube(GameObject thisDumptingTube)
    {
        dumpingTube = thisDumptingTube;
    }

    /// <summary>
    /// Called by a tube once its count reaches its ballLimit.
    /// </summary>
    public void TurnRightValve()
    {
        RightValve.GetComponent<ValveController>().startRotating(true);
    }

}
