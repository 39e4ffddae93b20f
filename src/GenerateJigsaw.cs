/*
 * Builds a 9 by 9 jigsaw whose 81 pieces each carry a 3 by 3 block of a 27 by 27 QR pattern
 * encoding a random code, and lets the player drag pieces while the scene controller reports
 * location 5. Awake picks the code, fetches the pattern string and builds a random permutation of
 * board slots. Start then colours every piece and either locks it in place or scatters it to its
 * permuted slot. Each piece's JigsawController handles dragging and snapping, and reports back
 * through PlayPlacePiece or PlayWrongPiece, which count completions and grant achievements.
 */
using UnityEngine;

public class GenerateJigsaw : MonoBehaviour
{
    GameObject movingPiece;
    public GameObject Jigsaw9x9;
    public GameObject topLeft;
    public Material whiteModule;
    public Material blackModule;
    public AudioClip select;
    public AudioClip place;
    public AudioClip wrong;
    public float stretchX;
    public float stretchY;
    /// <summary>
    /// Compared against Random.value for each piece, so 0 scatters every piece and 1 locks every
    /// piece in place.
    /// </summary>
    public float percentPrecompleted;
    /// <summary>
    /// Read by JigsawController on drop; a piece snaps only if it lands closer than this to its
    /// correct position.
    /// </summary>
    public float snapThreshold;
    /// <summary>
    /// Distance a picked-up piece is moved along negative x; JigsawController restores the correct
    /// x when it is dropped.
    /// </summary>
    public float liftDistance;
    /// <summary>
    /// Permutation of 0 to 80 mapping a piece's zero-based index to the board slot it is scattered
    /// to.
    /// </summary>
    int[] randomPositions;
 
    LayerMask Invisible;
    LayerMask Default;
    string QRString;
    int code;
    /// <summary>
    /// Counts locked pieces, both those precompleted at start and those placed later; 81 means the
    /// puzzle is done.
    /// </summary>
    int completedPieces;
    /// <summary>
    /// Set by any wrong drop, which rules out the JigsawPerfection achievement.
    /// </summary>
    bool missedPiece;
    CameraController cameraController;
    SceneController sceneController;
    SteamAchievements steamAchievements;

    void Awake()
    {
        cameraController = FindObjectOfType<CameraController>();
        sceneController = FindObjectOfType<SceneController>();
        steamAchievements = FindObjectOfType<SteamAchievements>();

        Default = LayerMask.NameToLayer("Default");
        Invisible = LayerMask.NameToLayer("Invisible");
        // Random.value lies in [0, 1], so the code is normally 100000 to 999999, reaching 1000000
        // only when Random.value is exactly 1.
        SetCode(Mathf.FloorToInt(Random.value * 900000) + 100000);
        // FindModuleInQRString reads this string as 27 by 27 characters, and it must exist before
        // Start colours the pieces.
        QRString = GameObject.FindGameObjectWithTag("QRManager").GetComponent<PopulateQR>().ReturnQRBinaryString("BLUE DOOR: " + GetCode().ToString(), false, true);

        GenerateRandomPositions();
    }

    void Start()
    {
        // Runs after every Awake, so each JigsawController has already recorded its scene position
        // as its correct position before OffsetPiece moves it.
        InitialisePieces();
    }

