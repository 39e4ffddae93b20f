/*
 * Controls one of 25 tube columns that take dropped balls to rebuild a QR pattern. Each tube
 * counts its balls, gives the height for the next one, and paints three indicators with the
 * colours of the next three modules, read from TubeController; a ball of the wrong colour marks
 * the tube wrong and turns the first indicator red. During a dump, StartDumpColumn registers the
 * tube with QRTubesController and drains a ball found above the drain. Each DumpNextDumpQueueball
 * call drains another, and once none is found EndDumpColumn resets the count and releases
 * TubeController. SetColumn must run before any indicator refresh, because it finds the indicator
 * objects.
 */
using UnityEngine;

public class QRTubeController : MonoBehaviour
{
    private int ballsInPlace;
    private float nextBallPos;
    public float ballSize;
    /// <summary>
    /// Stays -1 until SetColumn assigns the 0-based column, so no dropping tube matches before
    /// then.
    /// </summary>
    private int column = -1;
    public int ballLimit;
    private bool wrongBall;
    /// <summary>
    /// Colour the next ball must have, taken from the first indicator's module on each full
    /// refresh.
    /// </summary>
    private bool expectingWhite;

    private GameObject indicator1;
    private GameObject indicator2;
    private GameObject indicator3;
    private GameObject columnIndicator;

    private TubeController tubeController;
    private QRTubesController qRTubesController;

    private void Awake()
    {
        tubeController = FindObjectOfType<TubeController>();
        qRTubesController = FindObjectOfType<QRTubesController>();
    }


    // Start is called before the first frame update
    void Start()
    {
        ballsInPlace = 0;
        nextBallPos = 0;
    }

    // Update is called once per frame
    void Update()
    {

    }

    public int GetBallsInPlace()
    {
        return ballsInPlace;
    }

    public float GetNextBallPos()
    {
        // The height is (balls + 4.9) times ballSize: with ballSize 0.05 and 3 balls, 0.15 + 0.245
        // = 0.395.
        return ((ballsInPlace * ballSize) + (ballSize*4.9f));
    }

    public void IncrementBalls()
    {
        ballsInPlace++;
        // Passing null skips the colour test, so the count alone decides the indicators.
        RefreshIndicator(column, null);
        if (ballsInPlace >= ballLimit)
        {
            qRTubesController.TurnRightValve();
        }
    }

