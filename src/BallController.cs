/*
 * Moves one ball along a loop: it drops into a column tube or a drain, rolls across a tray, rises
 * through a return path and comes back to physics. Four mutually exclusive flags pick which
 * movement Update runs each frame, and each Commence method clears them before setting one.
 * Collision with the frame starts a drop or a drain, and the end of each movement chains into the
 * next. Balls coordinate through TubeController's toadInTheHole flag and the "Queuing" and "Ball"
 * tags, so only one ball occupies the return hole while another waits in the queue place.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BallController : MonoBehaviour
{
    private bool ballDropping = false;
    private bool ballDraining = false;
    private bool ballRising = false;
    private bool ballTraying = false;
    /// <summary>
    /// Distance moved per Update call, not scaled by Time.deltaTime.
    /// </summary>
    public float droprate;
    public float drainrate;
    public float returnRate;
    public GameObject associatedTube;
    private bool IsWhite = false;
    private GameObject queueHoldingPlace;
    private TubeController tubeController;
    private QRTubesController QRTubesController;
    private GameObject returnProcessor;
    private GameObject leftHolePosition;
    private GameObject feederReturn;
    private GameObject returnStart;
    private GameObject drainPosition;
    private GameObject trayHolePosition;
    private GameObject nearEdgeOfTray;
    /// <summary>
    /// Ensures a rising ball releases the queued ball only once per rise.
    /// </summary>
    private bool iHaveTriggeredQueuingBall = false;
    private float trayzSpeed;
    private float trayxspeed;
    public float initialTrayxSpeed;
    public float trayxAcceleration;
    public float initialTrayzSpeed;
    public float initialTrayzAcceleration;
    private float trayzAcceleration;
    public float trayzRetardation;

    private Rigidbody myRigidBody;
    /// <summary>
    /// Seconds the rigidbody has spent asleep without interruption.
    /// </summary>
    private float ballAsleep;

    /// <summary>
    /// References are fetched once here, so QRTubesController must exist in the scene before any
    /// ball awakes.
    /// </summary>
    private void Awake()
    {
        queueHoldingPlace = GameObject.FindGameObjectWithTag("Queue");
        ClearActionFlags();
        tubeController = FindObjectOfType<TubeController>();
        QRTubesController = FindObjectOfType<QRTubesController>();

        returnProcessor = QRTubesController.GetreturnProcessor();
        leftHolePosition = QRTubesController.GetleftHolePosition();
        feederReturn = QRTubesController.GetfeederReturn();
        returnStart = QRTubesController.GetreturnStart();
        drainPosition = QRTubesController.GetdrainPosition();
        trayHolePosition = QRTubesController.GettrayHolePosition();

        myRigidBody = GetComponent<Rigidbody>();
    }

    // Start is called before the first frame update
    void Start()
    {
        ballAsleep = 0f;
    }

    // Update is called once per frame
    void Update()
    {
        // A ball asleep for more than one second is woken, so it keeps responding to physics. At
        // 60 fps this takes about 61 sleeping frames.
        if (myRigidBody.IsSleeping())
        {
            ballAsleep += Time.deltaTime;
            if (ballAsleep > 1) // seconds
            {
                ballAsleep = 0f;
                myRigidBody.WakeUp();
            }
        } else
        {
            ballAsleep = 0f;
        }
        // Only one of these flags is true at a time, because every Commence method and QueueBall
        // clear them first.
        if (ballDropping)
        {
            DropBall();
        }
        if (ballDraining)
        {
            DrainBall();
        }
        if (ballRising)
        {
            RiseBall();
        }
        if (ballTraying)
        {
            TrayBall();
        }
    }

    public void CommenceDropping()
    {
        ClearActionFlags();
        ballDropping = true;
        // Turning the rigidbody kinematic with gravity off stops physics from fighting the
        // per-frame position changes.
        transform.GetComponent<Rigidbody>().isKinematic = true;
        transform.GetComponent<Rigidbody>().useGravity = false;
    }

    public void CommenceDraining()
    {
        ClearActionFlags();
        ballDraining = true;
        transform.GetComponent<Rigidbody>().isKinematic = true;
        transform.GetComponent<Rigidbody>().useGravity = false;
    }

    public void CommenceRising()
    {
        ClearActionFlags();
        ballRising = true;
        iHaveTriggeredQueuingBall = false;
        transform.GetComponent<Rigidbody>().isKinematic = true;
        transform.GetComponent<Rigidbody>().useGravity = false;
    }

    public void DisplaceForRising()
    {
        // Displaces fetched ball from the Load Position to start position 
        // @ bottom of ReturnProcessor
        transform.position = returnStart.transform.position;
        // Marks the return hole as occupied, so a tray ball arriving now queues instead of rising.
        // RiseBall clears the mark. The "Ball" tag stops this ball from being found again as the
        // queued ball.
        tubeController.toadInTheHole = true;
        this.tag = "Ball";
        CommenceRising();
    }

    private void DropBall()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - droprate, transform.position.z);
        // The stop height is the tube's next-ball offset plus the stack bottom. For example, an
        // offset of 0.5 and a bottom of 1.0 give 1.5. The ball snaps to that height so it never
        // rests below it.
        if (transform.position.y < (associatedTube.GetComponent<QRTubeController>().GetNextBallPos() + tubeController.GetBallStackBottomPosition().y))
        {
            transform.position = new Vector3(
                transform.position.x, 
                (associatedTube.GetComponent<QRTubeController>().GetNextBallPos() + tubeController.GetBallStackBottomPosition().y),
                transform.position.z);
            associatedTube.GetComponent<QRTubeController>().playBallClunk();
            ballDropping = false;

            // On a wrong ball, processing stays marked as active while the column dumps. Only a
            // correct ball ends processing here.
            if (associatedTube.GetComponent<QRTubeController>().WrongBall())
            {
                associatedTube.GetComponent<QRTubeController>().StartDumpColumn();
                Debug.Log("Dump Column Start");
            }
            else
            {
                associatedTube.GetComponent<QRTubeController>().IncrementBalls();                
                tubeController.SetIsProcessingBall(false);
                Debug.Log("Processing ball completes");
            }
        }
    }

    private void RiseBall()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y + returnRate, transform.position.z);

        // Above the return processor, the ball leaves script control, is reparented to the tube
        // controller, placed at the feeder return, and handed back to gravity.
        if (transform.position.y > returnProcessor.transform.position.y)
        {
            ClearActionFlags();
            transform.SetParent(tubeController.gameObject.transform);
            transform.position = feederReturn.transform.position;
            transform.GetComponent<Rigidbody>().isKinematic = false;
            transform.GetComponent<Rigidbody>().useGravity = true;
        }

        // Passing the left hole frees it and pulls one waiting "Queuing" ball to the return start,
        // which begins that ball's own rise.
        if ((transform.position.y > leftHolePosition.transform.position.y) && (!iHaveTriggeredQueuingBall)) 
        {
            tubeController.toadInTheHole = false;
            GameObject ballWaiting = GameObject.FindGameObjectWithTag("Queuing");
            if (ballWaiting != null)
            {
                ballWaiting.GetComponent<BallController>().DisplaceForRising();
            }
            iHaveTriggeredQueuingBall = true;
        }
    }
    private void DrainBall()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y - drainrate, transform.position.z);

        // At the stack bottom the ball moves onto the tray. If a tube is dumping, that tube's next
        // ball is drained, so a dump runs ball by ball. Otherwise processing ends.
        if (transform.position.y < (tubeController.GetBallStackBottomPosition().y))
        {
            CommenceTraying();
            if (QRTubesController.GetDumpingTube() != null)
            {
                QRTubesController.GetDumpingTube().GetComponent<QRTubeController>().DumpNextDumpQueueball();
            } else
            {
                tubeController.SetIsProcessingBall(false);
            }
        }
    }

    private void CommenceTraying()
    {
        ClearActionFlags();
        ballTraying = true;
        transform.position = drainPosition.transform.position;

        // Tray speeds are reset for every pass, so each ball starts the tray with the same motion.
        trayzSpeed = initialTrayzSpeed;
        trayzAcceleration = initialTrayzAcceleration;
        trayxspeed = initialTrayxSpeed;

    }

    private void TrayBall()
    {
        // X speed grows geometrically. For example, 0.01 with an acceleration of 1.1 becomes 0.011
        // and then 0.0121. The z acceleration and z speed both decay by the retardation factor
        // each frame.
        trayxspeed *= trayxAcceleration;
        trayzAcceleration *= trayzRetardation;
        trayzSpeed -= trayzAcceleration;
        trayzSpeed *= trayzRetardation;
        transform.position = new Vector3(
            transform.position.x - trayxspeed, 
            transform.position.y, 
            transform.position.z - trayzSpeed);

        // At the hole the ball waits in the queue if the return hole is occupied, and otherwise
        // starts rising at once. Either path clears ballTraying.
        if (transform.position.x > trayHolePosition.transform.position.x)
        {
            if (tubeController.toadInTheHole)
            {
                QueueBall();
            } else
            {
                DisplaceForRising();
            }
        }
    }

    void OnCollisionEnter(Collision collider)
    {
        // Column positions 0–24 are QR tubes, 25 is the left drain and -1 is the right drain.
        // Collisions with any other object or position do nothing.
        int columnPosition = QRTubesController.GetColumnPosition();

        // Check for QR columns
        if (collider.gameObject.name == "FrameCollider"
            && columnPosition >= 0
            && columnPosition <= 24)
        {
            StartDroppingInQRColumn(
                columnPosition,
                collider.gameObject.transform.position.y);
        } else
        // Check for drain columns
        if (collider.gameObject.name == "FrameCollider"
            && columnPosition == 25
            )
        {
            StartDroppingInDrainColumn(
                columnPosition, 
                collider.transform.position.y,
                FindObjectOfType<FrameController>().GetLeftDrainTube());
        }  else
        if (collider.gameObject.name == "FrameCollider"
            && columnPosition == -1
            )
        {
            StartDroppingInDrainColumn(
                columnPosition,
                collider.transform.position.y,
                FindObjectOfType<FrameController>().GetRightDrainTube());
        }
        
    }

    void StartDroppingInQRColumn(int columnPosition, float ColliderYPosition)
    {
        tubeController.CapOn();
        Debug.Log("---------------------------------------");
        Debug.Log("Start processing ball");
        tubeController.SetIsProcessingBall(true);
        // The tube is matched by the name "Tube " plus the column number, and the first match
        // wins.
        foreach (GameObject eachQRTube in GameObject.FindGameObjectsWithTag("QRTube"))
        {
            if (eachQRTube.name == "Tube " + columnPosition.ToString())
            {
                associatedTube = eachQRTube;
                Debug.Log("Found associated tube:" + associatedTube.name + ". Number of balls in tube: " + associatedTube.GetComponent<QRTubeController>().GetBallsInPlace());
                break;
            }
        }
        CommenceDropping();
        // The ball is aligned to the tube's x and z at the collider height, and its rotation is
        // reset. SetParent keeps this world position.
        transform.position = new Vector3
        (
            associatedTube.transform.position.x,
            ColliderYPosition,
            associatedTube.transform.position.z
        );
        transform.rotation = Quaternion.identity;
        transform.SetParent(associatedTube.transform, true);
        associatedTube.GetComponent<QRTubeController>().RefreshIndicator(columnPosition, gameObject);
    }

    void StartDroppingInDrainColumn(int columnPosition, float ColliderYPosition, GameObject drainTube)
    {
        tubeController.CapOn();
        tubeController.SetIsProcessingBall(true);
        associatedTube = drainTube; 
        CommenceDraining();
        // Clearing the dumping tube means that when this drain finishes, DrainBall ends
        // processing, unless something sets a dumping tube again first.
        QRTubesController.SetDumpingTube(null);
        transform.position = new Vector3
        (
            associatedTube.transform.position.x,
            ColliderYPosition,
            associatedTube.transform.position.z
        );
        transform.rotation = Quaternion.identity;
        transform.SetParent(associatedTube.transform, true);
    }

    public void SetIsWhite(bool ThisIsWhite)
    {
        // Stored for other classes to read; nothing in this class uses it.
        IsWhite = ThisIsWhite;
    }
    public bool GetIsWhite()
    {
        return IsWhite;
    }

    private void ClearActionFlags()
    {
        ballDropping = false;
        ballDraining = false;
        ballRising = false;
        ballTraying = false;
    }


    // move the ball to the queue holding place, stop its movement and mark it as queuing
    public void QueueBall()
    {
        transform.position = queueHoldingPlace.transform.position;
        ClearActionFlags();
        transform.GetComponent<Rigidbody>().isKinematic = true;
        transform.GetComponent<Rigidbody>().useGravity = false;
        // RiseBall finds the waiting ball by this tag, and FindGameObjectWithTag returns only one
        // such ball.
        this.tag = "Queuing";
    }
}