    // Update is called once per frame
    void Update()
    {
        if (sceneController.WhereAmI() != 5)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0))
        {
            MouseDown();
        }

        if (Input.GetMouseButtonUp(0))
        {
            DropJigsaw();
        }
        
    }

    void InitialisePieces()
    {
        //Loop though all the 9x9 pieces
        for (int i = 0; i < 9; i++)
        {
            //Get the 9x1 series of peices
            GameObject thisCol = Jigsaw9x9.transform.GetChild(i).gameObject;

            for (int j = 0; j < 9; j++)
            {
                //Get each indivdual 3x3 peice and initialise it
                GameObject thisPiece = thisCol.transform.GetChild(j).gameObject;
                // Expects Jigsaw9x9 to have at least 9 children, each with at least 9 piece
                // children, or GetChild throws.
                InitialisePiece(thisPiece);
            }
        }
        
        
    }

    void InitialisePiece(GameObject thisPiece)
    {
        int col = thisPiece.GetComponent<JigsawController>().myCol;
        int row = thisPiece.GetComponent<JigsawController>().myRow;
        
        //Move the piece to the correct position with a certain prob of being precompleted
        //Else scatter it.
        if (Random.value < percentPrecompleted)
        {
            // A precompleted piece stays at its scene position, which becomes both its start
            // position and its locked position.
            PlacePiece(thisPiece);
            completedPieces++;
            // The solver achievement fires here only when every piece was precompleted;
            // PlayPlacePiece handles completion through play.
            if (completedPieces == 81)
            {
                steamAchievements.AddAchievement("JigsawSolver");
            }

        }
        else
        {
            // Passes zero-based row and column, since myRow and myCol run from 1 to 9.
            OffsetPiece(thisPiece, row - 1, col - 1);
        }


        //Then re-clour the QR code squares
        thisPiece.transform.Find("ModuleLayer").Find("TopLeft").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3 + 2, (col - 1) * 3);
        thisPiece.transform.Find("ModuleLayer").Find("TopMiddle").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3 + 2, (col - 1) * 3 + 1);
        thisPiece.transform.Find("ModuleLayer").Find("TopRight").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3 + 2, (col - 1) * 3 + 2);
        thisPiece.transform.Find("ModuleLayer").Find("MiddleLeft").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3 + 1, (col - 1) * 3);
        thisPiece.transform.Find("ModuleLayer").Find("MiddleMiddle").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3 + 1, (col - 1) * 3 + 1);
        thisPiece.transform.Find("ModuleLayer").Find("MiddleRight").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3 + 1, (col - 1) * 3 + 2);
        thisPiece.transform.Find("ModuleLayer").Find("BottomLeft").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3, (col - 1) * 3);
        thisPiece.transform.Find("ModuleLayer").Find("BottomMiddle").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3, (col - 1) * 3 + 1);
        thisPiece.transform.Find("ModuleLayer").Find("BottomRight").GetComponent<MeshRenderer>().material = GetModuleMaterial((row - 1) * 3, (col - 1) * 3 + 2);
    }

    Material GetModuleMaterial (int row, int col)
    {
        if (FindModuleInQRString(row, col))
        {
            return blackModule;
        }
        else
        {
            return whiteModule;
        }
    }

    void MouseDown() 
    {
        RaycastHit hit;

        // Check the collider to find out what we have hit
        if (Physics.Raycast(Camera.main.ScreenPointToRay(Input.mousePosition), out hit)) 
        {
            //Which peice did we hit?
            movingPiece = hit.collider.gameObject;

            // Any hit that is not tagged Jigsaw clears movingPiece, so the next mouse-up does
            // nothing.
            if (movingPiece.tag == "Jigsaw")
            {
                //Don't do anything if locked in position
                if (movingPiece.GetComponent<JigsawController>().IsLocked())
                {
                    // Locked pieces cannot be picked up again.
                    movingPiece = null;
                    return;
                }
                // Called before the lift below, so the grab offset is measured at the piece's
                // resting x.
                movingPiece.GetComponent<JigsawController>().StartMoving();
                GetComponent<AudioSource>().clip = select;
                GetComponent<AudioSource>().Play();

                //Lift the piece
                movingPiece.transform.position = movingPiece.transform.position + new Vector3(-liftDistance, 0, 0);
            } else
            {
                movingPiece = null;
            }

        }
    }

    /// <summary>
    /// Called on mouse-up; StopMoving decides between snapping into place and returning to the
    /// start slot.
    /// </summary>
    public void DropJigsaw()
    {
        if (movingPiece == null)
        {
            return;
        }

        //Decide where to drop the piece
        movingPiece.GetComponent<JigsawController>().StopMoving();
        movingPiece = null;
    }

    void OffsetPiece(GameObject thisPiece, int index_x, int index_y)
    {        
        //The index in the list 0-80
        int pieceIndex = index_x * 9 + index_y;
        //Find out what should be the position from that map, kept same throughout session
        int pos = randomPositions[pieceIndex];

        // For row 2, col 3, pieceIndex is 1*9+2 = 11; if randomPositions[11] is 20, then x = 2 and
        // y = 2, so the piece moves 2 stretchY up and 2 stretchX along z from topLeft, keeping its
        // own world x.
        int x = pos / 9;
        int y = pos % 9;

        thisPiece.transform.position = new Vector3(thisPiece.transform.position.x, y * stretchY + topLeft.transform.position.y, x * stretchX + topLeft.transform.position.z);
        // Records the scattered slot so that a wrong drop returns the piece here.
        thisPiece.GetComponent<JigsawController>().SetStartPos(thisPiece.transform.position);
    }

    void PlacePiece(GameObject thisPiece)
    {
        thisPiece.GetComponent<JigsawController>().SetStartPos(thisPiece.transform.position);
        thisPiece.GetComponent<JigsawController>().Locked(true);
    }

    void GenerateRandomPositions ()
    {
        randomPositions = new int[81];

        int index = 0;

        for (int i = 0; i < 81; i++)
        {
            randomPositions[i] = -1;
        }

        // Each value i goes into a randomly chosen cell that is still -1, retrying until one is
        // found, so every cell ends up holding a different value from 0 to 80.
        for (int i = 0; i < 81; i++)
        {
            bool notMapped = false;

            while (!notMapped)
            {
                // Random.value can return 1, giving 81, one past the end, which wraps to 0.
                index = Mathf.FloorToInt(Random.value * 81) % 81;
                if (randomPositions[index] == -1)
                {
                    notMapped = true;
                }
            }

            randomPositions[index] = i;
        }
    }

    bool FindModuleInQRString (int row, int col)
    {
        // Row-major index into a grid 27 characters wide; row 26, col 26 gives 728, the last cell.
        int index = row * 27 + col;

        if (QRString[index] == '1')
        {
            return true;
        } 
        else
        {
            return false;
        }
    }

    public void PlayPlacePiece()
    {
        GetComponent<AudioSource>().clip = place;
        GetComponent<AudioSource>().Play();
        // Only successful drops reach this; precompleted pieces were already counted in
        // InitialisePiece.
        completedPieces++;
        Debug.Log("CompletedPieces = " + completedPieces.ToString());
        
        if (completedPieces == 81)
        {
            steamAchievements.AddAchievement("JigsawSolver");
            // Perfection requires that no drop was ever sent back to its start.
            if (!missedPiece)
            {
                steamAchievements.AddAchievement("JigsawPerfection");
            }
        }
    }

    public void PlayWrongPiece()
    {
        GetComponent<AudioSource>().clip = wrong;
        GetComponent<AudioSource>().Play();
        missedPiece = true;
    }

    public float GetSnapThreshold ()
    {
        return snapThreshold;
    }

    public void SetCode(int thisCode)
    {
        code = thisCode;
    }

    public int GetCode()
    {
        return code;
    }

    /// <summary>
    /// TRack the mouse pinter, and return the position indside the plane at a given position
    /// </summary>
    public Vector3 TrackMouse(Vector3 screenPosition, float x)
    {
        // The plane x = given x has normal -x, so the cursor ray's hit gives the world point the
        // dragged piece follows in its own depth plane.
        Plane plane = new Plane(Vector3.left, new Vector3(x, 0, 0));
        Ray ray = Camera.main.ScreenPointToRay(screenPosition);
        float distance;
        plane.Raycast(ray, out distance);
        Vector3 worldPosition = ray.GetPoint(distance);

        return worldPosition;
    }
}