    public void playBallClunk()
    {
        // Pitch rises and volume falls as the tube fills: with 24 balls, pitch is 1.2 + 0.4 = 1.6
        // and volume is 1.2 - 0.3 = 0.9.
        GetComponent<AudioSource>().pitch = 1.2f + (float)ballsInPlace / 60;
        float baseVolume = 1.2f - (float)ballsInPlace / 80;
        Debug.Log(baseVolume);
        GetComponent<AudioSource>().volume = baseVolume;
        GetComponent<AudioSource>().Play();
    }
    public void RefreshIndicator(int droppingTube, GameObject droppingBall)
    {
        int nextBallSequence = ballsInPlace;
        // Only the tube the ball falls into is checked. In the test below, && binds tighter than
        // ||, so more than 25 balls counts as wrong even when no ball is given. A wrong tube
        // repaints only its first indicator and leaves the other two as they were.
        if (droppingTube == column)
        {
            //if there is a ball and it doesn't match or if you are filling up anyway, then throw a wrong ball
            if (droppingBall != null && droppingBall.GetComponent<BallController>().GetIsWhite() != expectingWhite||nextBallSequence>25)
            {
                wrongBall = true;
                indicator1.GetComponent<MeshRenderer>().materials[0].color = Color.red;
                return;
            }
        }

        RefreshIndicatorn(0, nextBallSequence);
        RefreshIndicatorn(1, nextBallSequence);
        RefreshIndicatorn(2, nextBallSequence);
    }
    void RefreshIndicatorn(int indnum, int nextBallSequence)
    {
        // Positions at 25 or beyond are past the top of the 25-module column and show green.
        if (nextBallSequence + indnum >= 25)
        {
            if (indnum == 0)
            {
                indicator1.GetComponent<MeshRenderer>().materials[0].color = Color.green;
            }
            if (indnum == 1)
            {
                indicator2.GetComponent<MeshRenderer>().materials[0].color = Color.green;
            }
            if (indnum == 2)
            {
                indicator3.GetComponent<MeshRenderer>().materials[0].color = Color.green;
            }
            return;
        }
        //x = 24 - column, y = 24 - nextBallSequence - indnum
        //the Qr matrix is in displayed humon friendly reading order, we are iterating in array order
        int arrayPos = (24 - column)*25 + (24 - nextBallSequence - indnum);
        if (tubeController.IsQRModuleBlack(arrayPos))
        {
            if (indnum == 0)
            {
                indicator1.GetComponent<MeshRenderer>().materials[0].color = Color.black;
            }
            if (indnum == 1)
            {
                indicator2.GetComponent<MeshRenderer>().materials[0].color = Color.black;
            }
            if (indnum == 2)
            {
                indicator3.GetComponent<MeshRenderer>().materials[0].color = Color.black;
            }
            // Only the first indicator, which shows the next ball, sets the expected colour.
            if (indnum == 0)
            {
                expectingWhite = false;
            }
        }
        else
        {
            if (indnum == 0)
            {
                indicator1.GetComponent<MeshRenderer>().materials[0].color = Color.white;
            }
            if (indnum == 1)
            {
                indicator2.GetComponent<MeshRenderer>().materials[0].color = Color.white;
            }
            if (indnum == 2)
            {
                indicator3.GetComponent<MeshRenderer>().materials[0].color = Color.white;
            }
            if (indnum == 0)
            {
                expectingWhite = true;
            }
        }
    }

    public void SetColumn(int i)
    {
        column = i;
        // Indicator columns are named from 1, so column 0 uses Column (1).
        GameObject tubeColumn = GameObject.FindGameObjectWithTag("IndicatorColumns").transform.Find("Column (" + (i + 1) + ")").gameObject;
        indicator1 = tubeColumn.transform.Find("Ind (1)").gameObject;
        indicator2 = tubeColumn.transform.Find("Ind (2)").gameObject;
        indicator3 = tubeColumn.transform.Find("Ind (3)").gameObject;
        columnIndicator = tubeColumn.transform.Find("ColumnSelect").gameObject;
        columnIndicator.SetActive(false);
    }

    public int GetColumn()
    {
        return column;
    }

    public void RefreshInLine (int inLine)
    {
        // Shows the selection marker only on the tube lined up with the machine's column position.
        if(inLine == column)
        {
            columnIndicator.SetActive(true);
            return;
        }
        columnIndicator.SetActive(false);
    }

    public bool WrongBall()
    {
        return wrongBall;
    }

    public void StartDumpColumn()
    {
        qRTubesController.SetDumpingTube(this.gameObject);
        DumpNextDumpQueueball();
    }

    public void EndDumpColumn()
    {
        // Empties the count and clears the wrong flag before repainting, then lets TubeController
        // process balls again.
        ballsInPlace = 0;
        wrongBall = false;
        RefreshIndicator(column, null);
        tubeController.SetIsProcessingBall(false);
        Debug.Log("Column Dumping Ends");
    }
    void DumpBall(GameObject thisBall)
    {
        thisBall.GetComponent<BallController>().CommenceDraining();
        // After unparenting, the draining ball no longer follows the tube's transform.
        thisBall.transform.SetParent(null);
    }


    public void DumpNextDumpQueueball()
    {
        RaycastHit hit;
        // Casts upward from 0.07 above the drain for up to 1.452 units. The first collider hit is
        // drained; if nothing is hit, the dump ends.
        if (Physics.Raycast(qRTubesController.GetdrainPosition().transform.position + new Vector3(0f, 0.07f, 0f), Vector3.up, out hit, 1.452f))
        {
            DumpBall(hit.collider.gameObject);
            return;
        }
        EndDumpColumn();
    }
}
